/*
 * A Button whose state changes fade the color of each Image on itself and its children toward the
 * ColorBlock's pressed, highlighted or normal color over fadeDuration, in place of the base tint
 * transition. Other selection states leave colors unchanged.
 */
namespace TelteZo.UI.StarShopping
{
    using System.Collections;
    using System.Linq;
    using TelteZo.UI.Common;
    using UnityEngine;
    using UnityEngine.UI;

    public class StarButton : Button
    { 
        private IEnumerator AnimateButton(object target, Color color)
        {
            if (target != null && target is Image)
            {
                // The starting color is read when the fade begins, so an interrupted fade
                // continues from wherever the last one stopped.
                var origCol = (target as Image).color;
                yield return Utils.Anim(this.colors.fadeDuration, ratio =>
                {
                    (target as Image).color =
                        Color.Lerp(origCol, color, Utils.EaseInOut(ratio));
                });
            }
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            var graphicsToAnimate = this.GetComponentsInChildren<Image>().ToList();
            if (state == SelectionState.Pressed)
            {
                // Pressed and Normal cancel running fades first so two fades never compete;
                // Highlighted starts its fades without cancelling.
                this.StopAllCoroutines();
                graphicsToAnimate.ForEach(
                    img => this.StartCoroutine(this.AnimateButton(img, this.colors.pressedColor)));
            }

            if (state == SelectionState.Highlighted)
            {
                graphicsToAnimate.ForEach(img =>
                    this.StartCoroutine(this.AnimateButton(img, this.colors.highlightedColor)));
            }

            if (state == SelectionState.Normal)
            {
                this.StopAllCoroutines();
                graphicsToAnimate.ForEach(img =>
                    this.StartCoroutine(this.AnimateButton(img, this.colors.normalColor)));
            }
        }
    }
}
