// Stand-in for the Google Play Games plugin (GooglePlayGames): set-up calls that only log.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Debug.Log("Play Games: initialize");
        }

        /// <summary>
        /// Returns nothing and sets no social platform, unlike the plugin's Activate.
        /// </summary>
        public static void Activate()
        {
            Debug.Log("Play Games: activate");
        }
    }
}
