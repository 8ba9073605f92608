/*
 * When enabled, the UI sets the alpha of its panel and close button to zero, then starts a
 * coroutine that raises their alpha a little each frame over FadeDuration seconds. Targets are
 * passed as object arrays so that both Image and TextMeshProUGUI can be faded; any other type is
 * ignored. Subclasses can override OnEnable and reuse ResetAlphaColor and FadeIn with their own
 * targets.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Common.BaseTypes
{
    // No ui can be both a UIBase and a UIWithBlackBackPanel, use either or
    /// <summary>
    /// Base class for UIs that fade in a black back panel and a close button when enabled.
    /// </summary>
    public class UIWithBlackBackPanel : MonoBehaviour
    {
        #region Members for Editor

        /// <summary>
        /// The range keeps the duration above zero, so the per-frame step Time.deltaTime /
        /// FadeDuration stays finite. For example, 0.5 seconds at a deltaTime of 0.02 gives a step
        /// of 0.04, which takes about 25 frames.
        /// </summary>
        [Range(0.01f, 1.0f)]
        public float FadeDuration;

        public Image Panel;
        public Image CloseButtonImage;

        #endregion Members for Editor

        #region Methods Copied from StarShopUI

        /// <summary>
        /// This method is called when the UI is enabled. Currently, used to play window transaction animation.
        /// </summary>
        protected virtual void OnEnable()
        {
            var alphaSetTargets = new object[]
                {
                    this.Panel,
                    this.CloseButtonImage,
                };
            // Alpha is reset before the fade starts, so the first frame does not show the alpha
            // left over from the last time the UI was shown.
            this.ResetAlphaColor(alphaSetTargets);

            var fadeTargets = new object[]
                {
                    this.Panel,
                    this.CloseButtonImage,
                };
            StartCoroutine(this.FadeIn(fadeTargets));
        }

        protected void ResetAlphaColor(object[] targets)
        {
            foreach (var target in targets)
            {
                if (target is Image)
                {
                    // Color is a struct, so it is copied, its alpha changed, and then assigned
                    // back to the component.
                    var color = (target as Image).color;
                    color.a = 0.0f;
                    (target as Image).color = color;
                }
                else if (target is TextMeshProUGUI)
                {
                    var color = (target as TextMeshProUGUI).color;
                    color.a = 0.0f;
                    (target as TextMeshProUGUI).color = color;
                }
            }
        }

        protected IEnumerator FadeIn(object[] targets, Action callback = null)
        {
            var timeToFade = this.FadeDuration;
            // t serves as both the loop progress and the alpha value. Each frame it grows by the
            // fraction of FadeDuration that has passed.
            for (float t = 0; t < 1.0f; t += Time.deltaTime / timeToFade)
            {
                foreach (var target in targets)
                {
                    if (target is Image)
                    {
                        var color = (target as Image).color;
                        color.a = t;
                        (target as Image).color = color;
                    }
                    else if (target is TMPro.TextMeshProUGUI)
                    {
                        var color = (target as TextMeshProUGUI).color;
                        color.a = t;
                        (target as TextMeshProUGUI).color = color;
                    }
                }

                // Yielding null waits one frame, so each alpha step is drawn before the next one.
                yield return null;
            }
        }

        #endregion Methods Copied from StarShopUI
    }
}
