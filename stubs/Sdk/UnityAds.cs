// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): supported, ready once initialised;
// a shown video is watched to its end and reports Finished. Each call prints one line.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache;

		public static void Initialize(string appId, bool testMode)
		{
			Debug.Log("UnityAds: Initialize " + appId);
			initialized = true;
		}

		public static bool isReady() { return initialized; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Debug.Log("UnityAds: Show " + zoneId + ", watched to the end");
			Engine.Later(() => options.resultCallback(ShowResult.Finished));
		}
	}
}
