/*
 * Covers the screen with an image that fades in over half of FadeDuration and out over the other
 * half, blocking raycasts the whole time. callbackAfterFade runs once the screen is fully covered,
 * and callbackAfterShow runs once the image is clear again.
 */
namespace TelteZo.UI.Game
{
	using System;
	using System.Collections;
	using App.Game.Common.UI;
	using Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class GameSceneFader : MonoBehaviour, IGameSceneFader
	{
		private const float FadeDuration = 1f;

		public Image ImageToFade;

		public void FadeAndShowGameScene(Action callbackAfterFade = null, Action callbackAfterShow = null)
		{
			StartCoroutine(FadeInOut(callbackAfterFade, callbackAfterShow));
		}

		private IEnumerator FadeInOut(Action callbackAfterFade, Action callbackAfterShow = null)
		{
			ImageToFade.raycastTarget = true;
			yield return FadeImage(true, callbackAfterFade);
			yield return FadeImage(false);
			ImageToFade.raycastTarget = false;
			if (callbackAfterShow != null)
				callbackAfterShow();

			// Sets alpha to exactly 0 so the image ends fully transparent, whatever the final
			// animation step left.
			EnsureHideFaderImage();
		}

		private IEnumerator FadeImage(bool fadeIn, Action action = null)
		{
			yield return Utils.Anim(FadeDuration / 2, ratio =>
			{
				var t = Mathf.Lerp(fadeIn ? 0f : 1f, fadeIn ? 1f : 0f, Utils.EaseInOut(ratio));
				var blockingColor = ImageToFade.color;
				blockingColor.a = t;
				ImageToFade.color = blockingColor;
			}, action);
		}

		private void EnsureHideFaderImage()
		{
			var blockingColor = ImageToFade.color;
			blockingColor.a = 0f;
			ImageToFade.color = blockingColor;
		}
	}
}
