// Stand-in for Prime31's Game Center plugin: nobody is signed in unless a test signs in; leaderboards have no UI and scores go nowhere.
using System;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
	internal static bool signedIn;
	public static bool isPlayerAuthenticated() { return signedIn; }
	public static void reportScore(long score, string leaderboardId) {}
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) {}
	public static void showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope timeScope, string category) {}
}

public static class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate;
	static GameCenterManager() { Host.ResetParts += () => GameCenterBinding.signedIn = false; }
	public static void TestSignIn(bool ok)
	{
		GameCenterBinding.signedIn = ok;
		if (ok) playerAuthenticated?.Invoke(); else playerFailedToAuthenticate?.Invoke("not signed in");
	}
}
