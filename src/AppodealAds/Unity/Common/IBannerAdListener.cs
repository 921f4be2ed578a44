/*
 * Callbacks a banner ad reports when loaded, failed, shown or clicked.
 */
namespace AppodealAds.Unity.Common
{
    public interface IBannerAdListener
    {
        void  onBannerLoaded();

        void onBannerFailedToLoad();

        void onBannerShown();

        void  onBannerClicked();
    }
}
