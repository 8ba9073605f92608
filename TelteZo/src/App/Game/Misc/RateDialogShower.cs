/*
 * Counts finished races in PlayerPrefs as drives finish. Once the count reaches
 * RacesBeforeRateDialog and the dialog has never been shown, it arms a flag. The next enable of
 * the building UI consumes that flag, shows the rate message box and records in PlayerPrefs that
 * it was shown.
 */
using System;
using TelteZo.App.Game.Building.UI;
using TelteZo.App.Game.Driving;
using UnityEngine;

namespace TelteZo.App.Game.Misc
{
    /// <summary>
    /// Asks once for a rating, on the building screen after the player's RacesBeforeRateDialog-th
    /// finished race; the count and whether it was asked are kept in PlayerPrefs.
    /// </summary>
    public class RateDialogShower
    {
        public const int RacesBeforeRateDialog = 5;
        public const string FinishedRaceCountKey = "FinishedRaceCount";
        public const string RateDialogShownKey = "RateDialogShown";

        private readonly IBuildingUI _buildingUI;
        private bool _showWhenBuildingUIEnabled;

        public RateDialogShower(IBuildingUI buildingUI)
        {
            _buildingUI = buildingUI;
            _buildingUI.Enabled += OnBuildingUIEnabled;
        }

        public void OnDriveFinished(DriveFinishedEventArgs e)
        {
            // Practise drives do not count.
            if (!e.WasRacing) return;

            // A missing count reads as 0, so the first race stores 1.
            var finishedRaceCount = PlayerPrefs.GetInt(FinishedRaceCountKey, 0) + 1;
            PlayerPrefs.SetInt(FinishedRaceCountKey, finishedRaceCount);
            // Recomputed on each race. Example: the 5th race with RateDialogShown still 0 arms the
            // flag; once that key is 1, later races leave the flag false.
            _showWhenBuildingUIEnabled = finishedRaceCount >= RacesBeforeRateDialog && PlayerPrefs.GetInt(RateDialogShownKey, 0) == 0;
        }

        private void OnBuildingUIEnabled(object sender, EventArgs e)
        {
            if (!_showWhenBuildingUIEnabled) return;

            // Cleared and recorded before showing, so the dialog appears at most once, across
            // sessions too.
            _showWhenBuildingUIEnabled = false;
            PlayerPrefs.SetInt(RateDialogShownKey, 1);
            _buildingUI.ShowRateMessageBox();
        }
    }
}
