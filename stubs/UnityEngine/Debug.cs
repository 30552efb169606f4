// Stand-in for UnityEngine.Debug: log lines go to the host's output with log:/warning:/error: prefixes.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { EngineHost.Print("log: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { EngineHost.Print("warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        /// <summary>
        /// Only the line is printed; unlike Unity's console, no stack trace goes with it.
        /// </summary>
        public static void LogError(object message) { EngineHost.Print("error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        // Nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
