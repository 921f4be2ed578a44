// Stand-in for the Appodeal SDK (AppodealAds.Unity.Api.Appodeal): a rewarded video that loads and plays at once.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;

        private static bool sVideoLoaded;
        private static IRewardedVideoAdListener sListener;

        public static void disableNetwork(string network)
        {
            Debug.Log("Appodeal: disable network " + network);
        }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialize " + appKey + " types " + adTypes);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            sListener = listener;
        }

        public static void cache(int adTypes)
        {
            Debug.Log("Appodeal: cache " + adTypes);
            if ((adTypes & REWARDED_VIDEO) == 0)
                return;
            // Loading never fails here, so onRewardedVideoFailedToLoad is never called, while the
            // SDK can fail a load.
            sVideoLoaded = true;
            if (sListener != null)
                sListener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adTypes)
        {
            return (adTypes & REWARDED_VIDEO) != 0 && sVideoLoaded;
        }

        // Plays the cached video to its end at once; it must be cached again before the next show.
        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal: show " + adTypes);
            if (!isLoaded(adTypes))
                return false;
            sVideoLoaded = false;
            if (sListener != null)
            {
                sListener.onRewardedVideoShown();
                sListener.onRewardedVideoFinished(1, "reward");
                sListener.onRewardedVideoClosed();
            }
            return true;
        }
    }
}
