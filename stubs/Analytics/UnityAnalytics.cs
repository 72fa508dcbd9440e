// Stand-in for UnityEngine.Cloud.Analytics.UnityAnalytics (Unity Analytics SDK, not available here): nothing
// leaves the machine; each call is logged and recorded (read by the host's code as Host.AnalyticsCalls).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
    public class UnityAnalytics
    {
        internal static readonly List<(string name, IDictionary<string, object> data)> calls = new List<(string, IDictionary<string, object>)>();

        public static void StartSDK(string appId)
        {
            Record("StartSDK", new Dictionary<string, object> { { "appId", appId } });
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Record(customEventName, eventData);
            // Always Ok here; Unity's CustomEvent can return failure results.
            return AnalyticsResult.Ok;
        }

        static void Record(string name, IDictionary<string, object> data)
        {
            calls.Add((name, data));
            string fields = data == null ? "" : string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("UnityAnalytics: " + name + " {" + fields + "}");
        }
    }
}
