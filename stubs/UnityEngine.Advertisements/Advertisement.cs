// Stand-in for UnityEngine.Advertisements (Unity Ads): every placement is ready and shows at once, the viewer watching to the end.
// Test hooks (only tests set these): Advertisement.TestResult (ShowResult the next shows report; Finished by default),
// Advertisement.TestReady (bool IsReady answers; true by default).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static ShowResult TestResult = ShowResult.Finished;
        public static bool TestReady = true;

        public static bool IsReady(string placementId) { return TestReady; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = TestReady ? TestResult : ShowResult.Failed;
            EngineHost.Print("ad: shown " + placementId);
            if (result != ShowResult.Finished) EngineHost.Print("ad: " + placementId + " " + result.ToString().ToLowerInvariant());
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }
    }
}
