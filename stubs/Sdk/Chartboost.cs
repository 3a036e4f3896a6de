// Stand-in for the Chartboost Android plug-in: interstitials cached and shown per location.
// Each call prints one line.
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostAndroid
{
	static HashSet<string> cached = new HashSet<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost: init");
	}

	public static void cacheInterstitial(string location)
	{
		Debug.Log("Chartboost: cacheInterstitial " + location);
		cached.Add(location);
	}

	public static bool hasCachedInterstitial(string location) { return cached.Contains(location); }

	public static void showInterstitial(string location)
	{
		Debug.Log("Chartboost: showInterstitial " + location);
		cached.Remove(location);
	}
}
