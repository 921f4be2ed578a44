/*
 * Callback contract for ad events, covering reward, loading, opening, closing and leaving the app.
 */
namespace AppodealAds.Unity.Common
{
    interface IAdListener
    {
        void FireRewardUser(int amount);

        void FireAdLoaded();

		void FireAdFailedToLoad(string message);
        
        void FireAdOpened();

		void FireAdClosing();

		void FireAdClosed();

		void FireAdLeftApplication();
    }
}
