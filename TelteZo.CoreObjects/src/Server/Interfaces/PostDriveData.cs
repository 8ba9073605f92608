/*
 * A data contract for the three values returned together by one service call. Only members marked
 * DataMember are serialized, so a new property needs that attribute to reach the caller.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Server.Interfaces
{
    /// <summary>
    /// The result of CalculateAndSavePostBuildDataOfDrive.
    /// </summary>
    [DataContract]
    public class PostDriveData
    {
        [DataMember]
        public Player UpdatedPlayer { get; set; }

        [DataMember]
        public List<Player> AllParticipantsWithRecalculatedRankings { get; set; }

        [DataMember]
        public Division DivisionWithRecalculatedTimeLimits { get; set; }
    }
}
