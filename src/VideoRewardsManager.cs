using UnityEngine;

using System; //Action
using UnityEngine.Advertisements; //Show Result

/// <summary>
/// Singleton that chooses between Unity Ads and AdColony for rewarded videos and spaces offers by
/// counts of attempts kept in storage. The counters and flags are static, so they survive the
/// instance being recreated.
/// </summary>
public class VideoRewardsManager : MonoBehaviour {

	private const bool debugEnabled 				= false;	//overrides all debug settings for VideoRewards
	private const bool debugInitialize 				= true;
	private const bool debugRefresh 				= true;
	private const bool debugAttempts				= true;
	private const bool debugProbability 			= true;
	private const bool debugShowing			 		= true;
	private const bool debugCaching 				= true;
	private const bool debugPlayerPrefs 			= true;

	private const string unityAds_GameID 			= "YOUR_UNITY_ADS_GAME_ID";
	private const string unityAds_ZoneID 			= "rewardedVideoZone";

	private const string adColony_AppVersion		= "1.0";
	private const string adColony_AppID 			= "YOUR_ADCOLONY_APP_ID";
	private const string adColony_ZoneID			= "YOUR_ADCOLONY_ZONE_ID";

	/// <summary>
	/// These strings are the storage keys for the counters. Renaming one starts its counter from
	/// zero again.
	/// </summary>
	private const string videoOfferAttemptsTotalTag	= "VRAs";	//used to store how many attempte to ooffer a video have been made total  - shortened for size
	private const string videoOfferAttemptsSinceLastOfferTag = "VSAs";	//used to store how many attempte to ooffer a video have been made since last successful offer  - shortened for size

	private static bool usingRandomShowInterval;			//used to determine if trying random or fixed interval
	private static int showInterval;						//the number of showing attempts required before we actually show an offer  - randomized if between the min and max VideoRewardsGamesBetweenShow range

	private static bool adColonyInitialized 				= false; //has ad-colony been initialized
	private static bool unityAdsInitialized 				= false; //has unity ads been initialized
	private static bool intervalSettingsInitialized			= false; //have the parameters for interval of showing been initialized
	private static bool persistentValuesInitialized 		= false; //have the persistent values for tracking showing intervals been initialized

	private static Persistent.Int videoOfferAttemptsTotal; 				//total # of times an attempt to dispay a video-offer has bvecome
	private static Persistent.Int videoOfferAttemptsSinceLastOffer; 	//havbe now many try to view a video-ofer been made since the last time an Ad WAS shown - reset to 0 when we show a successful offer


	//Singleton
	private static VideoRewardsManager instance;								//asingleton
	private static bool adColony_RewardVideoIsCached 		= false;			//is the ad-colony Reward video ready to be played?

	/// <summary>
	/// Callback delegate for delivering rewards when video is watched
	/// </summary>
		public delegate void RewardCallback();
		/// <summary>
		/// Set by ShowVideoForReward before a video is shown and called only when a video is fully
		/// watched.
		/// </summary>
		private static RewardCallback rewardCallbackFunction;

		
	/////////////////////////////////////////////////////////////////////////////
	///// Varaiables controlled by the server - setting defauls here and wil be update after connecting to server - or may not have connected to server yet
	/////////////////////////////////////////////////////////////////////////////
	
	private static bool videoRewards_on	 					= true;		//turn on/off video rewards - when ON a player will have a chance to watch a video in the beginning of the game instead of watching the beginning tutorial
	/// <summary>
	/// The switches below hold defaults until RefreshServerParameters overwrites them from stored
	/// server values.
	/// </summary>
	private static bool videoRewards_unityAdsPrioritized 	= true;		//set to true if we want to show unity-ads first and use ad-colony as backup if they failk, set to false if we wnt to show ad-colony first - best to have these squenced different for a higher show chance
	private static bool videoRewards_unityAdsOn 			= true;		//set to true if we want to use unity ads as a ad-provider for video rewards
	private static bool videoRewards_adColonyOn				= true;		//set to true if we want to use ad colony as a ad-provider for video rewards

	//intervals of showing video offers
	private static int videoRewards_gamesBeforeFirstShow 	= 2;		//how many dieths are requited before the first video is shown
	/// <summary>
	/// CheckIfShouldOfferVideo treats min and max as bounds on attempts since the last offer. Equal
	/// values give a fixed interval; different values make the interval random.
	/// </summary>
	private static int videoRewards_minGamesBetweenShow 	= 2;		//how many dieths are required between senquential video offers - we will get random number between min and max every time
	private static int videoRewards_maxGamesBetweenShow 	= 2;		//how many dieths are required between senquential video offers - we will get random number between min and max every time

	////////////////////////////////////////////////////////////////////////////////

	private static bool videoRewards_off 	{ get { return !videoRewards_on; }}

		/// <summary>
		/// If have gotten a notification from the server this game should look different - call this to update the settings
		/// </summary>
		public static void RefreshServerParameters(){
			videoRewards_on						= ServerConfig.GetBoolFromPlayerPrefs	(videoRewards_on, 					"videoRewards_on");
			videoRewards_unityAdsOn 			= ServerConfig.GetBoolFromPlayerPrefs	(videoRewards_unityAdsOn,			"videoRewards_unityAdsOn");
			videoRewards_adColonyOn				= ServerConfig.GetBoolFromPlayerPrefs	(videoRewards_adColonyOn,			"videoRewards_aDColonyOn");
			videoRewards_unityAdsPrioritized	= ServerConfig.GetBoolFromPlayerPrefs	(videoRewards_unityAdsPrioritized, 	"videoRewards_unityAdsPrioritized");
			
			videoRewards_gamesBeforeFirstShow	= ServerConfig.GetIntFromPlayerPrefs	(videoRewards_gamesBeforeFirstShow, "videoRewards_gamesBeforeFirstShow");
			videoRewards_minGamesBetweenShow	= ServerConfig.GetIntFromPlayerPrefs	(videoRewards_minGamesBetweenShow, 	"videoRewards_minGamesBetweenShow");
			videoRewards_maxGamesBetweenShow	= ServerConfig.GetIntFromPlayerPrefs	(videoRewards_maxGamesBetweenShow, 	"videoRewards_maxGamesBetweenShow");

			// Re-running setup lets a server change take effect. A network already set up is
			// skipped, but the interval settings are re-read every time.
			Instance.InitializeAds();
		}


	//////////////////////////////////////////////
	//				Singleton
	//////////////////////////////////////////////

	public static VideoRewardsManager Instance {
		get {
			if (instance == null) {
				// Created on first access, so any static entry point that reaches Instance makes a
				// GameObject.
				instance = new GameObject("Video Rewards Manager").AddComponent<VideoRewardsManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Clears the static reference so a later access after quitting does not return a destroyed
	/// object.
	/// </summary>
	public void OnApplicationQuit()			{ instance = null; }
	
	public static void Initialize() {
		Instance.InitializeAds();
	}

	private void InitializeAds() {
			
		string debugMessage = string.Empty;

		// While rewards are off, nothing is set up, including the counters. CheckIfVideoReady
		// needs this to have run once with rewards on, or it meets unset counters.
		if (videoRewards_off){ 
			return; 
		} 
			
		////initialize settings for offering intervals
		////these can change during a play session so we want to set pu every time

		if (videoRewards_unityAdsOn || videoRewards_adColonyOn) {
			debugMessage += InitializeUnityAds();
			debugMessage += InitializeAdColony();
			debugMessage += InitializeIntervalSettings();
			debugMessage += InitializePersistentValues();
		}
	}

	private string InitializeUnityAds(){

		if (unityAdsInitialized) {
			return "\n- ALREADY Initialized UnityAds Reward Videos";
		}

		if (Advertisement.isSupported) {
			// Initialize the Ads service:
			Advertisement.allowPrecache = true;
			// The second argument is test mode, passed as false.
			Advertisement.Initialize(unityAds_GameID, false);
		}
			
		// Set even when Unity Ads is unsupported, so the support check is not repeated.
		unityAdsInitialized = true;

		return null;
	}

	private string InitializeAdColony(){

		if (adColonyInitialized) {
			return "\n- ALREADY Initialized UnityAds Reward Videos";
		}

		AdColony.Configure(	adColony_AppVersion, 	// App Version
									adColony_AppID, 		// AdColony Application ID
									adColony_ZoneID); 	// Your Rewarded Video Zone ID
			
		// Availability arrives through this callback, so adColony_RewardVideoIsCached stays false
		// until AdColony reports the zone ready.
		AdColony.OnAdAvailabilityChange 	= AdColonyOnAdAvailabilityChange;				//give delegate access to function to inform us whether reward videos are ready tobe playedd - we will cache this
		AdColony.OnV4VCResult 				= AdColonyOnV4VCResult;							//delegate that is notifisied when the adcolony video is done viewing
		adColonyInitialized 				= true;											//prevent us from trying to innitialize again

		return null;
	}

	private string InitializeIntervalSettings(){
		string debugMessage = null;


		// A fixed interval is re-applied on every call. A random one is drawn only the first time
		// and is then redrawn after each offer.
		if (videoRewards_minGamesBetweenShow == videoRewards_maxGamesBetweenShow) {
			showInterval = videoRewards_minGamesBetweenShow;
			usingRandomShowInterval = false;
		} else {
			if (!intervalSettingsInitialized) {				//don't want to initialize this everytime
				// With integers, Unity's Random.Range excludes the max, so max + 1 lets it be drawn.
				// For min 2 and max 4 it gives 2, 3 or 4.
				showInterval = UnityEngine.Random.Range(videoRewards_minGamesBetweenShow, videoRewards_maxGamesBetweenShow + 1);
			}

			usingRandomShowInterval = true;
		}

		intervalSettingsInitialized = true;

		return "\n- Initialized Interval settings - video rewards offer interval set to a "+debugMessage;
	}

	private string InitializePersistentValues(){
		if (persistentValuesInitialized) {
			return "\n- ALREADY Initialized persistent values for tracking showing intervals";
		}

		// The third argument is true, so the counters are meant to outlast a reinstall of the app.
		videoOfferAttemptsTotal 			= new Persistent.Int(videoOfferAttemptsTotalTag, 			0,	true);		//true =  store information thru installs, avoids a user deleteing local storage and getting more video offers than we'd like
		videoOfferAttemptsSinceLastOffer 	= new Persistent.Int(videoOfferAttemptsSinceLastOfferTag, 	0, 	true);		//true =  store information thru installs, avoids a user deleteing local storage and getting more video offers than we'd like

		persistentValuesInitialized 		= true;

		return string.Format("\n- Initialized persistent values for tracking showing intervals - read from PlayerPrefs that have shown {0} reward video offers and have not shown a reward video offer in {1} games", videoOfferAttemptsTotal.GetValue(), videoOfferAttemptsSinceLastOffer.GetValue());
	}


	/// <summary>
	/// Precondition: CheckIfVideoReady returned true. The callback is stored first because the
	/// network result arrives later, asynchronously.
	/// </summary>
	public static void ShowVideoForReward(RewardCallback rewardCallback) {

		if (videoRewards_off) {
			return; 
		}

		//save a reference to the function we should call when the player watches the reward video
		rewardCallbackFunction = rewardCallback;
									
		//ATTEMPT 1 - open up which ever network we're better a API for first
		if (videoRewards_unityAdsPrioritized && videoRewards_unityAdsOn && Advertisement.isReady()) {
			ShowUnityAdsVideoForReward();	
		} else if (!videoRewards_unityAdsPrioritized && videoRewards_adColonyOn && adColony_RewardVideoIsCached) {					
			ShowAdColonyVideoForReward();
			

		//ATTEMPT 2 - open up whichever archnetwork was not attempted as the 1st attempt as long as either is not showing something
		} else if (videoRewards_unityAdsOn && Advertisement.isReady()) {	
			ShowUnityAdsVideoForReward();	
		} else if (videoRewards_adColonyOn && adColony_RewardVideoIsCached) {		
			ShowAdColonyVideoForReward();
			

		//NO network is ready to show a reward Video - this shouldn't happen as we shouldn't be calling this function if we couldn't get a notification
		} else {
			Debug.LogError("VIDEO REWARDS: failed to show any reward-video ad as none were ready - this should have been checked before attempting to show using the function VideoRewardsManager.CheckIfVideoReady()");
		}

		// The count since the last offer returns to zero after every call that passes the on/off
		// check.
		videoOfferAttemptsSinceLastOffer.SetValue(0);		//reset show count
	}



	/// <summary>
	/// Returns true/ false for wheter're turned off  -this is similar to VideoRewards_off but VideoRewards_off is only accessibble from within this class - people should be able to check if the system is running or not
	/// </summary>
	/// <value>Use to to find out if VideoRewards is enabled on the server ie the server allows video rewards</value>
	public static bool VideoRewardsEnabled 	{ 	
		get {    	
        	return videoRewards_on;
        }
	}

	/// <summary>
	/// Returns whether video rewards are turned off
	/// </summary>
	/// <value>Use to to find out if VideoRewards is disabled on the server ie the server does not allow video rewards</value>
	public static bool VideoRewardsDisabled 	{ 	
		get {    	
        	return videoRewards_off;		
        }
	}

	/// <summary>
	/// Returns if it is possbible to choose to offer the user video - false indicating that none of the Ad SDKs are ready to sho an Ad
	/// </summary>
	/// <value><c>true</c> if this instance is video ready; otherwise, <c>false</c>.</value>
	public static bool CheckIfVideoReady() {
		if (videoRewards_off){ return false; }
		
		//note that we've att3empted to offer a video to the user
		videoOfferAttemptsTotal.AppendValue();
		videoOfferAttemptsSinceLastOffer.AppendValue();
		
		//is the unity-video ready to be viewed
		if (videoRewards_unityAdsOn && Advertisement.isReady()) { return true; }														

		//is the ad-colony video ready to be viewed
		if (videoRewards_adColonyOn && adColony_RewardVideoIsCached) { return true; }													
		
		return false;
	}
		
		/// <summary>
		///  Takes into consideration if we should be offering the user to play a video before the Tutorial
		/// 
		/// IMPORTANT - when an offer is due this resets the count of attempts since the last offer
		/// </summary>
		/// <value>Use to to find out if VideoRewards is enabled on the server ie the server allows video rewards</value>
		public static bool CheckIfShouldOfferVideo() {
			bool shouldOffer;

			if (videoRewards_off){ shouldOffer = false; }						//VideoRewards are globally off by the Server or LocalSettingss
			
			else if (videoOfferAttemptsTotal.GetValue() <= videoRewards_gamesBeforeFirstShow) 			shouldOffer = false;												//not enough games attempted for the feature to show at all
			else if (videoOfferAttemptsSinceLastOffer.GetValue() < videoRewards_minGamesBetweenShow) 	shouldOffer = false;												//not enough times since last video offered to user
			else if (videoOfferAttemptsSinceLastOffer.GetValue() > videoRewards_maxGamesBetweenShow) 	shouldOffer = true;													//been too long since we showed a video offer
			else 																						shouldOffer = (videoOfferAttemptsSinceLastOffer.GetValue() == showInterval);		//is the number of rounds played since last showing a video equal to the interval set to show nex offer
			
			// An offer resets the count since the last offer and draws a new random interval.
			// Calling this again without playing a game gives false.
			if(shouldOffer){
				videoOfferAttemptsSinceLastOffer.SetValue(0);
				
				//refresh show interval to avoid being to predictable in the way we choose
				if (usingRandomShowInterval) {showInterval = UnityEngine.Random.Range(videoRewards_minGamesBetweenShow, videoRewards_maxGamesBetweenShow + 1);}
				
				return true;
			}
			return false;
		}
			
		//////////////////////////////////////////////
		//				Video Watched
		//////////////////////////////////////////////
		private static void RewardForWatchingVideo(){
			rewardCallbackFunction();		//Rewarding developer-defined action (currently coded into rewarded video load in game scenes)
		}
		
		//////////////////////////////////////////////
		//					Show Videos
		//////////////////////////////////////////////

		private static void ShowUnityAdsVideoForReward() {			//result callback can take enums you can use for handling what to do when the ad is done - Finished/Skipped/Error
			// pause = true asks Unity Ads to pause the game while the ad plays.
			Advertisement.Show(unityAds_ZoneID, new ShowOptions { pause = true, resultCallback = result => {UnityAdsHandleShowResult(result);} });
		}

		private static void ShowAdColonyVideoForReward() {
			AdColony.ShowV4VC(false, adColony_ZoneID);									// The second parameter maps to the Zone ID of your V4VC Zone.
		}
		
		/// <summary>
		/// Called when the player watches a UnityAds reward Viceo-Advertisement
		/// </summary>
		private static void UnityAdsHandleShowResult (ShowResult result) {
			switch (result) {
			case ShowResult.Finished:
				// Only Finished grants the reward. Skipped and Failed give nothing.
				RewardForWatchingVideo();
				break;
			case ShowResult.Skipped:
				break;
			case ShowResult.Failed:
				break;
			}
		}

		/// <summary>
		/// Called when the ad colony video-reward is closed.
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="currencyName">Currency name.</param>
		/// <param name="currencyAwarded">Currency awarded.</param>
			private static void AdColonyOnV4VCResult (bool success, string currencyName, int currencyAwarded) {
				// A reward is granted only when AdColony reports success. The currency values are
				// not used.
				if (success) {
					RewardForWatchingVideo();
				}
		}

		/// <summary>
		/// determine when a AdColony Reward Video has been cached
		/// </summary>
		/// <param name="available">If set to <c>true</c> available.</param>
		/// <param name="zoneIdChanged">Zone identifier changed.</param>
		private void AdColonyOnAdAvailabilityChange (bool available, string zoneIdChanged) {
			// Readiness is tracked only for the configured zone. Reports for other zones are
			// ignored.
			if (adColony_ZoneID == zoneIdChanged) {
				adColony_RewardVideoIsCached = available;
			}
		}
}
