// Stand-ins for the analytics SDKs: Flurry (sessions and events) and Unity Analytics
// (UnityEngine.Cloud.Analytics). Each call prints one line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool initializeInAppPurchaseTracking, bool enableTestAds)
	{
		Debug.Log("Flurry: onStartSession");
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry: logEvent " + eventName + " " + string.Join(" ", parameters.Select(pair => pair.Key + "=" + pair.Value)));
	}
}

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string projectId) { Debug.Log("UnityAnalytics: StartSDK"); }

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			// This stub only logs, unlike Unity Analytics, which records the transaction.
			Debug.Log("UnityAnalytics: Transaction " + productId + " " + amount + " " + currency);
		}
	}
}
