// Stand-in for Unity Analytics (UnityEngine.Analytics): events are logged, not sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        public static bool limitUserTracking { get; set; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
            // Always Ok here. Unity's can return other results, such as NotInitialized.
            return AnalyticsResult.Ok;
        }
    }
}
