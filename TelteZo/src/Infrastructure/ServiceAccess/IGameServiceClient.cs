/*
 * Client for the game service that creates players and loads startup data, division info and
 * opponents, saves post-drive results, drive transforms and player properties, and moves a player
 * down a division. Ping checks whether the service can be reached.
 */
using System.Collections.Generic;
using TelteZo.CoreObjects;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Infrastructure.ServiceAccess
{
    public interface IGameServiceClient
    {
        Player CreatePlayer(string name);
        StartupData LoadStartupData(int playerId);
        DivisionInfo GetDivisionInfo(Player player, Division division);
        /// <summary>
        /// opponentCount sets how many opponents are requested for the player.
        /// </summary>
        IList<Player> LoadOpponentsForPlayer(Player player, int opponentCount);
        void CalculateAndSavePostDriveData(Division division, Player player, IList<Player> allParticipants);
        void SaveDriveTransforms(Drive drive);
        void DropPlayerToLowerDivision(Player player, Division divisionToDrop);
        void SavePrimitivePropertiesOfPlayer(Player player);
        bool Ping();
    }
}
