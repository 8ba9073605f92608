/*
 * Positions a division statistics marker along a result bar, scaled by Factor and by a curve
 * evaluated at the main camera's aspect ratio. GetTargetPosition turns Percentage into a local x,
 * and GetPercentageValue inverts that formula. The marker moves there either at once or smoothly
 * when Animate is set. Init resets the value to 0 and snaps the marker once the base slider
 * reports Initialized.
 */
using System.Collections;
using TelteZo.UI.MainMenu;
using UnityEngine;

namespace TelteZo.UI.Game.DivisionStatistics
{
    public class DivisionInfoPercentageSlider : PercentageSlider
    {
        public float Factor;

        public AnimationCurve Curve;
        
        public bool Animate;

        /// <summary>
        /// Read on every call, so a change of camera aspect rescales the marker at once.
        /// </summary>
        private float AspectFactor
        {
            get
            {
                return Curve.Evaluate(Camera.main.aspect);
            }
        }

        private Vector3 GetTargetPosition()
        {
            // x = k · (resultBarSize · Percentage + origX), with k = Factor · AspectFactor. For example,
            // k = 2, a bar size of 100, 50 % and origX = 10 give x = 120.
            float x = Factor * AspectFactor * resultBarSize * Percentage + origX * (Factor * AspectFactor);
            return new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        }

        protected override float GetPercentageValue()
        {
            // Inverts GetTargetPosition. Using its example, (120 − 10·2) / (100·2) = 0.5.
            return (transform.localPosition.x - origX * (Factor * AspectFactor)) / (resultBarSize * (Factor * AspectFactor));
        }
        
        protected override Vector3 GetPosition()
        {
            if (Animate)
            {
                // Closes 4·deltaTime of the gap each frame, so the marker eases toward its target
                // rather than jumping.
                return Vector3.Lerp(
                    transform.localPosition,
                    GetTargetPosition(),
                    4f * Time.deltaTime
                );
            }
            else
            {
                return GetTargetPosition();
            }
        }

        public void Init()
        {
            Percentage = 0;
            StartCoroutine(ResetPosition());
        }

        /// <summary>
        /// Waits for the base slider to finish initialising before using resultBarSize and origX,
        /// then places the marker without animating.
        /// </summary>
        private IEnumerator ResetPosition()
        {
            yield return new WaitUntil(() => { return Initialized; });
            transform.localPosition = GetTargetPosition();
        }
    }
}
