/*
 * Serializable startup package holding all divisions and the player, plus online and offline flags
 * and the division change status.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.CoreObjects
{
    [DataContract]
    public class StartupData
    {
        public bool WasOnlineBeforeStartedLoading { get; set; } = false;
        public StartupData(IList<Division> allDivisions, Player player)
        {
            AllDivisions = allDivisions;
            Player = player;
        }

        /// <summary>
        /// Only these two members are data members; the status and the two flags are left out of
        /// data contract serialization.
        /// </summary>
        [DataMember]
        public IList<Division> AllDivisions { get; private set; }
        [DataMember]
        public Player Player { get; private set; }
        
        public DivisionChangingStatus DivisionChangingStatus { get; set; }
        
        public bool IsOffline { get; set; }
    }
}
