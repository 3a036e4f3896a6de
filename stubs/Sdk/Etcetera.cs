// Stand-in for the Etcetera Android plug-in's alerts: showAlert prints the alert and keeps it
// open until the host presses one of its buttons, which raises alertButtonClickedEvent.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	internal static string[] openButtons = new string[0];

	public static void showAlert(string title, string message, string positiveButton)
	{
		Open(title, message, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Open(title, message, positiveButton, negativeButton);
	}

	static void Open(string title, string message, params string[] buttons)
	{
		Debug.Log("Alert: " + title + " | " + message + " | [" + string.Join("] [", buttons) + "]");
		openButtons = buttons;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	/// <summary>The host's `alert TEXT`: false when no open alert has that button.</summary>
	public static bool PressAlertButton(string buttonText)
	{
		if (Array.IndexOf(EtceteraAndroid.openButtons, buttonText) < 0) return false;
		EtceteraAndroid.openButtons = new string[0];
		alertButtonClickedEvent?.Invoke(buttonText);
		return true;
	}
}
