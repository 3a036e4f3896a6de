using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>One test for each job of the game, played through the host.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Unity reports the z Euler angle in 0 to 360, so callers add 360 and take the difference
	/// modulo 360 to measure how far the hook turned across the wrap.
	/// </summary>
	static float Angle(Transform item) { return item.eulerAngles.z; }

	[Fact]
	public void BootGrowsTheDotsStartsTheServicesAndGivesTheStartingBerriesOnce()
	{
		Runner.Boot();
		// Runner.Boot alone stops on the splash scene, and 1.2 seconds in, its loading label is
		// still printed.
		string splash = Play("wait 1.2");
		Assert.Contains("Loading (320,343) \"..\"", splash);
		// Another 1.3 seconds, 2.5 in all as in GameTest.Boot, reaches the menu; the combined log
		// must show every service starting.
		string menu = splash + Play("wait 1.3");
		foreach (string service in new[] { "authenticate, signed in", "UnityAds: Initialize", "AdColony: Configure", "ScreenRecorder: initialised", "AdMob: requestInterstital", "Flurry: onStartSession", "UnityAnalytics: StartSDK" })
		{
			Assert.Contains(service, menu);
		}
		Assert.Contains("Play (320,754) \"PLAY\"", menu);
		// A fresh install is given 50 berries at boot.
		Assert.Equal(50, StrawberryCountDataStore.GetStrawberryCount());

		StrawberryCountDataStore.SubtractStrawberries(20);
		// Reloading scene 0 boots again, yet the count stays at 50 − 20 = 30, so the starting
		// berries are not granted a second time.
		Engine.LoadScene(0);
		Play("wait 2.5");
		Assert.Equal(30, StrawberryCountDataStore.GetStrawberryCount());
	}

	[Fact]
	public void FetchedSettingsChangePricesPacksRewardsAdsAndSpeeds()
	{
		string settings = Path.Combine(Path.GetTempPath(), "game-settings-test.txt");
		File.WriteAllLines(settings, new[] { "character_pricesInAscOrder=0,10,20,30,40,50,60,70,80,90,100,110",
			"product_idAndUnits=PackA=7|PackB=70", "score_videoRewardAmmount=9", "videoRewards_on=false",
			"ads_showAfterNumberOfTimesPlayed=1", "game_hookSpinVelocityStartingEasy=120", "game_waterSpeedStartingEasy=8" });
		// The GameTest constructor clears this variable, so only this test fetches settings.
		Environment.SetEnvironmentVariable("GAME_SETTINGS_URL", settings);
		// With ads_showAfterNumberOfTimesPlayed at 1, NTP 1 is enough for the banner; RuleTests
		// shows the default gives none at NTP 2.
		PlayerPrefs.SetInt("NTP", 1);
		Assert.Contains("AdMob: createBanner", Boot());

		Assert.Equal(10, CharacterManager.GetPriceByCharacterID(1));
		// Product IDs come back lower-cased.
		Assert.Equal(new[] { "packa", "packb" }, ProductDataStore.GetStrawberryPackProductIDs());
		Assert.Equal(9, StrawberryCountDataStore.GetVideoRewardStrawberryCount());
		Assert.False(VideoRewardsManager.VideoRewardsEnabled);

		float angle = Angle(Game.grappleHook);
		Play("wait 0.5");
		// A spin speed of 120 turns the hook 120 × 0.5 = 60 degrees in half a second, hence 59 to
		// 61.
		Assert.InRange((Angle(Game.grappleHook) - angle + 360f) % 360f, 59f, 61f);

		Play("tap Play", "wait 0.5");
		float water = Game.theWater.transform.position.y;
		Play("wait 0.5");
		// A water speed of 8 raises the water 8 × 0.5 = 4 units in half a second; the earlier wait
		// lets the round start before measuring.
		Assert.InRange(Game.theWater.transform.position.y - water, 3.9f, 4.1f);
	}

	[Fact]
	public void MenuWearsTheCharacterShowsAdsByPlayCountKeepsSoundOffAndBackQuits()
	{
		// Character 3 is unlocked and selected before boot so the menu hero wears it.
		CharacterManager.UnlockCharacterWithID(3);
		CharacterManager.ChangeSelectedCharacter(3);
		// NTP 3 reaches the banner and interstitial with the default settings.
		PlayerPrefs.SetInt("NTP", 3);
		string menu = Boot();
		Assert.Contains("Hero (320,343) [PLAYER_3]", menu);
		Assert.Equal(CharacterManager.GetSelectedCharacterRopeEndColor(), Game.heroRopeLineRenderer.material.GetColor("_ColorAlt"));
		Assert.Equal(BackgroundColorManager.GetBackgroundColor(BackgroundColorManager.LastChoice).SecondColor,
			Game.backgroundTexture.GetComponent<Renderer>().material.GetColor("_ColorAlt"));
		Assert.Contains("AdMob: createBanner", menu);
		Assert.Contains("AdMob: displayInterstital, shown", menu);

		// Tapping SoundOn swaps to the SoundOff button.
		Assert.Contains("SoundOff (471,549) \"SOUND OFF\"", Play("tap SoundOn"));
		Assert.Contains("Application.Quit", Play("back"));

		// Restart rereads the sound setting from PlayerPrefs, so sound staying off and no SOUND ON
		// label show the choice was stored.
		Restart();
		Assert.False(GameData.soundEnabled);
		Assert.DoesNotContain("SOUND ON", Boot());
	}

	[Fact]
	public void FirstRoundPausesAtTheTutorialThenTheThrowClimbsThePlatform()
	{
		Boot();
		// A fresh install paints background pair 0.
		Assert.Equal(BackgroundColorManager.GetBackgroundColor(0).FirstColor, Game.backgroundTexture.GetComponent<Renderer>().material.GetColor("_Color"));
		// With no NTP stored, the first round stops at the tutorial prompt.
		Assert.Contains("\"TAP TO THROW\"", Play("tap Play", "wait 1.5"));
		float water = Game.theWater.transform.position.y;
		Play("wait 1");
		// While the tutorial waits, the water does not rise.
		Assert.Equal(water, Game.theWater.transform.position.y);

		Platform first = Game.nextPlatform;
		string climbed = Play("tap", "wait 1");
		Assert.Contains("Score (592,919) \"1\"", climbed);
		// The throw made at the tutorial climbs the first platform: the score becomes 1 and the
		// next platform sits more than 49 units higher.
		Assert.True(Game.nextPlatform.transform.position.y > first.transform.position.y + 49f);
		// After the climb, the water sits 85 to 90 units below the platform just climbed.
		Assert.InRange(Game.theWater.transform.position.y, first.transform.position.y - 90f, first.transform.position.y - 85f);

		float angle = Angle(Game.grappleHook);
		Play("wait 0.25");
		// The spin is now 67 to 68 degrees in 0.25 s, about 270 degrees per second.
		Assert.InRange((Angle(Game.grappleHook) - angle + 360f) % 360f, 67f, 68f);
	}

	[Fact]
	public void HookedCentreGivesABerryAndABestScoreMarkerShows()
	{
		PlayerPrefs.SetInt("NTP", 1);
		// A stored best of 2 lies ahead of the current score, so the BEST marker shows while
		// climbing.
		PlayerPrefs.SetInt("BS", 2);
		Boot();
		Play("tap Play", "wait 0.5");
		string climbed = ThrowAtPlatform(true);
		// A centre hit adds one berry to the starting 50.
		Assert.Contains("BerryCount (34,933) \"51\"", climbed);
		Assert.Contains("HIT CENTER HERE", climbed);
		Assert.Contains("\"BEST\"", climbed);
	}

	[Fact]
	public void MissedThrowRetractsAndBackLeavesTheRound()
	{
		PlayerPrefs.SetInt("NTP", 1);
		Boot();
		Play("tap Play", "wait 0.5");
		while (Angle(Game.grappleHook) < 200f || Angle(Game.grappleHook) > 260f) Play("wait 0.02");
		Play("tap");
		Assert.Equal(GameControl.GameMode.THROWING, Game.currentGameMode);
		// A missed throw flies for about 0.65 s before retracting.
		Play("wait 0.65");
		Assert.Equal(GameControl.GameMode.RETRACTING, Game.currentGameMode);
		while (Game.currentGameMode == GameControl.GameMode.RETRACTING) Play("wait 0.02");
		Assert.Equal(GameControl.GameMode.SPINNING, Game.currentGameMode);
		// Retraction ends in spinning, with the hook exactly back at its throw start position.
		Assert.Equal(Game.hookStartThrowPos, Game.grappleHook.position);

		Assert.Contains("\"PLAY\"", Play("back"));
		Assert.Equal(GameControl.GameMode.MENU, Game.currentGameMode);
	}

	[Fact]
	public void GameOverKeepsAndShowsScoresSubmitsLogsShowsAdAndReplays()
	{
		PlayerPrefs.SetInt("NTP", 2);
		Boot();
		Play("tap Play", "wait 0.5");
		// A throw beside the centre still climbs, so the round ends with a score of 1.
		ThrowAtPlatform(false);
		bool splashed = false;
		string over = "";
		while (Game.currentGameMode != GameControl.GameMode.GAME_OVER_MENU)
		{
			over += Play("wait 0.1");
			// The splash emitter may be on only briefly, so it is sampled after every 0.1 s step.
			splashed |= Game.grappleHook.GetComponent<Hook>().emitter.emit;
		}
		// One more step lets the game-over screen print its labels.
		over += Play("wait 0.1");
		Assert.True(splashed);
		Assert.Equal(1, PlayerPrefs.GetInt("BS"));
		Assert.Equal(1, PlayerPrefs.GetInt("LS"));
		Assert.Contains("LastScore (217,720) \"1\"", over);
		Assert.Contains("BestScore (423,720) \"1\"", over);
		Assert.Contains("submitScore 1", over);
		Assert.Contains("logEvent GAME_OVER SCORE=1-4", over);
		Assert.Contains("AdMob: displayInterstital, shown", over);

		// Replay starts a new round without passing through the menu.
		Assert.DoesNotContain("\"PLAY\"", Play("tap Replay", "wait 0.5"));
		Assert.Equal(GameControl.GameMode.SPINNING, Game.currentGameMode);
		Drown();
		Assert.Contains("\"PLAY\"", Play("tap Menu", "wait 0.5"));
		Play("tap Play", "wait 0.5");
		Drown();
		// Share on the game-over menu opens the character shop.
		Assert.Contains("\"CLOSE\"", Play("tap Share", "wait 0.5"));
		Assert.Equal(GameControl.GameMode.SHOP_CHARACTER, Game.currentGameMode);
	}

	[Fact]
	public void RateOfferAfterANewBestOpensTheStoreAndPaysTheReward()
	{
		// The offer is enabled and allowed after one game; the round throws once first so its
		// drown ends with a new best.
		PlayerPrefs.SetString("rate_incentivizedRateEnabled", "true");
		PlayerPrefs.SetString("rate_minGamesBeforePopup", "1");
		PlayerPrefs.SetInt("NTP", 1);
		Boot();
		Play("tap Play", "wait 0.5");
		ThrowAtPlatform(false);
		Assert.Contains("Alert: RATE APP", Drown());
		Assert.Contains("Application.OpenURL", Play("alert Rate it now"));
		// The 50 starting berries plus the reward give 150.
		Assert.Equal(150, StrawberryCountDataStore.GetStrawberryCount());
		Assert.True(GameData.GetHasRatedGame());
	}

	[Fact]
	public void WatchedVideoAddsTheReward()
	{
		// No games before the first offer and an interval of exactly one make the offer appear at
		// the first game over.
		PlayerPrefs.SetString("videoRewards_gamesBeforeFirstShow", "0");
		PlayerPrefs.SetString("videoRewards_minGamesBetweenShow", "1");
		PlayerPrefs.SetString("videoRewards_maxGamesBetweenShow", "1");
		PlayerPrefs.SetInt("NTP", 1);
		Boot();
		Play("tap Play", "wait 0.5");
		// The extra wait lets the offer print after the game-over menu appears.
		Assert.Contains("WATCH A VIDEO FOR BERRIES", Drown() + Play("wait 0.1"));
		string rewarded = Play("tap EarnBerries", "wait 0.5");
		Assert.Contains("EarnedText (320,449) \"EARNT 50 BERRIES\"", rewarded);
		// The default reward of 50 gives 50 + 50 = 100.
		Assert.Equal(100, StrawberryCountDataStore.GetStrawberryCount());
	}

	[Fact]
	public void CharacterShopSelectsBuysOrSendsToThePackShop()
	{
		Boot();
		// With 50 berries, tapping character 1 at 320,720 sends the player to the pack shop
		// instead of buying.
		Play("tap Characters", "wait 0.5", "tap 320 720", "wait 0.5");
		Assert.Equal(GameControl.GameMode.SHOP_PACK, Game.currentGameMode);
		Play("tap ClosePacks");

		StrawberryCountDataStore.AddStrawberries(100);
		Play("tap Characters", "wait 0.5", "tap 320 720", "wait 0.5");
		// With 150 berries the same tap buys character 1 for 75, leaving 75, and selects it.
		Assert.Equal(75, StrawberryCountDataStore.GetStrawberryCount());
		Assert.True(CharacterManager.IsCharacterWithIDUnlocked(1));
		Assert.Equal(1, CharacterManager.SelectedCharacterID);
		Assert.Equal(GameControl.GameMode.SHOP_CHARACTER, Game.currentGameMode);

		// Tapping the owned character 0 at 190,720 selects it and returns to the menu wearing it.
		Assert.Contains("Hero (320,343) [PLAYER_0]", Play("tap 190 720", "wait 0.5"));
		Assert.Equal(GameControl.GameMode.MENU, Game.currentGameMode);
		Play("tap Characters", "wait 0.5");
		Assert.Contains("\"PLAY\"", Play("tap CloseShop"));
	}

	[Fact]
	public void PackShopShowsStorePricesFailsUnpaidAndAddsAPaidPack()
	{
		GoogleIAB.SetSkuDetailsForTest(new GoogleSkuInfo { productId = "HHIAPPACK1", price = "$0.99", priceAmountMicros = 990000, priceCurrencyCode = "USD" },
			new GoogleSkuInfo { productId = "HHIAPPACK3", price = "$2.99", priceAmountMicros = 2990000, priceCurrencyCode = "USD" });
		Boot();
		string shop = Play("tap Berries", "wait 0.5");
		Assert.Contains("PackUnits (279,720) \"+1000\"", shop);
		Assert.Contains("PackPrice (402,634) \"$2.99\"", shop);
		Assert.Contains("\"-24%\"", shop);

		// No purchase result is set yet, so buying fails and the count stays at 50.
		Assert.Contains("Alert: Purchase Failed", Play("tap 320 720", "wait 0.1"));
		Assert.Equal(50, StrawberryCountDataStore.GetStrawberryCount());

		GoogleIAB.SetPurchaseSucceedsForTest(new GooglePurchase { productId = "hhiappack3", signature = Convert.ToBase64String(Encoding.UTF8.GetBytes("receipt")) });
		string bought = Play("alert Done", "tap 320 634", "wait 0.1");
		Assert.Contains("Alert: SUCCESS!", bought);
		Assert.Contains("UnityAnalytics: Transaction hhiappack3 2.99 USD", bought);
		// The bought pack adds 4000 to the 50, and the transaction is logged with the store price
		// and currency.
		Assert.Equal(4050, StrawberryCountDataStore.GetStrawberryCount());
		Assert.Equal(1, PlayerPrefs.GetInt("RAD"));
		Assert.Contains("\"PLAY\"", Play("alert Done", "tap ClosePacks"));
	}

	[Fact]
	public void LeaderboardSignsInThenShowsAndNeedsTheInternet()
	{
		Play("net off");
		Runner.Boot();
		// Boot while offline makes sign-in fail.
		Assert.Contains("failed, offline", Play("wait 2.5"));
		// Back online, the first leaderboard tap only retries sign-in; the second shows the board,
		// and going offline gives the no-internet alert.
		Assert.Contains("authenticate, signed in", Play("net on", "tap Leaderboard", "wait 0.5"));
		Assert.Contains("showLeaderboard", Play("tap Leaderboard", "wait 0.5"));
		Assert.Contains("Alert: No Internet", Play("net off", "tap Leaderboard", "wait 0.5"));
	}

	[Fact]
	public void RecordingStartsCountsGamesAndSharesAfterAsking()
	{
		PlayerPrefs.SetInt("NTP", 1);
		Boot();
		Play("tap Play", "wait 0.5");
		Drown();
		// Recording needs the internet, so offline it only alerts.
		Assert.Contains("Alert: INTERNET REQUIRED", Play("net off", "tap Record", "wait 0.5"));
		Assert.Contains("ScreenRecorder: start", Play("alert OK", "net on", "tap Record", "wait 0.5"));
		// Tapping Record while recording pauses and asks; choosing Return resumes.
		string asked = Play("tap Record", "wait 0.5");
		Assert.Contains("ScreenRecorder: pause", asked);
		Assert.Contains("[Share Recording] [Return]", asked);
		Assert.Contains("ScreenRecorder: resume", Play("alert Return"));

		Play("tap Replay", "wait 0.5");
		Drown();
		// One recorded game drowned with no throw shares a score of 0 and no berries.
		Assert.Contains("share sheet score=0 currencyEarnt=0", Play("tap Record", "wait 0.5"));

		// the best score and the berries of all the recorded games are shared, though each replay reloads the scene
		Play("tap Record", "wait 0.5", "tap Replay", "wait 0.5");
		// Only this centre hit scores in the recorded games, giving a best of 1 and one berry.
		ThrowAtPlatform(true);
		Drown();
		Play("tap Replay", "wait 0.5");
		Drown();
		Assert.Contains("share sheet score=1 currencyEarnt=1", Play("tap Record", "wait 0.5"));
		// Sharing ends the recording.
		Assert.False(VideoSharingManager.IsRecordingNow);
	}
}
