// Stand-ins for the sharing SDKs: iOS_PostToServices (the share sheet for a posted picture) and
// ScreenRecorder (the screen recorder with its share sheet, behind VideoSharingManager).
// Recording is supported; each call prints one line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class iOS_PostToServices
{
	public static void SetActivityPopoverToCenter_for_iPad() { Debug.Log("PostToServices: popover centred"); }
	public static void SetActivityDisableFlags(uint flags) { Debug.Log("PostToServices: disable flags " + flags); }

	public static bool PostToActivity(string message, string url, Texture2D image, string callbackObject, string callbackMethod)
	{
		Debug.Log("PostToServices: share sheet \"" + message + "\"");
		return true;
	}
}

public static class ScreenRecorder
{
	static bool recording, paused;
	static Dictionary<string, object> metadata = new Dictionary<string, object>();

	public static void Initialize() { Debug.Log("ScreenRecorder: initialised"); }
	public static bool IsSupported() { return true; }
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }

	public static void StartRecording() { Debug.Log("ScreenRecorder: start"); recording = true; paused = false; }
	public static void PauseRecording() { Debug.Log("ScreenRecorder: pause"); paused = true; }
	public static void ResumeRecording() { Debug.Log("ScreenRecorder: resume"); paused = false; }
	public static void StopRecording() { Debug.Log("ScreenRecorder: stop"); recording = paused = false; }

	public static void SetMetadata(Dictionary<string, object> data) { metadata = data; }

	public static void ShowSharingModal()
	{
		Debug.Log("ScreenRecorder: share sheet " + string.Join(" ", metadata.Select(pair => pair.Key + "=" + pair.Value)));
	}
}
