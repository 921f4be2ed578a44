// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): a local user from environment settings,
// scores logged and achievement progress kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }

    internal class UserProfile : IUserProfile
    {
        public string id { get; set; }
        public string userName { get; set; }
    }

    // SOCIAL_USER_ID, SOCIAL_USER_NAME and SOCIAL_FRIENDS (comma-separated ids); SOCIAL_AUTH=fail refuses sign-in.
    internal class LocalUser : UserProfile, ILocalUser
    {
        public bool authenticated { get; private set; }
        public IUserProfile[] friends { get; private set; } = new IUserProfile[0];

        public void Authenticate(Action<bool> callback)
        {
            authenticated = Setting("SOCIAL_AUTH", "") != "fail";
            if (authenticated)
            {
                id = Setting("SOCIAL_USER_ID", "local-player");
                userName = Setting("SOCIAL_USER_NAME", "LocalPlayer");
            }
            if (callback != null)
                callback(authenticated);
        }

        public void LoadFriends(Action<bool> callback)
        {
            var list = new List<IUserProfile>();
            if (authenticated)
            {
                foreach (string friend in Setting("SOCIAL_FRIENDS", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    list.Add(new UserProfile { id = friend.Trim(), userName = friend.Trim() });
            }
            friends = list.ToArray();
            if (callback != null)
                callback(authenticated);
        }

        private static string Setting(string name, string defaultValue)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }

    internal class Achievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }

        public bool completed
        {
            get { return percentCompleted >= 100; }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>
    /// Empty here, unlike Unity's class, which has members such as
    /// ShowDefaultAchievementCompletionBanner.
    /// </summary>
    public class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly Dictionary<string, Achievement> sAchievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " to " + board);
            if (callback != null)
                callback(localUser.authenticated);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // A signed-out platform keeps nothing and answers false.
            if (localUser.authenticated)
            {
                Achievement a;
                if (!sAchievements.TryGetValue(achievementID, out a))
                    sAchievements[achievementID] = a = new Achievement { id = achievementID };
                a.percentCompleted = progress;
            }
            Debug.Log("Social: achievement " + achievementID + " at " + progress);
            if (callback != null)
                callback(localUser.authenticated);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>(sAchievements.Values);
            callback(list.ToArray());
        }

        /// <summary>
        /// Only logs, while Unity shows the platform's achievements screen.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI");
        }
    }
}
