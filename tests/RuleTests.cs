/*
 * Checks the rules behind the jobs by calling the game's stores and managers directly, with no
 * scene loaded. Most tests first write PlayerPrefs keys and then read them back through the game's
 * parsers. Because no boot runs, the berry count starts at 0 here, not 50. Related cases share a
 * test, so a single failing assertion can hide the rest of that test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, related cases together.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void CharacterPricesComeFromTheSettingAndAnyUnlockKeyOpensACharacter()
	{
		// With no setting stored, character 11 costs 7000.
		Assert.Equal(7000, CharacterManager.GetPriceByCharacterID(11));
		PlayerPrefs.SetString("character_pricesInAscOrder", "0,5");
		Assert.Equal(5, CharacterManager.GetCharacters()[1].CostInUnits);
		PlayerPrefs.SetString("character_pricesInAscOrder", "0,,5");
		// An empty entry fails int parsing, and the FormatException reaches the caller.
		Assert.Throws<FormatException>(() => CharacterManager.GetPriceByCharacterID(1));

		Assert.False(CharacterManager.IsCharacterWithIDLocked(0));
		Assert.True(CharacterManager.IsCharacterWithIDLocked(3));
		// Any stored CHML3 value unlocks character 3, even 0.
		PlayerPrefs.SetInt("CHML3", 0);
		Assert.True(CharacterManager.IsCharacterWithIDUnlocked(3));
	}

	[Fact]
	public void PacksParseIgnoringCaseAndAMalformedEntryThrows()
	{
		PlayerPrefs.SetString("product_idAndUnits", "PackA=10|packB=20");
		Assert.Equal(new[] { "packa", "packb" }, ProductDataStore.GetStrawberryPackProductIDs());
		// Lookup ignores case, and an unknown ID gives null.
		Assert.Equal(20, ProductDataStore.GetStrawberryPackProductByProductID("PACKB").NumberOfUnits);
		Assert.Null(ProductDataStore.GetStrawberryPackProductByProductID("packc"));

		PlayerPrefs.SetString("product_idAndUnits", "PackA");
		// An entry without "=" throws IndexOutOfRangeException and a non-number throws
		// FormatException; neither is caught.
		Assert.Throws<IndexOutOfRangeException>(() => ProductDataStore.GetStrawberryPackProducts());
		PlayerPrefs.SetString("product_idAndUnits", "PackA=ten");
		Assert.Throws<FormatException>(() => ProductDataStore.GetStrawberryPackProducts());
	}

	[Fact]
	public void ScoresAndBerriesKeepTheirBounds()
	{
		StrawberryCountDataStore.AddStrawberries(30);
		StrawberryCountDataStore.SubtractStrawberries(50);
		// With no boot the count starts at 0, and 30 − 50 is clamped to 0, not −20.
		Assert.Equal(0, StrawberryCountDataStore.GetStrawberryCount());

		GameData.SetBestScore(5);
		Assert.True(GameData.JustBeatBestScore);
		// Only a score above the stored best sets JustBeatBestScore; matching it clears the flag.
		GameData.SetBestScore(5);
		Assert.False(GameData.JustBeatBestScore);
		GameData.SetBestScore(3);
		// A lower score leaves the best at 5, while the last score takes any value.
		Assert.Equal(5, PlayerPrefs.GetInt("BS"));
		GameData.SetLastScore(3);
		Assert.Equal(3, PlayerPrefs.GetInt("LS"));
	}

	[Fact]
	public void PersistentIntReadsOnceAppendsToTheStoredValueAndCanSaveAtOnce()
	{
		PlayerPrefs.SetInt("T", 2);
		Persistent.Int count = new Persistent.Int("T", 7);
		count.AppendValue();
		PlayerPrefs.SetInt("T", 10);
		// The value is read once at construction: 2 + 1 = 3 despite the later write of 10.
		Assert.Equal(3, count.GetValue());
		count.ResetValue();
		// ResetValue stores the default of 7.
		Assert.Equal(7, PlayerPrefs.GetInt("T"));

		new Persistent.Int("S", 0, true).SetValue(4);
		// The third argument saves the prefs file at once, as a tab-separated line.
		Assert.Contains("S\t4", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void BackgroundColoursFallBackToPairZeroAndFollowTheirWeights()
	{
		// Pair 4 is out of range, falls back to pair 0 and records 0 as the last choice.
		Assert.Equal(BackgroundColorManager.GetBackgroundColor(0).FirstColor, BackgroundColorManager.GetBackgroundColor(4).FirstColor);
		Assert.Equal(0, BackgroundColorManager.LastChoice);

		UnityEngine.Random.seed = 1;
		int[] counts = new int[4];
		for (int i = 0; i < 9000; i++)
		{
			BackgroundColorManager.GetRandomBackgroundColor();
			counts[BackgroundColorManager.LastChoice]++;
		}
		// With a fixed seed, 9000 draws land near weights of 4:2:2:1, that is 4000, 2000, 2000 and
		// 1000.
		Assert.InRange(counts[0], 3800, 4200);
		Assert.InRange(counts[1], 1800, 2200);
		Assert.InRange(counts[2], 1800, 2200);
		Assert.InRange(counts[3], 850, 1150);
	}

	[Fact]
	public void AdsWaitForThePlayCountCountGamesBetweenInterstitialsAndStopWhenRemoved()
	{
		AdManager.Initialize();
		PlayerPrefs.SetInt("NTP", 2);
		AdManager.ShowBanner();
		AdManager.ShowInterstitialGameOver();
		// At NTP 2 neither the banner nor the interstitial appears; at 3 the banner does.
		Assert.DoesNotContain(Engine.TakeLog(), line => line.Contains("createBanner") || line.Contains("shown"));

		PlayerPrefs.SetInt("NTP", 3);
		AdManager.ShowBanner();
		AdManager.ShowInterstitialGameOver();
		Assert.Contains("AdMob: createBanner smartBanner at BottomCenter", Engine.TakeLog());

		PlayerPrefs.SetInt("NTP", 4);
		int shown = 0;
		for (int game = 0; game < 6; game++)
		{
			AdManager.AppendGamesSinceLastInterstitial();
			AdManager.ShowInterstitialGameOver();
			shown += Engine.TakeLog().Count(line => line.EndsWith("shown"));
		}
		// Across six counted games, two interstitials show.
		Assert.Equal(2, shown);

		AdManager.RemoveAdsForever();
		Assert.Contains("AdMob: destroyBanner", Engine.TakeLog());
		AdManager.ShowInterstitialStartMenu();
		// After removal the banner is destroyed and later interstitials print nothing.
		Assert.Empty(Engine.TakeLog());
	}

	[Fact]
	public void VideoOffersComeAfterTheFirstGamesThenEveryInterval()
	{
		VideoRewardsManager.Initialize();
		bool[] offered = Enumerable.Range(0, 6).Select(game => VideoRewardsManager.CheckIfVideoReady() && VideoRewardsManager.CheckIfShouldOfferVideo()).ToArray();
		// Each pair of calls is one game: offers come at the third and fifth.
		Assert.Equal(new[] { false, false, true, false, true, false }, offered);
	}

	[Fact]
	public void StoredSettingsParseOrFallBack()
	{
		PlayerPrefs.SetString("i", "abc");
		PlayerPrefs.SetString("f", "2.5");
		PlayerPrefs.SetString("on", "TRUE");
		PlayerPrefs.SetString("off", "0");
		PlayerPrefs.SetString("odd", "maybe");
		// An unparsable int falls back to the default.
		Assert.Equal(3, ServerConfig.GetIntFromPlayerPrefs(3, "i"));
		Assert.Equal(2.5f, ServerConfig.GetFloatFromPlayerPrefs(1f, "f"));
		Assert.Equal("x", ServerConfig.GetStringFromPlayerPrefs("x", "missing"));
		// Bools accept TRUE in any case and 0 as false, and an unrecognised word keeps the
		// default.
		Assert.True(ServerConfig.GetBoolFromPlayerPrefs(false, "on"));
		Assert.False(ServerConfig.GetBoolFromPlayerPrefs(true, "off"));
		Assert.True(ServerConfig.GetBoolFromPlayerPrefs(true, "odd"));
	}

	[Fact]
	public void HidingTwiceThenShowingPutsAnItemBack()
	{
		Transform item = new GameObject("item").transform;
		item.localPosition = new Vector3(1f, 2f, 3f);
		Helpers.HideItem(item);
		Helpers.HideItem(item);
		Assert.NotEqual(new Vector3(1f, 2f, 3f), item.localPosition);
		Helpers.ShowItem(item);
		Helpers.ShowItem(item);
		// The position saved by the first hide survives the second, and a second show leaves it in
		// place.
		Assert.Equal(new Vector3(1f, 2f, 3f), item.localPosition);
	}
}
