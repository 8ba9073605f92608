/*
 * Star-count UI that adds rewarded-video requests, a cancellation event and showing an ad button.
 */
namespace TelteZo.App.Shared.UI
{
    using System;

    public interface IUIWithVoluntaryAds : IUIWithStarCount
    {
        event EventHandler WatchRewardedVideoAdRequested;
        event EventHandler WatchVideoCancelled;
        void ShowAdButton();
    }
}
