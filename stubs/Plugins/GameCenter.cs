// Stand-in for Prime31's Game Center plugin: nobody is signed in unless a test signs in; shown leaderboards and reported scores are kept for tests to read.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
	internal static bool signedIn;
	// The leaderboard shown last ("" for the overall board, null if none) and the scores reported (board, score).
	public static string TestShownBoard;
	public static List<KeyValuePair<string, long>> TestScores = new List<KeyValuePair<string, long>>();
	public static bool isPlayerAuthenticated() { return signedIn; }
	public static void reportScore(long score, string leaderboardId) { TestScores.Add(new KeyValuePair<string, long>(leaderboardId, score)); }
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope) { TestShownBoard = ""; }
	public static void showLeaderboardWithTimeScopeAndCategory(GameCenterLeaderboardTimeScope timeScope, string category) { TestShownBoard = category; }
}

public static class GameCenterManager
{
	public static event Action playerAuthenticated;
	public static event Action<string> playerFailedToAuthenticate;
	static GameCenterManager() { Host.ResetParts += () => { GameCenterBinding.signedIn = false; GameCenterBinding.TestShownBoard = null; GameCenterBinding.TestScores.Clear(); }; }
	public static void TestSignIn(bool ok)
	{
		GameCenterBinding.signedIn = ok;
		if (ok) playerAuthenticated?.Invoke(); else playerFailedToAuthenticate?.Invoke("not signed in");
	}
}
