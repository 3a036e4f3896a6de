// Stand-in for the AdColony SDK: rewarded videos (V4VC). A shown video reports success; zone
// availability is never reported here. Each call prints one line.
using System;
using UnityEngine;

public enum ADCVideoZoneType { None, Interstitial, V4VC }

public static class AdColony
{
	public static Action<bool, string> OnAdAvailabilityChange;
	public static Action<bool, string, int> OnV4VCResult;

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Debug.Log("AdColony: Configure " + appId + " zones " + string.Join(",", zoneIds));
	}

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		Debug.Log("AdColony: ShowV4VC " + zoneId + ", watched to the end");
		Engine.Later(() => OnV4VCResult(true, "berries", 0));
		return true;
	}
}
