// Stand-in for TextMesh Pro (TMPro): text state, TMP-style SetText formatting, and text measuring from a plain per-character width.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private float m_fontSize = 36f;

        public string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }

        // TMP patterns: {n} shows the value as it is ("10.75"), {n:fmt} with a numeric format ("{1:00}" gives "11").
        public void SetText(string format, float arg0, float arg1 = 0f, float arg2 = 0f)
        {
            var args = new[] { arg0, arg1, arg2 };
            text = Regex.Replace(format, @"\{(\d)(?::([^}]*))?\}", m =>
            {
                float v = args[m.Groups[1].Value[0] - '0'];
                return v.ToString(m.Groups[2].Success ? m.Groups[2].Value : "0.##", CultureInfo.InvariantCulture);
            });
        }

        // Width of one em: world units for TextMeshPro, pixels for TextMeshProUGUI.
        protected virtual float EmSize => fontSize;

        // Lays the given text out on lines split at '\n'; rich-text tags take no room except <sprite>, which is one em;
        // a character is half an em wide and a tab four characters.
        public TMP_TextInfo GetTextInfo(string text)
        {
            var info = new TMP_TextInfo();
            var lines = new List<TMP_LineInfo>();
            var line = new TMP_LineInfo();
            float x = 0f, em = EmSize;
            foreach (Match m in Regex.Matches(text ?? "", @"<sprite[^>]*>|<[^>]*>|[\s\S]"))
            {
                string s = m.Value;
                if (s == "\n")
                {
                    line.lineLength = x; lines.Add(line);
                    line = new TMP_LineInfo();
                    x = 0f;
                    continue;
                }
                if (s.Length > 1 && !s.StartsWith("<sprite")) continue;
                float advance = s.Length > 1 ? em : s == "\t" ? 2f * em : 0.5f * em;
                x += advance;
            }
            line.lineLength = x; lines.Add(line);
            info.lineCount = lines.Count;
            info.lineInfo = lines.ToArray();
            return info;
        }

        // The measured size of the current text: widest line by line count times the line height (1.2 em).
        internal Vector2 TextSize()
        {
            var info = GetTextInfo(text);
            float w = 0f;
            foreach (var l in info.lineInfo) w = Mathf.Max(w, l.lineLength);
            return new Vector2(w, info.lineCount * 1.2f * EmSize);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // World-space text, drawn by the MeshRenderer on its object (added when missing, as Unity requires one).
    public class TextMeshPro : TMP_Text
    {
        protected override float EmSize => fontSize * 0.1f;

        public Renderer renderer
        {
            get
            {
                var r = GetComponent<MeshRenderer>();
                return r != null ? r : gameObject.AddComponent<MeshRenderer>();
            }
        }
    }

    public class TMP_TextInfo
    {
        public int lineCount;
        public TMP_LineInfo[] lineInfo;
    }

    public struct TMP_LineInfo
    {
        public float lineLength;
    }
}
