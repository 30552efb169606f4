// Stand-in for UnityEngine.CrashLog (Unity crash reporting): nothing is sent.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string appId, string version) { }
    }
}
