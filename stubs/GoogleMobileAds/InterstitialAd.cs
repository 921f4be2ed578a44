// Stand-in for AdMob's Unity plugin (GoogleMobileAds.Api): an interstitial that loads at once and logs when shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        private string mAdUnitId;
        private bool mLoaded;

        public InterstitialAd(string adUnitId)
        {
            mAdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("AdMob: load interstitial " + mAdUnitId);
            // Never fails, unlike AdMob, where a load finishes later or can fail.
            mLoaded = true;
        }

        public bool IsLoaded()
        {
            return mLoaded;
        }

        public void Show()
        {
            Debug.Log("AdMob: show interstitial " + mAdUnitId);
            mLoaded = false;
        }
    }
}
