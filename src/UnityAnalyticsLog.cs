/*
 * Starts the Unity Analytics SDK when this component's Start runs.
 */
using UnityEngine;

using UnityEngine.Cloud.Analytics;


public class UnityAnalyticsLog : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
    }


}
