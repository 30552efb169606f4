// Stand-in for I2 Localization (I2.Loc): terms read from the game's own CSV term file (Localization/terms.csv beside the program; header "Term,<Language>,...").
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;

        private static string _language = "English";
        private static List<string> _languages;
        private static Dictionary<string, string[]> _terms;

        // Changing the language tells every listener to localize again.
        public static string CurrentLanguage
        {
            get => _language;
            set
            {
                if (_language == value) return;
                _language = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        // The term's text in the current language (the first language when the file has no column for it);
        // a term that is not in the file gives the term itself, with a warning.
        public static string GetTranslation(string term)
        {
            Load();
            if (term != null && _terms.TryGetValue(term, out var row))
            {
                int column = Math.Max(0, _languages.IndexOf(_language));
                if (column < row.Length) return row[column];
            }
            Debug.LogWarning($"Localization: missing term {term}");
            return term;
        }

        private static void Load()
        {
            if (_terms != null) return;
            _terms = new Dictionary<string, string[]>();
            _languages = new List<string>();
            string path = Path.Combine(AppContext.BaseDirectory, "Localization", "terms.csv");
            if (!File.Exists(path)) { Debug.LogError($"Localization: no term file at {path}"); return; }
            var rows = ParseCsv(File.ReadAllText(path));
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++) _languages.Add(rows[0][i]);
            for (int r = 1; r < rows.Count; r++)
                if (rows[r].Count > 0 && rows[r][0].Length > 0)
                    _terms[rows[r][0]] = rows[r].GetRange(1, rows[r].Count - 1).ToArray();
        }

        // RFC 4180: fields may be quoted; "" inside quotes is a quote.
        private static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else field.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term) => LocalizationManager.GetTranslation(term);
    }
}
