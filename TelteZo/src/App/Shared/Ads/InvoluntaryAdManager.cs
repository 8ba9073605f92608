using UnityEngine;

namespace TelteZo.App.Shared.Ads
{
    /// <summary>
    /// Ads the player does not ask for; any star purchase turns them off for good.
    /// </summary>
    public class InvoluntaryAdManager
    {
        private const string InvoluntaryAdsDisabledKey = "InvoluntaryAdsDisabled";

        public bool InvoluntaryAdsAreEnabled
        {
            get { return PlayerPrefs.GetInt(InvoluntaryAdsDisabledKey, 0) == 0; }
        }

        public void DisableInvoluntaryAds()
        {
            PlayerPrefs.SetInt(InvoluntaryAdsDisabledKey, 1);
            PlayerPrefs.Save();
        }
    }
}
