/*
 * Settable bundle of inputs for post-drive calculations: division, player, all participants, and a
 * flag for a changed best drive of the player.
 */
using System.Collections.Generic;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;

namespace TelteZo.Domain.Common
{
    public class PostDriveDataCalculatingArguments
    {
        public PostDriveDataCalculatingArguments() { }


        public Division Division { get; set; }


        public Player Player { get; set; }


        public IList<Player> AllParticipants { get; set; }


        public bool BestDriveOfPlayerChanged { get; set; }
    }
}
