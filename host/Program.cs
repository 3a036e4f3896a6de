// The start: loads scene 0, then runs the commands typed on standard input, one a line, and
// prints the screen after each. Application.Quit or the end of input ends the run.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Runner.Boot();
		Console.Write(Runner.Run("wait 0"));
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			Console.Write(Runner.Run(line));
		}
		// The app leaves the screen: its PlayerPrefs are saved, as on a device.
		PlayerPrefs.Save();
	}
}
