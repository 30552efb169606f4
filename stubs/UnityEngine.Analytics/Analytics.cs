// Stand-in for UnityEngine.Analytics (Unity Analytics): custom events are printed instead of sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Only an empty event name fails here; Unity Analytics can also reject events with too many or
    /// too large parameters.
    /// </summary>
    public enum AnalyticsResult { Ok, InvalidData }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            var pairs = eventData == null ? "" : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            EngineHost.Print("analytics: " + customEventName + (pairs.Length > 0 ? " " + pairs : ""));
            return AnalyticsResult.Ok;
        }
    }
}
