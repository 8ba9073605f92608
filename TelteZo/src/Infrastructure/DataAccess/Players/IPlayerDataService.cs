/*
 * Loads and saves the player and reports whether a player has been created yet.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.Infrastructure.DataAccess.Players
{
    public interface IPlayerDataService
    {
        Player GetPlayer();
        bool PlayerIsCreated();
        void SavePlayer(Player player);
    }
}
