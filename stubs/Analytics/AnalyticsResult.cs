// Stand-in for UnityEngine.Cloud.Analytics.AnalyticsResult (Unity Analytics SDK, not available here): the outcome
// of an analytics call; the stand-in only ever succeeds.
namespace UnityEngine.Cloud.Analytics
{
    /// <summary>
    /// Only Ok here; Unity's enum also has failure values.
    /// </summary>
    public enum AnalyticsResult
    {
        Ok,
    }
}
