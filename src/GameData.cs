/*
 * Keeps global game settings and player progress: best and last score, play count, whether the
 * game was rated, and the sound switch. Each value is stored in PlayerPrefs under a short key, and
 * most are also cached in a static field after the first read. RefreshAllServerParameters asks a
 * fixed list of other classes to refresh their server parameters, one after another.
 */
using UnityEngine;

public class GameData
{
	public const bool debugEnabled = false;
	public const bool debugServerRefresh = false;
	public const bool resetOnExit = false;
	public const bool resetOnExitConfirm = false;
	public const bool debugAllCharactersUnlocked = false;
	public const bool debugAdsEnabled = false;
	public const bool skipCloudServer = false;
	public const string leaderboardID = "YOUR_LEADERBOARD_ID";

	public static bool replayingGame = false;
    /// <summary>
    /// Holds the result of the latest SetBestScore call, so it reflects only the most recent score
    /// submitted.
    /// </summary>
    public static bool JustBeatBestScore { get; private set; }

    /// <summary>
    /// Read from PlayerPrefs when the class is first used; a missing key counts as enabled.
    /// </summary>
    public static bool soundEnabled = GetSoundEnabledFromPlayerPrefs();
	public static bool AutomaticallyShowShopMenu = false;

	/// <summary>
	/// Null until the first GetBestScore call, which then loads it from PlayerPrefs.
	/// </summary>
	private static int? bestScore; 
	public static int GetBestScore() { 
		if(!bestScore.HasValue) {
			bestScore = PlayerPrefs.GetInt("BS", 0);
		}
		return bestScore.Value;
	}

	/// <summary>
	/// Replaces the best score only when the new score is strictly higher. For example, with a best
	/// of 120, passing 150 stores 150 and sets JustBeatBestScore; passing 150 again leaves it and
	/// clears the flag. The value is written without calling PlayerPrefs.Save.
	/// </summary>
	public static void SetBestScore(int theScore) {
		if (GetBestScore() < theScore) {
			bestScore = theScore;
			PlayerPrefs.SetInt("BS", bestScore.Value);
            JustBeatBestScore = true;
		} else {
		    JustBeatBestScore = false;
        }
	}

	private static int? lastScore;
	public static int GetLastScore() { 
		if(!lastScore.HasValue) {
			lastScore = PlayerPrefs.GetInt("LS", 0);
		}
		return lastScore.Value;
	}

	/// <summary>
	/// Writes to PlayerPrefs only when the value changes, and does not call PlayerPrefs.Save.
	/// </summary>
	public static void SetLastScore(int theScore) {
		if (GetLastScore() != theScore) {
			lastScore = theScore;
			PlayerPrefs.SetInt("LS", lastScore.Value);				
		}
	}



	/// <summary>
	/// Unlike the score setters, this saves PlayerPrefs at once. A missing key counts as 0, so the
	/// first call stores 1.
	/// </summary>
	public static void IncrementNumberOfTimesPlayed() {
		int currentGamesPlayed = GetNumberOfTimesPlayed();
		PlayerPrefs.SetInt("NTP", currentGamesPlayed + 1);				
		PlayerPrefs.Save();
	}
	public static int GetNumberOfTimesPlayed() {
		return PlayerPrefs.GetInt("NTP");
	}




	/// <summary>
	/// A stored value of 1 means rated; any other value, or a missing key, means not rated.
	/// </summary>
	private static bool? hasRatedGame;        
	public static bool GetHasRatedGame() {
		if (!hasRatedGame.HasValue) {   
			hasRatedGame = (PlayerPrefs.GetInt("RG",0) == 1);
		}
		return hasRatedGame.Value;
	}
	/// <summary>
	/// Once set, nothing in this class clears the flag.
	/// </summary>
	public static void SetHasRatedGame() {
        hasRatedGame = true;
        PlayerPrefs.SetInt("RG", 1);
		PlayerPrefs.Save();
	}






	/// <summary>
	/// Updates the in-memory flag first, so later reads of soundEnabled see the change even before
	/// PlayerPrefs is saved.
	/// </summary>
	public static void SetSoundEnabled(bool setToEnabled) {
		soundEnabled = setToEnabled;
		int soundToInt = (soundEnabled) ? 1 : 0;
		
		PlayerPrefs.SetInt("SEN", soundToInt);
	}
	
	private static bool GetSoundEnabledFromPlayerPrefs() {
		int soundToInt = PlayerPrefs.GetInt("SEN", 1);
		return (soundToInt == 1);
	}
	
	public static void ToggleSoundEnabled() {
		SetSoundEnabled(!soundEnabled);
	}
	
	public static void TurnSoundOn() {
		SetSoundEnabled(true);
	}
	
	public static void TurnSoundOff() {
		SetSoundEnabled(false);
	}




	/// <summary>
	/// Calls each class in turn, in the order written.
	/// </summary>
	public static void RefreshAllServerParameters()
	{
		CharacterManager.RefreshServerParameters();
		ProductDataStore.RefreshServerParameters();
		VideoRewardsManager.RefreshServerParameters();
		AdManager.RefreshServerParameters();
		StrawberryCountDataStore.RefreshServerParameters();
		DeviceQualityChecker.RefreshServerParameters();
		GameControl.RefreshServerParameters();
		WaterLevel.RefreshServerParameters();
	}
}
