// Stand-in for the Play Game Services plug-in: sign-in (which needs the device online), the
// leaderboard and score submission. Each call prints one line.
using UnityEngine;

public static class PlayGameServices
{
	static bool signedIn;

	public static void authenticate()
	{
		signedIn = Application.internetReachability != NetworkReachability.NotReachable;
		Debug.Log("PlayGameServices: authenticate, " + (signedIn ? "signed in" : "failed, offline"));
	}

	public static bool isSignedIn() { return signedIn; }

	public static void showLeaderboard(string leaderboardId) { Debug.Log("PlayGameServices: showLeaderboard " + leaderboardId); }

	public static void submitScore(string leaderboardId, long score)
	{
		Debug.Log("PlayGameServices: submitScore " + score + " to " + leaderboardId);
	}
}
