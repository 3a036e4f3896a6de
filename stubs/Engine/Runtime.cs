// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, PlayerPrefs,
// resources, the console and WWW. Input and the network state are set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// This stub returns the raw deltaTime, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
		public static float maximumDeltaTime = 1f / 3f;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static bool mouseDown, mouseHeld, escapeDown;

		public static Vector3 mousePosition { get; internal set; }

		/// <summary>
		/// This stub reports only button 0, so any other button is never down, unlike Unity, which
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escapeDown; }
	}

	public static class Screen
	{
		/// <summary>
		/// This stub gives a fixed 640 by 960, unlike Unity, which reports the real screen or
		/// window size.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int targetFrameRate;
		public static bool isEditor { get { return false; } }

		/// <summary>Set by the host's `net off` and `net on`.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The scene is built at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingScene = index; }

		/// <summary>PlayerPrefs are saved, as on a device.</summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		/// <summary>
		/// This stub only logs the address, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.log.Add(message.ToString()); }
		public static void LogError(object message) { Engine.log.Add("ERROR " + message); }
	}

	/// <summary>Kept in PlayerPrefs.txt in the working directory; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		const string fileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(fileName))
					{
						foreach (string line in File.ReadAllLines(fileName))
						{
							string[] parts = line.Split('\t');
							string text = Uri.UnescapeDataString(parts[2]);
							values[Uri.UnescapeDataString(parts[1])] = parts[0] == "i" ? int.Parse(text)
								: parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T typed ? typed : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void DeleteAll()
		{
			Values.Clear();
			File.Delete(fileName);
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(text));
			}
			File.WriteAllLines(fileName, lines);
		}
	}

	public static class Resources
	{
		/// <summary>A texture named after a PNG file under the program's Resources folder, else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			// This stub finds only a Texture2D backed by a PNG file and returns a 1 by 1 texture
			// without reading the file's pixels, unlike Unity, which loads any asset type with its
			// content.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (systemTypeInstance != typeof(Texture2D) || !File.Exists(file)) return null;
			return new Texture2D(1, 1) { name = path };
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
	}

	/// <summary>file: addresses and paths are read at once; http: goes through HttpClient.</summary>
	public class WWW
	{
		readonly Task<string> fetch;

		public WWW(string url)
		{
			if (url.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
			{
				fetch = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }.GetStringAsync(url);
			}
			else
			{
				try { fetch = Task.FromResult(File.ReadAllText(url.StartsWith("file:") ? new Uri(url).LocalPath : url)); }
				catch (Exception e) { fetch = Task.FromException<string>(e); }
			}
		}

		public bool isDone { get { return fetch.IsCompleted; } }
		public string text { get { return fetch.IsCompletedSuccessfully ? fetch.Result : string.Empty; } }
		public string error { get { return fetch.IsFaulted ? fetch.Exception.InnerException.Message : null; } }
	}

	public class TouchScreenKeyboard
	{
	}
}
