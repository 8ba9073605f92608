/*
 * Fills the division standings screen from a DivisionInfo. Opening the screen shows the spinner
 * and re-inits the percentage slider before the base class's enable logic runs. SetDivisionInfo
 * then hides the spinner, writes the limit times, rebuilds both player lists from PlayerTextPrefab
 * and hands the player's own entry to the division card. The remaining share time has its own
 * setter, so it can tick while the standings stay the same.
 */
using System;
using System.Collections.Generic;
using TelteZo.App.Game.DivisionStatistics;
using TelteZo.App.Shared.Extensions;
using TelteZo.CoreObjects.Divisioning;
using TelteZo.CoreObjects.Players;
using TelteZo.UI.Common;
using TelteZo.UI.Common.BaseTypes;
using TMPro;
using UnityEngine;

namespace TelteZo.UI.Game.DivisionStatistics
{
    /// <summary>
    /// Standings of the division: its leaders, the players around the player, the limit times, the
    /// player's relative ranking and the time left until the share. The spinner shows until the
    /// standings arrive.
    /// </summary>
    public class DivisionInfoUI : UIWithDivisionCardBase, IDivisionInfoUI
    {
        public TextMeshProUGUI DivisionNameText;
        public Transform TopPlayersTransform;
        public Transform OverviewPlayersTransform;
        public TextMeshProUGUI PlayerTextPrefab;
        public GameObject LoadingSpinner;

        protected override void OnEnable()
        {
            // The spinner turns on at every enable, so reopening the screen shows it again until
            // the next SetDivisionInfo call.
            LoadingSpinner.SetActive(true);
            ((DivisionInfoPercentageSlider)PercentageSlider).Init();
            base.OnEnable();
        }

        public void SetDivisionName(string divisionName)
        {
            DivisionNameText.text = divisionName;
        }

        public void SetDivisionInfo(DivisionInfo divisionInfo)
        {
            LoadingSpinner.SetActive(false);

            // Both limit texts are written even while hidden, and show only once the division's
            // limits are calculated.
            DropTimeText.enabled = divisionInfo.Division.TimeLimitsAreCalculated;
            AdvanceTimeText.enabled = divisionInfo.Division.TimeLimitsAreCalculated;
            DropTimeText.text = Utils.FormatToSeconds(divisionInfo.Division.DropLimitTime);
            AdvanceTimeText.text = Utils.FormatToSeconds(divisionInfo.Division.AdvanceLimitTime);

            SetPlayerTexts(TopPlayersTransform, divisionInfo.TopPlayers, divisionInfo.Self);
            SetPlayerTexts(OverviewPlayersTransform, divisionInfo.OverviewPlayers, divisionInfo.Self);

            SetDivisionCardOnlineMode(divisionInfo.Self);
            PlayerHasResult = divisionInfo.Self.BestDrive != null;
        }

        public void UpdateRemainingShareTime(TimeSpan remainingTime)
        {
            RemainingTimeText.text = Utils.FormatRemainingTime(remainingTime);
        }

        private void SetPlayerTexts(Transform parent, IList<Player> players, Player self)
        {
            // Clearing the old rows first keeps repeated calls from stacking duplicate rows.
            parent.DestroyAllChilds();
            foreach (var player in players)
            {
                // Ranking 0 prints as "-", giving e.g. "-. Name: time"; any other ranking prints
                // as its number, e.g. "4. Name: time".
                var ranking = player.Ranking == 0 ? "-" : player.Ranking.ToString();
                var text = String.Format("{0}. {1}: {2}", ranking, player.Name, Utils.FormatTimeOfBestDriveOfPlayer(player));
                var playerText = Instantiate(PlayerTextPrefab, parent);
                // The row equal to self is set in bold, in both the top list and the overview
                // list.
                playerText.text = Utils.Bold(text, player == self);
            }
        }
    }
}
