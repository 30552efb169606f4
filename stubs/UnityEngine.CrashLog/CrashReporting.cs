// Stand-in for UnityEngine.CrashLog (Unity crash reporting): the app id and version are kept; nothing is sent.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static string AppId { get; private set; }
        public static string Version { get; private set; }

        public static void Init(string appId, string version)
        {
            AppId = appId;
            Version = version;
        }
    }
}
