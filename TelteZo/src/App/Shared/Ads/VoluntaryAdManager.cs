/*
 * ShowAd remembers the player and starts the rewarded video. When the video ends, the ad library
 * calls OnAdShown, which adds the reward only for a video watched to the end. It then calls
 * ExecutePostAdOperations, which saves that player and forgets it. The remembered player is the
 * state these calls share.
 */
using TelteZo.CoreObjects.Players;
using TelteZo.Infrastructure.DataAccess.Players;
using UnityEngine.Advertisements;

namespace TelteZo.App.Shared.Ads
{
    /// <summary>
    /// Rewarded videos: a video watched to the end gives the player stars, which are then saved
    /// locally (stars are kept on the device only).
    /// </summary>
    public class VoluntaryAdManager
    {
        public const int RewardStarCount = 1;
        private const string RewardedVideoPlacementId = "rewardedVideo";

        private readonly IPlayerDataService _playerDataService;
        private Player _playerOfCurrentAd;


        public VoluntaryAdManager(IPlayerDataService playerDataService)
        {
            _playerDataService = playerDataService;
        }


        public bool PlayerCanWatchVoluntaryAd()
        {
            return Advertisement.IsReady(RewardedVideoPlacementId);
        }


        public void ShowAd(Player player)
        {
            _playerOfCurrentAd = player;
            Advertisement.Show(RewardedVideoPlacementId, new ShowOptions { resultCallback = OnAdShown });
        }


        /// <summary>
        /// Returns at once when no ad is pending, so a second call after the callback saves
        /// nothing.
        /// </summary>
        public void ExecutePostAdOperations()
        {
            if (_playerOfCurrentAd == null)
            {
                return;
            }

            _playerDataService.SavePlayer(_playerOfCurrentAd);
            _playerOfCurrentAd = null;
        }


        private void OnAdShown(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                _playerOfCurrentAd.Stars += RewardStarCount;
            }
            // Skipped or failed videos reach the save as well, with the stars unchanged.
            ExecutePostAdOperations();
        }
    }
}
