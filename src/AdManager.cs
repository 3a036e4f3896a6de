/*
 * Decides when to show AdMob banners and AdMob or Chartboost interstitials on Android. It keeps
 * its settings in static switches, which RefreshServerParameters overwrites from ServerConfig,
 * plus a persisted removed-ads flag that Initialize loads. Banners appear once the play count
 * reaches a threshold and are created at most once until hidden. Start-menu and game-over requests
 * go through ShowInterstitial, which checks play count and games since the last ad, then tries
 * Chartboost if it is on for that location and otherwise AdMob, and re-caches afterwards. A
 * start-menu AdMob ad that is not yet loaded is left pending for UpdateAdManager to show later.
 */
using System;
using UnityEngine;

public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = string.Empty;
	public ADCVideoZone(string newZoneId,ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}

public class AdManager : MonoBehaviour
{
	private const bool debugEnabled = false;
	private const bool debugInitialize = true;
	/// <summary>
	/// These switches and thresholds are defaults; RefreshServerParameters replaces each one with
	/// the ServerConfig value read under a key of the same name.
	/// </summary>
	private static bool ads_bannersOn = true;
    private static bool ads_interstitialsOn = true;

    private static bool ads_playHavenStartMenuOn = true;
    private static bool ads_playHavenGameOverOn = false;

    private static bool ads_chartboostStartMenuOn = false;
    private static bool ads_chartboostGameOverOn = false;

    private static bool ads_admobStartMenuOn = true;
    private static bool ads_admobGameOverOn = true;

    /// <summary>
    /// Play count at which ads begin: banners need at least this many plays, and an interstitial
    /// always qualifies at exactly this count.
    /// </summary>
    private static int ads_showAfterNumberOfTimesPlayed = 3;
    /// <summary>
    /// Beyond the first threshold, a game-over interstitial needs at least this many counted games
    /// since the last interstitial was displayed.
    /// </summary>
    private static int ads_gameOverShowAfterNumberOfGames = 3;
	#region ADMob
	private const string adMobBannerID_IOS = "YOUR_ADMOB_BANNER_ID_IOS";
	private const string adMobInterstitialID_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
	
	private const string adMobBannerID_Android = "YOUR_ADMOB_BANNER_ID_ANDROID";
	private const string adMobInterstitialID_Android = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
	#endregion
	#region ad tags to pass to PlayHaven when refreshing
	private const string adTagStartMenu = "start_menu";
	private const string adTagGameOver = "game_over";
	#endregion
	/// <summary>
	/// PlayerPrefs key for the removed-ads purchase; only a stored value of 1 counts as removed.
	/// </summary>
	private const string hasRemovedAdsTag = "RAD";


    private static string currentInterstitialAdTag = string.Empty;
	private static bool checkAndCacheAdmobInterstitial = false;
	/// <summary>
	/// Set when a start-menu AdMob interstitial was wanted but not loaded; UpdateAdManager displays
	/// it once ready and clears it.
	/// </summary>
	private static bool showAdmobInterstitialDelayed = false;
	/// <summary>
	/// Held only in a static field, so it starts at zero each session; it is reset whenever an
	/// interstitial is displayed.
	/// </summary>
	private static int GamesSinceLastInterstitial = 0;
	/// <summary>
	/// True between createBanner and destroyBanner, so a second banner is never created.
	/// </summary>
	private static bool hasLoadedBanner = false;
	private static bool hasRemovedAds = false;
	/// <summary>
	/// Once set by CancelAdmobShowDelayInterstitialStartMenu, nothing in this class clears it, so
	/// both the pending delayed ad and any later start-menu interstitials stay suppressed.
	/// </summary>
	private static bool dontShowAdmobInterstitialDelayStartMenu = false;

    /// <summary>
    /// Each call passes the setting's current value along with its key. Run this before Initialize,
    /// which reads these switches to decide what to pre-cache.
    /// </summary>
    public static void RefreshServerParameters()
    {
		ads_bannersOn = ServerConfig.GetBoolFromPlayerPrefs(ads_bannersOn, "ads_bannersOn");
		ads_interstitialsOn = ServerConfig.GetBoolFromPlayerPrefs(ads_interstitialsOn, "ads_interstitialsOn");
		
        ads_playHavenStartMenuOn = ServerConfig.GetBoolFromPlayerPrefs(ads_playHavenStartMenuOn, "ads_playHavenStartMenuOn");
		ads_playHavenGameOverOn = ServerConfig.GetBoolFromPlayerPrefs(ads_playHavenGameOverOn, "ads_playHavenGameOverOn");

        ads_chartboostStartMenuOn = ServerConfig.GetBoolFromPlayerPrefs(ads_chartboostStartMenuOn, "ads_chartboostStartMenuOn");
        ads_chartboostGameOverOn = ServerConfig.GetBoolFromPlayerPrefs(ads_chartboostGameOverOn, "ads_chartboostGameOverOn");

        ads_admobStartMenuOn = ServerConfig.GetBoolFromPlayerPrefs(ads_admobStartMenuOn, "ads_admobStartMenuOn");
		ads_admobGameOverOn = ServerConfig.GetBoolFromPlayerPrefs(ads_admobGameOverOn, "ads_admobGameOverOn");

		ads_showAfterNumberOfTimesPlayed = ServerConfig.GetIntFromPlayerPrefs(ads_showAfterNumberOfTimesPlayed, "ads_showAfterNumberOfTimesPlayed");
		ads_gameOverShowAfterNumberOfGames = ServerConfig.GetIntFromPlayerPrefs(ads_gameOverShowAfterNumberOfGames, "ads_gameOverShowAfterNumberOfGames");
    }

    public static void Initialize()
    {
        // Loaded first because the caching below and every later show call check it.
        hasRemovedAds = CheckIfHasRemovedAds();
        ChartboostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", false);

        // Pre-caches only for networks switched on at some location, so an ad can be loaded before
        // the first show request.
        if (ads_interstitialsOn && !hasRemovedAds)
        {
            if (ads_chartboostStartMenuOn || ads_chartboostGameOverOn){
                if (!IsChartboostInterstitialReady())
                {
                    CacheChartboostInterstitial();
                }
            }

            if (ads_admobStartMenuOn || ads_admobGameOverOn)
            {
                CacheAdmobInterstitial(false);
            }
        }
    }
	
	/// <summary>
	/// Polls for the pending start-menu AdMob ad: each call checks readiness and, once the ad is
	/// loaded, shows it a single time and resets the game counter.
	/// </summary>
	public static void UpdateAdManager ()
	{
		if (!dontShowAdmobInterstitialDelayStartMenu && showAdmobInterstitialDelayed)
		{
			bool isInterstitialReady = AdMobAndroid.isInterstitalReady();

			if (isInterstitialReady)
			{
				showAdmobInterstitialDelayed = false;
				AdMobAndroid.displayInterstital();
				ResetGamesSinceLastInterstitial();
			}
		}
	}

	public static void CancelAdmobShowDelayInterstitialStartMenu ()
	{
		dontShowAdmobInterstitialDelayStartMenu = true;
	}
	
	#region banner methods
    /// <summary>
    /// A removed-ads or banners-off state tears down any existing banner before the play-count
    /// check is reached.
    /// </summary>
    public static void ShowBanner()
    {
		if (hasRemovedAds || !ads_bannersOn)
		{
			HideBanner();
			return;
		}
        if(GameData.GetNumberOfTimesPlayed() < ads_showAfterNumberOfTimesPlayed)
        {
            return;
        }

		if (hasLoadedBanner)
		{
			return;
		}
		
		// Smart banner anchored at bottom centre, using the Android ad unit ID.
		AdMobAndroid.createBanner(GetBannerID(), AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
		hasLoadedBanner = true;
    }
	
	public static void HideBanner ()
	{
		if (!hasLoadedBanner)
		{
			return;
		}
		
		AdMobAndroid.destroyBanner();
		hasLoadedBanner = false;
	}
	
	/// <summary>
	/// Destroys and recreates the banner so changed settings take effect; the new banner must still
	/// pass every check in ShowBanner.
	/// </summary>
	public static void RefreshBanner ()
	{
		HideBanner();
		ShowBanner();
	}
	#endregion

	#region interstitial methods
	/// <summary>
	/// With the threshold at 3: a play count of 2 returns false, and exactly 3 returns true for
	/// either location. Above 3, the start menu always returns true, while game over needs
	/// GetGamesSinceLastInterstitial to reach ads_gameOverShowAfterNumberOfGames, e.g. 3 counted
	/// games.
	/// </summary>
	private static bool ShouldShowInterstitialAd(string adLocationTag)
    {
        if(GameData.GetNumberOfTimesPlayed() == ads_showAfterNumberOfTimesPlayed)
        {
            return true;
        }
        if(GameData.GetNumberOfTimesPlayed() < ads_showAfterNumberOfTimesPlayed)
        {
            return false;
        }

        if (adLocationTag.ToLowerInvariant() == adTagStartMenu)
        {
            return true;
        }
		
		
		// if user played at least N games since the last interstitial was displayed, show a new interstitial
		if(GetGamesSinceLastInterstitial() < ads_gameOverShowAfterNumberOfGames ) 
		{
			return false;
		}
		return true;
    }
	
	public static void ShowInterstitialStartMenu()
	{
		if (dontShowAdmobInterstitialDelayStartMenu)
		{
			return;
		}

		ShowInterstitial(adTagStartMenu);
	}
	
	public static void ShowInterstitialGameOver()
	{
		ShowInterstitial(adTagGameOver);
	}
	
	/// <summary>
	/// The counter raised here is what ShouldShowInterstitialAd compares with
	/// ads_gameOverShowAfterNumberOfGames for game-over ads.
	/// </summary>
	public static void AppendGamesSinceLastInterstitial()
	{
		// dont count if this is the first game
		if(GameData.GetNumberOfTimesPlayed() >= ads_showAfterNumberOfTimesPlayed ) {
			GamesSinceLastInterstitial++;
		}
	}
	
	private static void ResetGamesSinceLastInterstitial()
	{
		GamesSinceLastInterstitial = 0;
	}
	
	public static int GetGamesSinceLastInterstitial()
	{
		return GamesSinceLastInterstitial;
	}
	#endregion
	
	#region remove ads forever
	/// <summary>
	/// Persists the purchase so CheckIfHasRemovedAds sees it on the next launch. It also sets the
	/// in-memory flag, so banner, show and cache calls stop at once.
	/// </summary>
	public static void RemoveAdsForever()
	{
		PlayerPrefs.SetInt(hasRemovedAdsTag, 1);
		hasRemovedAds = true;
		HideBanner();
	}
	#endregion
	#region playHaven event handling
	public static void AdsEventHandlerRegister()
	{
	}
	
	public static void AdsEventHandlerUnregister()
	{
	}
	#endregion
	#region interstitial event handling
	#endregion

	/// <summary>
	/// The tag is recorded before the early returns. Chartboost takes priority when it is on for
	/// the location; if no Chartboost ad is cached, AdMob is used instead and a new AdMob ad is
	/// requested.
	/// </summary>
	private static void ShowInterstitial(string adLocationTag)
    {		
		currentInterstitialAdTag = adLocationTag;

		if (hasRemovedAds || !ads_interstitialsOn)
		{
			return;
		}

        if(!ShouldShowInterstitialAd(adLocationTag))
        {
            return;
        }

        if ((adLocationTag == adTagStartMenu && ads_chartboostStartMenuOn) ||
            (adLocationTag == adTagGameOver && ads_chartboostGameOverOn))
        {
            if (IsChartboostInterstitialReady())
            {
                ShowChartboostInterstitial();
                // Re-caches right after showing so the next request has an ad ready.
                CacheChartboostInterstitial();
                ResetGamesSinceLastInterstitial();
            }
            else
            {
                // Only the start menu waits for a late AdMob ad; at game over, a missing ad is
                // simply skipped.
                bool showAfterCaching = ShouldShowAdmobInterstitialIfNoCacheAvailable(adLocationTag);
                ShowAdmobInterstitial(showAfterCaching);
                // cache next time for admob
                CacheAdmobInterstitial(true);
            }
        }
        else if((adLocationTag == adTagStartMenu && ads_admobStartMenuOn) ||
            (adLocationTag == adTagGameOver && ads_admobGameOverOn))
        {
            bool showAfterCaching = ShouldShowAdmobInterstitialIfNoCacheAvailable(adLocationTag);
            ShowAdmobInterstitial(showAfterCaching);
            CacheAdmobInterstitial(true);
        }
	} //private void ShowInterstitial(string adLocationTag)

    /// <summary>
    /// All three Chartboost helpers pass the game-over tag as the location, so one cached ad serves
    /// both start menu and game over.
    /// </summary>
    private static void ShowChartboostInterstitial()
    {
        ChartboostAndroid.showInterstitial(adTagGameOver);
    }

    private static void CacheChartboostInterstitial()
    {
        ChartboostAndroid.cacheInterstitial(adTagGameOver);
    }

    private static bool IsChartboostInterstitialReady()
    {
        return ChartboostAndroid.hasCachedInterstitial(adTagGameOver);
    }

	private static bool ShouldShowAdmobInterstitialIfNoCacheAvailable (string adLocationTag)
	{
		//	For now, show only for start menu
		if (adLocationTag.ToLowerInvariant() == adTagStartMenu.ToLowerInvariant())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Displays at once if an ad is loaded, resetting the game counter. Otherwise, when asked, it
	/// only sets the pending flag and leaves the showing to UpdateAdManager.
	/// </summary>
	private static void ShowAdmobInterstitial (bool showDelayedAdIfNoCacheAvailable)
	{
		if (AdMobAndroid.isInterstitalReady())
		{
            ResetGamesSinceLastInterstitial();
			AdMobAndroid.displayInterstital();
		}
		else if (showDelayedAdIfNoCacheAvailable)
		{
			showAdmobInterstitialDelayed = true;
		}
	}

	#region admob cache method
	/// <summary>
	/// Requests a fresh AdMob interstitial unless ads are removed or interstitials are switched
	/// off.
	/// </summary>
	private static void CacheAdmobInterstitial (bool usingDelay)
	{
		if (hasRemovedAds || !ads_interstitialsOn)
		{
			return;
		}

		AdMobAndroid.requestInterstital(GetInterstitialID());
	}
	#endregion

	#region ad network ad unit id getters
	/// <summary>
	/// Both getters return the Android unit IDs.
	/// </summary>
	private static string GetInterstitialID ()
	{
		return adMobInterstitialID_Android;
	}
	
	private static string GetBannerID ()
	{
		return adMobBannerID_Android;
	}
    #endregion
    #region has removed ads
    private static bool CheckIfHasRemovedAds()
    {
        // A missing key reads as 0, so a fresh install shows ads.
        int hasRemovedAds = PlayerPrefs.GetInt(hasRemovedAdsTag, 0);
        if (hasRemovedAds == 1)
        {
            return true;
        }
        return false;
    }
    #endregion
}
