/*
 * Manages a voluntary rewarded-ad offer: a get-stars button that fades in, a panel that takes its
 * place, and two events that report whether the user chose to watch or to cancel.
 */
using System;
using TelteZo.App.Shared.UI;
using TelteZo.UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace TelteZo.UI.Common.BaseTypes
{
    public abstract class UIWithVoluntaryAdsBase: UIWithStarCountBase, IUIWithVoluntaryAds
    {
        public GameObject EarnStarPanel;
        public Button GetStarsButton;
 
        public event EventHandler WatchRewardedVideoAdRequested;
        public event EventHandler WatchVideoCancelled;

        public void ShowAdButton()
        {
            GetStarsButton.gameObject.SetActive(true);
            var getStarsImage = GetStarsButton.GetComponent<Image>();
            // Fades in only from a fully transparent image, which ShowVideoAdPanel leaves behind,
            // so repeated calls do not restart the fade.
            if (getStarsImage.color.a == 0) this.FadeInColorAlpha(getStarsImage, 0.5f);
        }

        public void ShowVideoAdPanel()
        {
            GetStarsButton.gameObject.SetActive(false);
            var getStarsImage = GetStarsButton.GetComponent<Image>();
            var starButtonColor = getStarsImage.color;
            starButtonColor.a = 0f;
            // Alpha is reset to 0 so the next ShowAdButton fades the button in again.
            getStarsImage.color = starButtonColor;
            EarnStarPanel.SetActive(true);
        }

        public void CancelWatchingAd()
        {
            // Subscribers run before the panel is hidden; with none, only the panel closes.
            if (WatchVideoCancelled != null) WatchVideoCancelled(this, EventArgs.Empty);
            EarnStarPanel.SetActive(false);
        }

        public void WatchAd()
        {
            if (WatchRewardedVideoAdRequested != null) WatchRewardedVideoAdRequested(this, EventArgs.Empty);
            EarnStarPanel.SetActive(false);
        }

    }
}
