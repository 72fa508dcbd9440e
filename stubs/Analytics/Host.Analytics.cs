// UnityEngine.Host (the stand-in engine's handle for the example and the tests, not a Unity API): what the game
// sent to Unity Analytics.
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

namespace UnityEngine
{
    public static partial class Host
    {
        // Every call in order: ("StartSDK", {appId}) or (custom event name, its data as passed).
        public static IReadOnlyList<(string name, IDictionary<string, object> data)> AnalyticsCalls => UnityAnalytics.calls;
    }
}
