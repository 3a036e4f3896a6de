// Stand-in for the AdMob Android plug-in: banners and interstitials. A requested interstitial is
// ready at once and is used up when displayed. Each call prints one line.
using UnityEngine;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { BottomCenter }

public static class AdMobAndroid
{
	static bool interstitialReady;

	public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Debug.Log("AdMob: createBanner " + type + " at " + placement);
	}

	public static void destroyBanner() { Debug.Log("AdMob: destroyBanner"); }

	public static void requestInterstital(string adUnitId)
	{
		Debug.Log("AdMob: requestInterstital");
		interstitialReady = true;
	}

	public static bool isInterstitalReady() { return interstitialReady; }

	public static void displayInterstital()
	{
		Debug.Log(interstitialReady ? "AdMob: displayInterstital, shown" : "AdMob: displayInterstital, none ready");
		interstitialReady = false;
	}
}
