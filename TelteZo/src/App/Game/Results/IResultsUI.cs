/*
 * Results screen contract: shown with a drive result, player and division, updated with
 * recalculated results across all participants or told that post-drive calculation failed, and
 * raises ContinueRequested.
 */
namespace TelteZo.App.Game.Results
{
    using System;
    using System.Collections.Generic;
    using TelteZo.App.Shared.UI;
    using TelteZo.CoreObjects.Divisioning;
    using TelteZo.CoreObjects.Players;
    using TelteZo.Domain.Game.Results;

    public interface IResultsUI : IUnityUI
    {
        void ShowResultsUI(DriveResult result, Player player, Division division);
        void SetRecalculatedResults(Player player, IList<Player> allParticipants, Division division);
        event EventHandler ContinueRequested;
        void CalculatingPostDriveDataFailed();
    }
}
