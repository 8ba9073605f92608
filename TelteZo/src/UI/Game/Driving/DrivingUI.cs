/*
 * Updates the race HUD through setters called by the driving logic and runs the countdown as a
 * coroutine. The HUD reports back only through two events: SwitchToBuildingModeRequested when the
 * back button calls BackToBuilding, and CountdownEnded when the countdown reaches GO. Both events
 * start with an empty delegate, so raising them needs no null check.
 */
namespace TelteZo.UI.Game.Driving
{
	using System;
	using System.Collections;
	using App.Game.Driving.UI;
	using Common;
	using Common.BaseTypes;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Race HUD: health bar and percentage, time, place, the 3-2-1 countdown and the pedals that
	/// light up with the accelerating direction. The back button is wired to BackToBuilding.
	/// </summary>
	public class DrivingUI : UIBase, IDrivingUI
	{
		private const int CountdownSeconds = 3;

		public TextMeshProUGUI HealthText;
		public Image HealthBar;
		public TextMeshProUGUI TimeText;
		public TextMeshProUGUI RankingText;
		public TextMeshProUGUI CountdownText;
		public GameObject DrivingControls;
		public Image ForwardPedal;
		public Image BackwardPedal;
		public AudioSource AudioSource;
		public AudioClip CountdownClip;
		public AudioClip GoClip;

		public event EventHandler SwitchToBuildingModeRequested = delegate { };
		public event EventHandler CountdownEnded = delegate { };

		public double Health
		{
			set
			{
				HealthText.text = Utils.FormatPercentage(value);
				// The bar scales in x only, and the value is clamped: health 1.3 gives full width
				// and -0.2 gives zero width. The text shows the unclamped value.
				HealthBar.transform.localScale = new Vector3(Mathf.Clamp01((float)value), 1, 1);
			}
		}

		public TimeSpan Time
		{
			set { TimeText.text = Utils.FormatToSeconds(value); }
		}

		/// <summary>
		/// 0 (practise) hides the place.
		/// </summary>
		public int CurrentRanking
		{
			set
			{
				RankingText.gameObject.SetActive(value > 0);
				// The text is set even while hidden, so it is already current when a positive
				// ranking shows it again.
				RankingText.text = Utils.AddOrdinal(value);
			}
		}

		public bool DrivingStarted
		{
			set { DrivingControls.SetActive(value); }
		}

		/// <summary>
		/// Like CurrentRanking, with a short pulse when the place changes.
		/// </summary>
		public void SetCurrentRanking(int ranking)
		{
			CurrentRanking = ranking;
			if (ranking > 0)
			{
				// The scale follows 1 + 0.3·sin(π·ratio): it is 1 at ratios 0 and 1 and peaks at
				// 1.3 at ratio 0.5.
				StartCoroutine(Utils.Anim(0.3f, ratio => RankingText.transform.localScale = Vector3.one * (1f + 0.3f * Mathf.Sin(ratio * Mathf.PI))));
			}
		}

		public void SetAcceleratingDirection(int direction)
		{
			// Only the sign matters; direction 0 dims both pedals to half alpha.
			SetPedalPressed(ForwardPedal, direction > 0);
			SetPedalPressed(BackwardPedal, direction < 0);
		}

		public void StartCountdown()
		{
			StartCoroutine(Countdown());
		}

		public void BackToBuilding()
		{
			SwitchToBuildingModeRequested(this, EventArgs.Empty);
		}

		private IEnumerator Countdown()
		{
			CountdownText.gameObject.SetActive(true);
			for (var second = CountdownSeconds; second > 0; second--)
			{
				CountdownText.text = second.ToString();
				AudioSource.PlayOneShot(CountdownClip);
				yield return new WaitForSeconds(1f);
			}

			CountdownText.text = "GO!";
			AudioSource.PlayOneShot(GoClip);
			// CountdownEnded fires together with GO, before the half second during which the GO
			// text stays up.
			CountdownEnded(this, EventArgs.Empty);

			yield return new WaitForSeconds(0.5f);
			CountdownText.gameObject.SetActive(false);
		}

		private static void SetPedalPressed(Image pedal, bool pressed)
		{
			var color = pedal.color;
			color.a = pressed ? 1f : 0.5f;
			pedal.color = color;
		}
	}
}
