// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (the social API that a platform such as Google Play Games serves).
using System;

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { AllTime }
    public enum UserScope { Global, FriendsOnly }

    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        UserScope userScope { get; set; }
        TimeScope timeScope { get; set; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    /// <summary>What Social hands its calls on to; Social.Active is the platform in use.</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    /// <summary>The platform before one is activated: nobody can sign in, every call fails.</summary>
    internal class NoPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public string id { get { return "0"; } }
        public string userName { get { return ""; } }
        public bool authenticated { get { return false; } }
        /// <summary>
        /// Signing in always fails in this stub, while Unity's built-in local platform signs a
        /// local user in and reports success.
        /// </summary>
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { if (callback != null) callback(new IUserProfile[0]); }
        public void ShowLeaderboardUI() { EngineHost.Print("warning: no social platform active"); }
        public void ShowAchievementsUI() { EngineHost.Print("warning: no social platform active"); }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active;
        public static ISocialPlatform Active
        {
            // With no platform set (or after setting null), this stub falls back to NoPlatform,
            // while Unity falls back to its built-in local platform.
            get { return _active ?? (_active = new NoPlatform()); }
            set { _active = value; }
        }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
