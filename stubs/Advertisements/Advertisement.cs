// Stands in for the ad network's SDK (rewarded videos): every ad is ready and is watched to the end at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ad network] video '" + placementId + "' watched");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
