/*
 * Adds a star counter label to the division card UI, updated either at once or through a star
 * animation's callback.
 */
using TelteZo.App.Shared.UI;
using TMPro;
using UnityEngine;

namespace TelteZo.UI.Common.BaseTypes
{
    public abstract class UIWithStarCountBase: UIWithDivisionCardBase, IUIWithStarCount
    {
        public TextMeshProUGUI StarCountText;

        public void SetStarCountWithAnimation(int newCount)
        {
            if (gameObject != null &&
                StarCountText != null && StarCountText.gameObject.activeInHierarchy)
            {
                // The text changes only through this callback, and SetStarCountDirectly checks
                // again that the label is still active in the hierarchy.
                StarCountText.GetComponent<MainMenu.StarAnimator>().AddStar(() => { SetStarCountDirectly(newCount); });
            }
        }

        public void SetStarCountDirectly(int newCount)
        {
            if (gameObject != null &&
                StarCountText != null && StarCountText.gameObject.activeInHierarchy)
            {
                StarCountText.text = newCount.ToString();
            }
        }

    }
}
