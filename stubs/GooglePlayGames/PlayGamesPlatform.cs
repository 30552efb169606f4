// Stand-in for GooglePlayGames.PlayGamesPlatform: the Social platform served by the game-server stand-in (PlayGamesStandIn).
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// Every call here answers before it returns, whereas the plugin calls back later after a
    /// server round trip.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private static PlayGamesClientConfiguration _config = PlayGamesClientConfiguration.DefaultConfiguration;
        private readonly PlayGamesLocalUser _localUser;
        private readonly SavedGameClient _savedGame;

        private PlayGamesPlatform(PlayGamesClientConfiguration config)
        {
            _localUser = new PlayGamesLocalUser();
            _savedGame = new SavedGameClient(config, _localUser);
        }

        public static bool DebugLogEnabled { get; set; }
        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform(_config)); } }

        public static void InitializeInstance(PlayGamesClientConfiguration config)
        {
            _config = config;
            _instance = new PlayGamesPlatform(config);
        }

        /// <summary>Makes this the platform that UnityEngine.Social uses.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _localUser; } }
        public ISavedGameClient SavedGame { get { return _savedGame; } }
        internal bool SignedIn { get { return _localUser.authenticated; } }

        public void SignOut()
        {
            _localUser.SignOut();
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard(this);
        }

        /// <summary>Stores the local player's best score on the board.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Scores here always keep the larger value, whereas Play Games boards can be set so
            // that lower scores rank higher.
            bool ok = SignedIn && !string.IsNullOrEmpty(board);
            if (ok)
            {
                PlayGamesStandIn.Update(s =>
                {
                    var entries = PlayGamesStandIn.Board(s, board);
                    var mine = entries.Find(e => e.userId == s.player.id);
                    if (mine == null) entries.Add(new PlayGamesStandIn.ScoreEntry { userId = s.player.id, value = score });
                    else mine.value = Math.Max(mine.value, score);
                    return 0;
                });
            }
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = SignedIn && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                PlayGamesStandIn.Update(s =>
                {
                    var a = Achievement(s, achievementID);
                    a.percent = Math.Max(a.percent, Math.Min(100.0, progress));
                    a.completed |= a.percent >= 100.0;
                    return 0;
                });
            }
            if (callback != null) callback(ok);
        }

        /// <summary>The achievement as the server holds it (no steps until one is reported); null while signed out, as nothing is loaded.</summary>
        public Achievement GetAchievement(string achievementId)
        {
            if (!SignedIn) return null;
            PlayGamesStandIn.AchievementState a;
            PlayGamesStandIn.Load().achievements.TryGetValue(achievementId, out a);
            return new Achievement { CurrentSteps = a == null ? 0 : a.currentSteps };
        }

        /// <summary>
        /// Steps only add up here and never unlock the achievement, whereas the server unlocks it
        /// once its total steps are reached.
        /// </summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool ok = SignedIn && !string.IsNullOrEmpty(achievementID) && steps > 0;
            if (ok) PlayGamesStandIn.Update(s => Achievement(s, achievementID).currentSteps += steps);
            if (callback != null) callback(ok);
        }

        private static PlayGamesStandIn.AchievementState Achievement(PlayGamesStandIn.State s, string id)
        {
            PlayGamesStandIn.AchievementState a;
            if (!s.achievements.TryGetValue(id, out a)) s.achievements[id] = a = new PlayGamesStandIn.AchievementState();
            return a;
        }

        /// <summary>Profiles of the ids the server knows (the local player and friends); unknown ids are left out.</summary>
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            var found = new List<IUserProfile>();
            if (SignedIn && userIDs != null)
            {
                var s = PlayGamesStandIn.Load();
                foreach (var id in userIDs.Distinct())
                {
                    var p = PlayGamesStandIn.FindProfile(s, id);
                    if (p != null) found.Add(new PlayGamesUserProfile(p.id, p.userName));
                }
            }
            if (callback != null) callback(found.ToArray());
        }

        /// <summary>
        /// Prints the boards as text lines instead of opening the native leaderboard screen, and
        /// the achievements method below does the same.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            if (!SignedIn) { EngineHost.Print("gpgs: leaderboards need sign-in"); return; }
            var s = PlayGamesStandIn.Load();
            if (s.leaderboards.Count == 0) EngineHost.Print("gpgs: leaderboards: none");
            foreach (var board in s.leaderboards)
            {
                var entries = board.Value.OrderByDescending(e => e.value).Select(e =>
                {
                    var p = PlayGamesStandIn.FindProfile(s, e.userId);
                    return (p != null ? p.userName : e.userId) + " " + e.value;
                });
                EngineHost.Print("gpgs: leaderboard " + board.Key + ": " + string.Join(", ", entries));
            }
        }

        public void ShowAchievementsUI()
        {
            if (!SignedIn) { EngineHost.Print("gpgs: achievements need sign-in"); return; }
            var s = PlayGamesStandIn.Load();
            var parts = s.achievements.Select(a => a.Key + " " + a.Value.currentSteps + " steps/" + a.Value.percent + "%"
                + (a.Value.completed ? " unlocked" : ""));
            EngineHost.Print("gpgs: achievements: " + (s.achievements.Count == 0 ? "none" : string.Join(", ", parts)));
        }
    }

    /// <summary>The signed-in player; signed in only for this process (the game signs in again at start).</summary>
    internal class PlayGamesLocalUser : ILocalUser
    {
        private bool _signedIn;
        public bool authenticated { get { return _signedIn; } }
        public string id { get { return _signedIn ? PlayGamesStandIn.Load().player.id : ""; } }
        public string userName { get { return _signedIn ? PlayGamesStandIn.Load().player.userName : ""; } }

        /// <summary>
        /// Sign-in always succeeds here, unlike the real sign-in, which can fail or be cancelled by
        /// the player.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            if (!_signedIn)
            {
                // Creates the player's file on first sign-in.
                var player = PlayGamesStandIn.Update(s => s.player);
                _signedIn = true;
                EngineHost.Print("signin: signed in as " + player.userName);
            }
            if (callback != null) callback(true);
        }

        public void SignOut()
        {
            _signedIn = false;
            EngineHost.Print("signin: signed out");
        }
    }

    internal class PlayGamesUserProfile : IUserProfile
    {
        public PlayGamesUserProfile(string id, string userName) { this.id = id; this.userName = userName; }
        public string id { get; private set; }
        public string userName { get; private set; }
    }

    internal class PlayGamesScore : IScore
    {
        public string userID { get; set; }
        public long value { get; set; }
    }

    internal class PlayGamesLeaderboard : ILeaderboard
    {
        private readonly PlayGamesPlatform _platform;
        public PlayGamesLeaderboard(PlayGamesPlatform platform) { _platform = platform; scores = new IScore[0]; }
        public string id { get; set; }
        public UserScope userScope { get; set; }
        public TimeScope timeScope { get; set; } // kept; the server keeps no dates, so every scope is all-time
        public IScore[] scores { get; private set; }

        /// <summary>Fills scores with the scope's entries, best first.</summary>
        public void LoadScores(Action<bool> callback)
        {
            bool ok = _platform.SignedIn && !string.IsNullOrEmpty(id);
            if (ok)
            {
                var s = PlayGamesStandIn.Load();
                List<PlayGamesStandIn.ScoreEntry> board;
                if (!s.leaderboards.TryGetValue(id, out board)) board = new List<PlayGamesStandIn.ScoreEntry>();
                var inScope = board.Where(e => userScope == UserScope.Global || PlayGamesStandIn.FindProfile(s, e.userId) != null)
                    .OrderByDescending(e => e.value).ToList();
                scores = inScope.Select(e => (IScore)new PlayGamesScore { userID = e.userId, value = e.value }).ToArray();
            }
            if (callback != null) callback(ok);
        }
    }
}
