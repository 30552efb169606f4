// Stand-in for the Google Play Games servers: the player, leaderboards, friends, achievements and saved games, kept in gpgs.json in the data folder.
// Test hooks (only tests call these): PlayGamesStandIn.AddFriend(string id, string userName, string leaderboardId = null, long score = 0),
// PlayGamesStandIn.FilePath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesStandIn
    {
        public class Profile { public string id; public string userName; }
        public class ScoreEntry { public string userId; public long value; }
        public class AchievementState { public bool completed; public double percent; public int currentSteps; }
        public class SavedGameEntry { public string data; public string coverPng; }
        public class State
        {
            public Profile player = new Profile { id = "player_1", userName = "Player" };
            public List<Profile> friends = new List<Profile>();
            public Dictionary<string, List<ScoreEntry>> leaderboards = new Dictionary<string, List<ScoreEntry>>();
            public Dictionary<string, AchievementState> achievements = new Dictionary<string, AchievementState>();
            public Dictionary<string, SavedGameEntry> savedGames = new Dictionary<string, SavedGameEntry>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "gpgs.json"); } }

        /// <summary>Reads the file each time, so another process's writes are seen.</summary>
        internal static State Load()
        {
            if (!File.Exists(FilePath)) return new State();
            try
            {
                var s = JsonSerializer.Deserialize<State>(File.ReadAllText(FilePath), Options) ?? new State();
                s.player = s.player ?? new State().player;
                s.friends = s.friends ?? new List<Profile>();
                s.leaderboards = s.leaderboards ?? new Dictionary<string, List<ScoreEntry>>();
                s.achievements = s.achievements ?? new Dictionary<string, AchievementState>();
                s.savedGames = s.savedGames ?? new Dictionary<string, SavedGameEntry>();
                return s;
            }
            catch (JsonException e)
            {
                EngineHost.Print("warning: gpgs: unreadable " + FilePath + " ignored (" + e.Message + ")");
                return new State();
            }
        }

        internal static void Save(State s)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s, Options));
        }

        /// <summary>Change the state file in one step: load, change, write.</summary>
        internal static T Update<T>(Func<State, T> change)
        {
            var s = Load();
            var result = change(s);
            Save(s);
            return result;
        }

        internal static List<ScoreEntry> Board(State s, string id)
        {
            List<ScoreEntry> board;
            if (!s.leaderboards.TryGetValue(id, out board)) s.leaderboards[id] = board = new List<ScoreEntry>();
            return board;
        }

        internal static Profile FindProfile(State s, string id)
        {
            if (s.player.id == id) return s.player;
            return s.friends.Find(f => f.id == id);
        }

        /// <summary>Test hook: makes a friend of the local player (or renames one) and, with a board, sets the friend's score on it.</summary>
        public static void AddFriend(string id, string userName, string leaderboardId = null, long score = 0)
        {
            Update(s =>
            {
                var f = s.friends.Find(p => p.id == id);
                if (f == null) s.friends.Add(f = new Profile { id = id });
                f.userName = userName;
                if (leaderboardId != null)
                {
                    var board = Board(s, leaderboardId);
                    board.RemoveAll(e => e.userId == id);
                    board.Add(new ScoreEntry { userId = id, value = score });
                }
                return 0;
            });
        }
    }
}
