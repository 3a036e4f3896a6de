// The host's commands: taps, time, the back key, alert buttons and the network, each followed by
// what the screen shows and what the stand-ins printed meanwhile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Runner
{
	const int framesPerSecond = 60;

	/// <summary>Registers the scenes and loads scene 0.</summary>
	public static void Boot()
	{
		Scenes.Register();
		Engine.LoadScene(0);
	}

	/// <summary>Runs one command and returns the screen and the log lines.</summary>
	public static string Run(string command)
	{
		string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		string argument = words.Length > 1 ? words[1] : "";
		string problem = null;
		switch (verb)
		{
			case "wait":
				float seconds;
				if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) problem = "wait takes seconds";
				for (int frame = 0; problem == null && frame < Math.Round(seconds * framesPerSecond) && !Engine.quitRequested; frame++) Engine.Frame();
				break;
			case "tap":
				Vector3? point = TapPoint(argument);
				if (point.HasValue)
				{
					Engine.Tap(point.Value);
					Engine.Frame();
				}
				else problem = "nothing called " + argument + " on screen";
				break;
			case "back":
				Engine.Back();
				Engine.Frame();
				break;
			case "alert":
				if (EtceteraAndroidManager.PressAlertButton(argument)) Engine.Frame();
				else problem = "no open alert has a button " + argument;
				break;
			case "net":
				Application.internetReachability = argument == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			default:
				problem = "commands: tap [NAME | X Y], wait S, back, alert TEXT, net off, net on";
				break;
		}
		return problem != null ? problem + Environment.NewLine : Screen();
	}

	static Vector3? TapPoint(string argument)
	{
		string[] numbers = argument.Split(' ');
		float x, y;
		if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			return new Vector3(x, y, 0f);
		}
		if (argument.Length > 0)
		{
			GameObject target = Seen().FirstOrDefault(go => go.name == argument);
			return target == null ? (Vector3?)null : Camera.main.WorldToScreenPoint(target.transform.position);
		}
		// Where no collider is: the first free point of a grid over the screen.
		Collider[] seen = Seen().Select(go => go.GetComponent<Collider>()).Where(collider => collider != null).ToArray();
		for (int row = UnityEngine.Screen.height - 20; row > 0; row -= 20)
		{
			for (int column = 20; column < UnityEngine.Screen.width; column += 20)
			{
				Ray ray = Camera.main.ScreenPointToRay(new Vector3(column, row, 0f));
				RaycastHit hit;
				if (!seen.Any(collider => collider.Raycast(ray, out hit, float.MaxValue)))
				{
					return new Vector3(column, row, 0f);
				}
			}
		}
		return null;
	}

	/// <summary>Objects with a collider or a text whose position the camera sees.</summary>
	static IEnumerable<GameObject> Seen()
	{
		Camera camera = Camera.main;
		foreach (GameObject go in Engine.Objects.ToArray())
		{
			if (go.destroyed || camera == null || (go.GetComponent<Collider>() == null && go.GetComponent<TextMesh>() == null)) continue;
			Vector3 min = go.transform.position, max = min;
			if (go.GetComponent<Collider>() != null) go.GetComponent<Collider>().GetBounds(out min, out max);
			Vector3 low = camera.WorldToScreenPoint(min), high = camera.WorldToScreenPoint(max);
			if (high.x >= 0 && low.x <= UnityEngine.Screen.width && high.y >= 0 && low.y <= UnityEngine.Screen.height) yield return go;
		}
	}

	static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject go in Seen())
		{
			Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
			screen.AppendFormat("  {0} ({1:0},{2:0})", go.name, point.x, point.y);
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text)) screen.AppendFormat(" \"{0}\"", text.text);
			Renderer renderer = go.GetComponent<Renderer>();
			if (renderer != null && renderer.sharedMaterial != null && renderer.sharedMaterial.mainTexture != null) screen.AppendFormat(" [{0}]", renderer.sharedMaterial.mainTexture.name);
			screen.AppendLine();
		}
		foreach (string line in Engine.TakeLog()) screen.AppendLine("  | " + line);
		return screen.ToString();
	}
}
