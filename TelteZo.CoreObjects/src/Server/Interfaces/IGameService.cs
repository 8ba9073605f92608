/*
 * A WCF service contract: each method marked OperationContract is exposed as a remote operation of
 * the game server. Every parameter and return type, including the Player, Division, StartupData
 * and list arguments, has to be serializable for a call to cross the wire.
 */
using System.Collections.Generic;
using System.ServiceModel;
using TelteZo.CoreObjects;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Drives;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Server.Interfaces
{
    /// <summary>
    /// The game server's service contract, shared by the game and the server.
    /// </summary>
    [ServiceContract]
    public interface IGameService
    {
        [OperationContract]
        int CreatePlayerAndReturnId(string name);

        [OperationContract]
        StartupData GetStartupData(int playerId);

        [OperationContract]
        DivisionInfo GetDivisionInfo(int playerId, int divisionId);

        [OperationContract]
        List<Player> GetOpponentsForPlayer(int playerId, int divisionId, int opponentCount);

        /// <summary>
        /// The reply bundles the updated player, all participants with new rankings and the
        /// division with new time limits, so the caller gets all three from one call.
        /// </summary>
        [OperationContract]
        PostDriveData CalculateAndSavePostBuildDataOfDrive(Division division, Player player, List<int> idsOfAllParticipants);

        [OperationContract]
        void InsertTransformSnapshotsToDrive(int driveId, List<TransformSnapshot> transforms);

        [OperationContract]
        void DropToLowerDivision(Player player, Division divisionToDrop);

        [OperationContract]
        void SavePrimitivePropertiesOfPlayer(Player player);

        [OperationContract]
        bool Ping();
    }
}
