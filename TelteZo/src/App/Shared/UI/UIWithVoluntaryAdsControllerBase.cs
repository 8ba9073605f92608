/*
 * Links a voluntary-ads view to the ad manager. The view's watch and cancel requests run the
 * manager's ad or post-ad steps, and each then offers the ad button again if the manager allows
 * another ad. The same view also serves as the base class's star-count view.
 */
using System;
using TelteZo.App.Shared.Ads;
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.UI
{
    public abstract class UIWithVoluntaryAdsControllerBase : UIWithStarCountBaseController
    {
        private readonly VoluntaryAdManager _voluntaryAdManager;
        private IUIWithVoluntaryAds _uiWithVoluntaryAds;


        protected UIWithVoluntaryAdsControllerBase(VoluntaryAdManager voluntaryAdManager)
        {
            _voluntaryAdManager = voluntaryAdManager;
        }


        protected abstract Player Player { get; }


        protected IUIWithVoluntaryAds UIWithVoluntaryAds
        {
            get
            {
                return _uiWithVoluntaryAds;
            }
            // Must be given a non-null view before use, because the setter subscribes to its
            // events and ShowAdButtonIfAllowed dereferences it.
            set
            {
                _uiWithVoluntaryAds = value;
                _uiWithVoluntaryAds.WatchRewardedVideoAdRequested += OnWatchRewardedVideoAdRequested;
                _uiWithVoluntaryAds.WatchVideoCancelled += OnWatchVideoCancelled;
            }
        }


        void OnWatchRewardedVideoAdRequested(object sender, System.EventArgs e)
        {
            _voluntaryAdManager.ShowAd(Player);
            ShowAdButtonIfAllowed();
        }


        void OnWatchVideoCancelled(object sender, EventArgs e)
        {
            _voluntaryAdManager.ExecutePostAdOperations();
            ShowAdButtonIfAllowed();
        }


        /// <summary>
        /// This only shows the button; nothing here hides it when no ad is allowed.
        /// </summary>
        protected void ShowAdButtonIfAllowed()
        {
            if (_voluntaryAdManager.PlayerCanWatchVoluntaryAd())
            {
                UIWithVoluntaryAds.ShowAdButton();
            }
        }


        protected override IUIWithStarCount UIWithStarCount => UIWithVoluntaryAds;
    }

}
