/*
 * Shows the end-of-drive screen in two stages. ShowResultsUI fills in the time, health, badge and
 * starting money at once, plays a sound and shows a loading spinner. For races it also starts
 * ResultsHandler, which waits for the results animation, counts the money up and then triggers the
 * division box. SetRecalculatedResults later fills in the ranking list and limit times, while
 * CalculatingPostDriveDataFailed shows an error instead; either one hides the spinner. _money
 * keeps the pre-drive amount for the count-up.
 */
namespace TelteZo.UI.Game.Driving
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Common;
	using Common.BaseTypes;
	using Domain.Game.Results;
	using CoreObjects.Divisioning;
	using CoreObjects.Players;
	using App.Game.Results;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Utils = Common.Utils;

	public class ResultsUI : UIWithDivisionCardBase, IResultsUI
	{
		public event EventHandler ContinueRequested = delegate {};

		public Animator ResultsController;
		public TextMeshProUGUI Title;
		public TextMeshProUGUI PrizeText;
		public TextMeshProUGUI MoneyText;
		public TextMeshProUGUI Time;
		public TextMeshProUGUI Health;
		public Image PositionImage;
		public Transform PlayersTransform;
		public TextMeshProUGUI PlayerTextPrefab;
		public AudioSource AudioSource;
		public AudioClip VictorySoundClip;
		public AudioClip AchievementSoundClip;
		public AudioClip MoneySound;
		public AudioClip RoverDestroyedSound;
		public GameObject LoadingSpinner;
		public MessageBox MessageBox;

		/// <summary>
		/// Index 0 is null, so a ranking of 1 to 4 indexes its badge name directly.
		/// </summary>
		private readonly string[] _badgeNames = { null, "badge_1st", "badge_2nd", "badge_3rd", "badge_4th" };
		private Money _money;

		public void ShowResultsUI(DriveResult result, Player player, Division division)
		{
			ResultsController.SetTrigger(result.WasRacing ? "showResults" : "showPractiseResult");
			Title.text = division.Name;

			var timeText = result.RoverDestroyed ? "-" : Utils.FormatToSeconds(result.Time);
			var bestDriveText = Utils.FormatTimeOfBestDriveOfPlayer(player);
			Time.text = "<style=\"time\">" + timeText + "</style>\n" + (result.WasRacing ? "best " + bestDriveText : " ");

			Health.text = Utils.FormatPercentage(result.RemainingHealth);

			var positionColor = PositionImage.color;
			positionColor.a = result.RoverDestroyed ? 0f : 1f;
			PositionImage.color = positionColor;

			// Rankings outside 1..4, such as 0, leave no badge sprite.
			PositionImage.sprite = result.PlayerRankingInThisDrive >= 1 && result.PlayerRankingInThisDrive <= 4 ? Resources.Load<Sprite>("Images/" + _badgeNames[result.PlayerRankingInThisDrive]) : null;

			_money = result.MoneyBeforeDrive;
			MoneyText.text = _money.ToString();

			PrizeText.enabled = result.EarnedMoney > Money.Zero;
			PrizeText.text = "+" + result.EarnedMoney;

			RemoveOldPlayerTexts();

			// A destroyed rover gets its own sound; otherwise a race win plays the victory clip,
			// any other race place plays the achievement clip, and practice plays the money sound.
			AudioSource.PlayOneShot(result.RoverDestroyed ? RoverDestroyedSound : result.WasRacing ? (result.PlayerRankingInThisDrive == 1 ? VictorySoundClip : AchievementSoundClip) : MoneySound);

			// The spinner stays visible until SetPlayerTexts or CalculatingPostDriveDataFailed
			// turns it off.
			LoadingSpinner.SetActive(true);
			if (result.WasRacing)
			{
				StartCoroutine(ResultsHandler(result, player, result.EarnedMoney));
			}
		}

		public void SetRecalculatedResults(Player player, IList<Player> allParticipants, Division division)
		{
			SetLimitTimeTexts(division);
			
			SetPlayerTexts(player, allParticipants);

			SetDivisionCardOnlineMode(player, division.NextShareTime);
		}

		public void CalculatingPostDriveDataFailed()
		{
			LoadingSpinner.SetActive(false);

			SetDivisionCardOfflineMode();

			MessageBox.ShowMessageWithOkButton(ConnectionFailedMessages.ConnectionFailedMessage);
		}

		private void SetLimitTimeTexts(Division division)
		{
			DropTimeText.enabled = division.TimeLimitsAreCalculated;
			AdvanceTimeText.enabled = division.TimeLimitsAreCalculated;
			if (division.TimeLimitsAreCalculated)
			{
				DropTimeText.text = Utils.FormatToSeconds(division.DropLimitTime);
				AdvanceTimeText.text = Utils.FormatToSeconds(division.AdvanceLimitTime);
			}
		}

		private void RemoveOldPlayerTexts()
		{
			// Destroy takes effect at the end of the frame, so childCount and child indices stay
			// stable during this loop.
			for (int i = 0; i < PlayersTransform.childCount; i++)
			{
				var child = PlayersTransform.GetChild(i).gameObject;
				Destroy(child);
			}
		}

		private IEnumerator ResultsHandler(DriveResult result, Player player, Money earnedMoney)
		{
			// Waits until layer 0 is in the Show Results state and at least 90% through it before
			// the money animation starts.
			yield return new WaitUntil(() => { return ResultsController.GetCurrentAnimatorStateInfo(0).IsName("Show Results") && ResultsController.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f; });

			if (earnedMoney > Money.Zero)
			{
				AudioSource.PlayOneShot(MoneySound);

				// Pulses the money text up to 1.2 scale and back, 0.2 seconds each way.
				StartCoroutine(Utils.Anim(0.2f, ratio => { MoneyText.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.2f, Utils.EaseInOut(ratio)); }, () =>
				{
					StartCoroutine(Utils.Anim(0.2f, ratio => { MoneyText.transform.localScale = Vector3.one * Mathf.Lerp(1.2f, 1f, Utils.EaseInOut(ratio)); }));
				}));

				StartCoroutine(Utils.Anim(1.0f, ratio =>
				{
					// Adds an eased, truncated share of the earned total to the pre-drive amount,
					// so the text counts up over one second.
					var moneyAdded = new Money((int) Mathf.Lerp(0.0f, earnedMoney.TotalMoney, Utils.EaseOut(ratio)));
					var moneyAfter = _money + moneyAdded;
					MoneyText.text = moneyAfter.ToString();
				}, () =>
				{
					// The shown total ends on the player's stored money rather than on the last
					// truncated animation step.
					MoneyText.text = player.Money.ToString();
				}));
			}

			if (result.ShowFirstValidCompetitionNote)
			{
				MessageBox.ShowMessageWithOkButton("Try to stay in the top 5 % to advance to the next division in the share");
			}

			ResultsController.SetTrigger("showDivisionBox");
		}

		private void SetPlayerTexts(Player currentPlayer, IEnumerable<Player> allParticipants)
		{
			LoadingSpinner.SetActive(false);

			var playerIndex = 0;
			// Sorted by best drive time, fastest first; players with no best drive sort last
			// through TimeSpan.MaxValue.
			foreach (var player in allParticipants.OrderBy(p => p.BestDrive == null ? TimeSpan.MaxValue : p.BestDrive.ElapsedTime))
			{
				var timeText = Utils.FormatTimeOfBestDriveOfPlayer(player);
				var playerNameAndTime = Utils.Bold(String.Format("{0}: {1}", player.Name, timeText), player == currentPlayer);
				var playerText = Instantiate(PlayerTextPrefab, PlayersTransform);
				playerText.text = playerNameAndTime;
				// Each row starts transparent and fades in over 0.5 seconds, delayed 0.2 seconds
				// per row, so the third row starts at 0.4 seconds.
				playerText.color = new Color(1f, 1f, 1f, 0.0f);
				Utils.DelayedAction(this, playerIndex * 0.2f, () => { Utils.FadeInColorAlpha(this, playerText, 0.5f); });

				// Expects the prefab's second child to hold the TextMeshProUGUI for the rank.
				var rankText = playerText.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
				// A ranking of 0 is shown as a dash.
				var ranking = player.Ranking == 0 ? "-" : player.Ranking.ToString();
				rankText.text = Utils.Bold(ranking, player == currentPlayer);
				rankText.color = new Color(1f, 1f, 1f, 0.0f);
				Utils.DelayedAction(this, playerIndex * 0.2f, () => { Utils.FadeInColorAlpha(this, rankText, 0.5f); });

				playerIndex++;
			}
		}

		public void Continue()
		{
			ContinueRequested(this, EventArgs.Empty);
		}
	}
}
