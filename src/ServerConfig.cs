using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Server settings: "key=value" lines fetched from the address in the environment variable
/// GAME_SETTINGS_URL, kept in PlayerPrefs and read back by every store's RefreshServerParameters.
/// </summary>
public class ServerConfig : MonoBehaviour
{
	private const string settingsAddressVariable = "GAME_SETTINGS_URL";

	private static ServerConfig instance;

	/// <summary>
	/// Applies the stored settings at once, then fetches new ones and applies them again. With no
	/// address set, nothing is fetched.
	/// </summary>
	public static void Refresh()
	{
		GameData.RefreshAllServerParameters();

		string address = Environment.GetEnvironmentVariable(settingsAddressVariable);
		if (GameData.skipCloudServer || string.IsNullOrEmpty(address))
		{
			return;
		}

		if (instance == null)
		{
			instance = new GameObject("Server Config").AddComponent<ServerConfig>();
			DontDestroyOnLoad(instance.gameObject);
		}
		instance.StartCoroutine(instance.FetchSettings(address));
	}

	private IEnumerator FetchSettings(string address)
	{
		WWW request = new WWW(address);
		yield return request;

		if (!string.IsNullOrEmpty(request.error))
		{
			Debug.Log("SERVER CONFIG: fetch failed, " + request.error);
			yield break;
		}

		foreach (string line in request.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0)
			{
				PlayerPrefs.SetString(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
			}
		}
		PlayerPrefs.Save();
		GameData.RefreshAllServerParameters();
	}

	#region stored settings
	public static string GetStringFromPlayerPrefs(string fallback, string key)
	{
		return PlayerPrefs.GetString(key, fallback);
	}

	public static int GetIntFromPlayerPrefs(int fallback, string key)
	{
		int value;
		return int.TryParse(GetStringFromPlayerPrefs(null, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}

	public static float GetFloatFromPlayerPrefs(float fallback, string key)
	{
		float value;
		return float.TryParse(GetStringFromPlayerPrefs(null, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}

	/// <summary>
	/// "true"/"false" in any case, or 1/0.
	/// </summary>
	public static bool GetBoolFromPlayerPrefs(bool fallback, string key)
	{
		string stored = GetStringFromPlayerPrefs(null, key);
		bool value;
		if (bool.TryParse(stored, out value))
		{
			return value;
		}
		return (stored == "1") || (stored != "0" && fallback);
	}
	#endregion
}
