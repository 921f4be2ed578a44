// Stand-in for Unity Ads (UnityEngine.Advertisements): every zone is ready once initialized and each ad is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Has no Skipped value, unlike Unity Ads, whose ShowResult also reports a skipped ad.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool sInitialized;

        public static bool isSupported = true;

        public static void Initialize(string appId, bool testMode)
        {
            Debug.Log("Unity Ads: initialize " + appId);
            sInitialized = true;
        }

        public static bool IsReady(string zoneId)
        {
            return sInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Unity Ads: show " + zoneId);
            if (options != null && options.resultCallback != null)
                options.resultCallback(sInitialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
