// Stand-ins for the analytics services: the Google Analytics plug-in and the Unity Analytics SDK
// (UnityEngine.Cloud.Analytics). No service is reached; each keeps what was sent to it.
using System.Collections.Generic;

public class GoogleAnalytics
{
    public static readonly GoogleAnalytics Client = new GoogleAnalytics();
    public static bool Tracking;
    public readonly List<string> Pages = new List<string>();

    public static void StartTracking() => Tracking = true;

    /// <summary>Hits sent before tracking starts are lost.</summary>
    public void SendScreenHit(string screenName)
    {
        if (Tracking) Pages.Add(screenName);
    }
}

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static string AppId;
        public static readonly List<string> Transactions = new List<string>();

        public static void StartSDK(string appId) => AppId = appId;
        public static void Transaction(string productId, decimal amount, string currency) => Transactions.Add(productId + " " + amount + " " + currency);
    }
}
