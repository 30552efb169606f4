// Stand-in for UnityEngine's Resources and TextAsset: host-registered assets, else text files in Resources/ beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        // A registered asset, else Resources/<path> or Resources/<path>.txt as a TextAsset; null when absent.
        public static Object Load(string path)
        {
            var asset = EngineHost.FindResource(path);
            if (asset != null) return asset;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (var file in new[] { Path.Combine(dir, path), Path.Combine(dir, path + ".txt") })
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) };
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
