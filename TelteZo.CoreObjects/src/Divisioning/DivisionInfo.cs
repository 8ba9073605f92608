/*
 * Serializable bundle of one division with its top players, its overview players and a separate
 * Self player entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelteZo.CoreObjects.Players;

namespace TelteZo.CoreObjects.Divisioning
{
    [DataContract]
    public class DivisionInfo
    {
        [DataMember] public Division Division { get; set; }

        [DataMember] public List<Player> TopPlayers { get; set; }

        [DataMember] public List<Player> OverviewPlayers { get; set; }

        [DataMember] public Player Self { get; set; }
    }
}
