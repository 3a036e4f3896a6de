/*
 * Keeps the player's strawberry balance in PlayerPrefs under "CC", along with the reward amounts
 * that add to it. The amounts start from built-in defaults and can be replaced from ServerConfig
 * values by RefreshServerParameters.
 */
using UnityEngine;

public class StrawberryCountDataStore
{
    private static int score_startingCount = 50;    //initial
    private static int score_videoRewardAmmount = 50;  //after video
    private static int score_rateRewardAmmount = 100;

    /// <summary>
    /// Each current value is passed as the fallback, so a missing server value keeps the default or
    /// the earlier value.
    /// </summary>
    public static void RefreshServerParameters()
    {
        score_startingCount = ServerConfig.GetIntFromPlayerPrefs(score_startingCount, "score_startingCount");
        score_videoRewardAmmount = ServerConfig.GetIntFromPlayerPrefs(score_videoRewardAmmount, "score_videoRewardAmmount");
        score_rateRewardAmmount = ServerConfig.GetIntFromPlayerPrefs(score_rateRewardAmmount, "score_rateRewardAmmount");
    }


	/// <summary>
	/// Only a scratch value. Every read goes back to PlayerPrefs, and GetStrawberryCount ignores
	/// this field.
	/// </summary>
	private static int strawberryCount = 0;


	public static void AddStrawberry()
	{
		AddStrawberries(1);
	}


	/// <summary>
	/// A missing "CC" key reads as 0, so the first credit starts from zero.
	/// </summary>
	public static void AddStrawberries(int amount)
	{
		strawberryCount = PlayerPrefs.GetInt("CC");
		strawberryCount += amount;
		PlayerPrefs.SetInt("CC", strawberryCount);
	}
	
	public static void SubtractStrawberries(int amount)
	{
		strawberryCount = PlayerPrefs.GetInt("CC");
		strawberryCount -= amount;
		
		// Clamps at zero. Example: 30 minus 50 is stored as 0.
		if (strawberryCount < 0)
		{
			//assert that this should not happen
			strawberryCount = 0;
		}
		
		PlayerPrefs.SetInt("CC", strawberryCount);
	}
	

    public static void ApplyStartingStrawberries()
    {
        AddStrawberries(score_startingCount);
        // Set after the credit. GetAppliedStartingStrawberries checks only that this key exists.
        PlayerPrefs.SetInt("ASC", 1);
    }

    public static void ApplyVideoRewardStrawberries()
    {
        AddStrawberries(score_videoRewardAmmount);
    }

    public static void ApplyRateRewardStrawberries()
    {
        AddStrawberries(score_rateRewardAmmount);
    }

    public static int GetRateRewardStrawberriesAmmount()
    {
        return score_rateRewardAmmount;
    }

	public static int GetStrawberryCount()
	{
		return PlayerPrefs.GetInt("CC", 0);
	}

    public static bool GetAppliedStartingStrawberries()
    {
        return PlayerPrefs.HasKey("ASC");
    }

    public static int GetVideoRewardStrawberryCount()
    {
        return score_videoRewardAmmount;
    }
}
