// Stand-in for UnityEngine.PlayerPrefs: a JSON file in EngineHost.DataFolder, read at first use, written by Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_path;

        static string FilePath { get { return Path.Combine(EngineHost.DataFolder, "playerprefs.json"); } }

        // Loaded on first use (and again if the host points the data folder elsewhere).
        static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (s_values != null && path == s_path) return s_values;
                s_path = path;
                s_values = new Dictionary<string, object>();
                if (!File.Exists(path)) return s_values;
                try
                {
                    using var doc = JsonDocument.Parse(File.ReadAllText(path));
                    foreach (var p in doc.RootElement.EnumerateObject())
                        s_values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
                {
                    Debug.LogWarning("PlayerPrefs: unreadable " + path + " ignored (" + e.Message + ")");
                    s_values.Clear();
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        /// <summary>
        /// This stub writes the file only in Save, while Unity also writes its prefs to disk when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            var values = Values;
            File.WriteAllText(s_path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
