/*
 * Keeps one persistent analytics object alive across scene loads and starts the Unity Analytics
 * SDK on it, except on Xbox One, where the component disables itself. When the application quits,
 * it sends a custom event holding the session time and the stored science point total, and logs
 * the result of that call.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System;

[System.Serializable]
public class UnityAnalyticsIntegration : MonoBehaviour
{

    
    [NonSerialized]
    public static  UnityAnalyticsIntegration main;
    public virtual void Awake()
    {

        if (Application.platform != RuntimePlatform.XboxOne)
        {
            // The first instance claims main. A later duplicate destroys its own object and
            // returns before it can start the SDK a second time.
            if (main == null) 
                main = this;
            else if (main != this) 
            {
                GameObject.Destroy(gameObject);
                return;
            }
            
            GameObject.DontDestroyOnLoad(gameObject);
            string projectIdentifier = "YOUR_UNITY_ANALYTICS_PROJECT_ID";
            UnityAnalytics.StartSDK(projectIdentifier);
        } else
        {
            enabled = false;
        }
    }


    public virtual void OnApplicationQuit()
    {
        var eventData = new System.Collections.Generic.Dictionary<string, object>();


        // This counts real seconds since startup and ignores time scale, so time spent paused
        // still counts toward session time.
        eventData.Add("sessionTime", Time.realtimeSinceStartup);

        eventData.Add("sciencePoints", MyPlayerPrefs.GetInt("sciencePoints"));

        Debug.Log(UnityAnalytics.CustomEvent("OnQuit", eventData));
    }

    public virtual void Main()
    {
    }
}
