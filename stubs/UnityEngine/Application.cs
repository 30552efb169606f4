// Stand-in for UnityEngine's Application and ThreadPriority: version from the build, URLs and quit reach the host.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1 }

    public static class Application
    {
        // The game assembly's version (Major.Minor, plus build when set), else "1.0".
        public static string version
        {
            get
            {
                var game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Game");
                var v = game?.GetName().Version;
                if (v == null) return "1.0";
                return v.Build > 0 ? v.ToString(3) : v.ToString(2);
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static void OpenURL(string url) { EngineHost.Print("url: " + url); }

        public static void Quit()
        {
            EngineHost.Print("quit");
            EngineHost.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }
    }
}
