/*
 * Drives a division card in one of two views. The online view shows the player's relative ranking
 * on a percentage slider and a countdown to the next share time, refreshed once per second. The
 * offline view hides those parts. The property setters write straight through to the slider, and
 * the countdown runs through Unity's InvokeRepeating, which calls a private method by its name.
 */
using System;
using TelteZo.CoreObjects.Players;
using TelteZo.UI.MainMenu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Common.BaseTypes
{
    public class UIWithDivisionCardBase : UIBase
    {
        public const string OnlineString = "Next share:";
        public const string OfflineString = "Offline";

        public TextMeshProUGUI DropTimeText;
        public TextMeshProUGUI AdvanceTimeText;
        public TextMeshProUGUI NextShareText;
        public TextMeshProUGUI RemainingTimeText;
        public PercentageSlider PercentageSlider;

        public bool Online { get; set; }

        public float CurrentRelativeRankingOfPlayer
        {
            set { PercentageSlider.Percentage = value; }
        }

        public bool PlayerHasResult
        {
            set { PercentageSlider.PlayerHasResult = value; }
        }

        public bool PercentageGameObjectActive
        {
            set { PercentageSlider.gameObject.SetActive(value); }
        }

        private DateTime? _nextShareTime = null;


        public void SetDivisionCardOnlineMode(Player player, DateTime? nextShareTime = null)
        {
            Online = true;

            NextShareText.text = OnlineString;

            RemainingTimeText.gameObject.SetActive(true);
            if (DropTimeText != null) DropTimeText.transform.parent.gameObject.SetActive(true);
            if (AdvanceTimeText != null) AdvanceTimeText.transform.parent.gameObject.SetActive(true);

            PercentageGameObjectActive = true;

            // A player with no best drive gets a slider value of 0 and is flagged as having no
            // result; PlayerHasResult is not set to true here for a player who has one.
            CurrentRelativeRankingOfPlayer = player.BestDrive != null ? (float)player.RelativeRanking : 0f;

            if (player.BestDrive == null) PlayerHasResult = false;

            if (nextShareTime != null)
            {
                _nextShareTime = nextShareTime.Value;
                // The string must match the private method's name; the first call runs at once,
                // then every second.
                InvokeRepeating("ShareTimeCountdown", 0, 1f);
            }
        }
        

        public void SetDivisionCardOfflineMode()
        {
            Online = false;

            NextShareText.text = OfflineString;

            RemainingTimeText.gameObject.SetActive(false);
            if (DropTimeText != null) DropTimeText.transform.parent.gameObject.SetActive(false);
            if (AdvanceTimeText != null) AdvanceTimeText.transform.parent.gameObject.SetActive(false);

            PercentageGameObjectActive = false;
        }
        

        private void ShareTimeCountdown()
        {
            if (_nextShareTime != null)
            {
                // A share time already passed gives a negative span, which FormatRemainingTime
                // prints as 0min 0s.
                TimeSpan remainingTimeOfCurrentDivision = _nextShareTime.Value - DateTime.UtcNow;
                RemainingTimeText.text = Utils.FormatRemainingTime(remainingTimeOfCurrentDivision);
            }
        }
    }
}
