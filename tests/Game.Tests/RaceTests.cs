using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : Fresh
{
	GatorHunting_Controller hc;
	Boat_Controller me;

	// The player goes from the map into a race level: the loading screen loads it and the race counts down.
	void StartRace(int laps = 2, bool oldStats = false, int boat = -1)
	{
		Boot();
		// Only a non-negative index picks a boat; the default -1 keeps whatever Boot set.
		if (boat >= 0) PlayerInfo.CurrentBoatIndex = boat;
		new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		RaceScene.Register("Race_Bayou", laps, oldStats);
		LoadingScreen.m.LoadingBegins("Race_Bayou", true);
		RaceScene.UntilStart();
		hc = RaceScene.Hunt;
		me = hc.playerBoat;
	}
	static int Played(string clip) { return Host.Played.Count(p => p.clip == RaceScene.Clips[clip]); }
	static bool Shown(string text) { return Object.FindObjectsOfType(typeof(tk2dTextMesh)).Cast<tk2dTextMesh>().Any(t => t.text == text); }

	[Fact]
	public void ARaceRunsFromTheCountdownThroughCheckpointsAndLapsToThePlayersPlacePayOutAndResults()
	{
		StartRace();
		Assert.Equal((3, 1), (Played("raceReady"), Played("raceStart")));
		Assert.All(hc.boats, b => Assert.True(b.engineOn));

		RaceScene.Sail(me, RaceScene.Gates[1]);                 // the second gate first: not counted
		Assert.Equal((-1, 0), (me.checkPoint, me.checkPointsCompleted));
		RaceScene.Through(me, 0);
		RaceScene.Sail(me, RaceScene.PickupAt);                 // the race pickup: a speed-up
		Assert.True(hc.timerSpeedup > 0);
		Assert.Equal(1, Played("pickup"));
		RaceScene.Through(me, 1, 2, 3);
		Assert.Equal((3, 4, 1), (me.checkPoint, me.checkPointsCompleted, me.lapsCompleted));
		Assert.True(Shown("FINAL LAP!"));

		var rival = hc.boats[1];
		RaceScene.Through(rival, 0, 1, 2, 3, 0, 1, 2, 3);      // a rival finishes both laps first
		Assert.True(rival.race_finished);
		RaceScene.Wait(1.2f);                                   // places are reckoned each second
		// Places are zero-based, so 1 here is second.
		Assert.Equal(1, hc.racePlace[0]);                       // the player is second
		Assert.Equal(new[] { false, true, false, false }, RaceScene.Score.places.Select(p => p.active));
		Assert.Equal((true, "$" + hc.huntResultCash[0]), (RaceScene.Score.Score_Text[0].gameObject.active, RaceScene.Score.Score_Text[0].text));   // on the one row shown

		RaceScene.Wait(10);
		RaceScene.Through(me, 0, 1, 2, 3);                      // the player's last lap, ten seconds on
		// The player's last lap ends more than ten seconds in, so the clock reads 0:1x.
		Assert.Matches(@"^0:1\d$", RaceScene.TimeText.text);    // the race clock
		Assert.Matches(@"^00:1\d:\d\d$", PlayerInfo.BestTime);
		Assert.Equal(GameState.race_over, hc.m_GameState);
		Assert.True(Shown("RACE OVER"));
		Assert.Equal(1, PlayerInfo.MyPlace);
		Assert.Equal(LevelType.Racing, PlayerInfo.Level_Type);
		Assert.Equal((300, 200), (PlayerInfo.GatorProfits, PlayerInfo.SwamperExperience));   // Race_Bayou's pay for second place

		// The results scene follows about five seconds after the race ends.
		Host.Run(5.1f, 0.1f);
		Assert.Equal("ConfigureCharacter_Results", Application.loadedLevelName);
		var places = ((Results_SetPlace)Object.FindObjectOfType(typeof(Results_SetPlace))).places;
		Assert.Equal(new[] { false, true, false, false }, places.Select(p => p.active));
	}

	[Fact]
	public void CheckpointsCountOnlyInTheirOrderStartingAfterTheFinishLine()
	{
		StartRace();
		int[] gates = { 3, 1, 0, 0, 2, 1, 3, 2 };              // start line, too early, in order, again, skipped, in order, skipped, in order
		// counted[i] is the running total after gates[i]. The last gate passed, 2, leaves
		// checkPoint at 2.
		int[] counted = { 0, 0, 1, 1, 1, 2, 2, 3 };
		for (int i = 0; i < gates.Length; i++)
		{
			RaceScene.Through(me, gates[i]);
			Assert.Equal(counted[i], me.checkPointsCompleted);
		}
		Assert.Equal((2, 0), (me.checkPoint, me.lapsCompleted));
	}

	[Fact]
	public void LapsCountAtTheFinishLineAndTheLastOneEndsThePlayersRace()
	{
		StartRace(3);
		RaceScene.Through(me, 0, 1, 2, 3);
		Assert.Equal(1, me.lapsCompleted);
		Assert.True(Shown("LAP 2"));
		RaceScene.Through(me, 0, 1, 2, 3);
		Assert.True(Shown("FINAL LAP!"));
		Assert.Equal(GameState.race_racing, hc.m_GameState);
		RaceScene.Through(me, 0, 1, 2, 3);
		Assert.Equal((3, true, false), (me.lapsCompleted, me.race_finished, me.engineOn));
		Assert.Equal(GameState.race_over, hc.m_GameState);
		RaceScene.Through(me, 0, 1, 2, 3);                      // gates after the finish count no more
		// 12 is three laps of four gates. Places are zero-based, so MyPlace 0 is first.
		Assert.Equal((12, 3, 0), (me.checkPointsCompleted, me.lapsCompleted, PlayerInfo.MyPlace));
		Assert.Equal((1, 1), (Played("raceEnd"), Played("crowdWin")));
	}

	[Fact]
	public void PlacesGoByGatesPassedThenByNearnessToTheNextGate()
	{
		StartRace();
		var b = hc.boats;
		RaceScene.Through(me, 0);
		RaceScene.Wait(1.2f);                                   // places are reckoned each second
		Assert.Equal(0, hc.racePlace[0]);
		Assert.Equal(new[] { true, false, false, false }, RaceScene.Score.places.Select(p => p.active));
		RaceScene.Through(b[1], 0, 1);                          // two gates: ahead of the player
		RaceScene.Through(b[2], 0);
		RaceScene.Sail(b[2], new Vector3(16, 0, 20));           // one gate, nearer the next than the player
		RaceScene.Wait(1.2f);                                   // places are reckoned each second
		// racePlace is indexed by boat. b[1], with two gates, is first (0); b[2] is second; the
		// player is third (2); b[3], with no gates, is last.
		Assert.Equal(new[] { 2, 0, 1, 3 }, hc.racePlace);
		Assert.Equal(new[] { false, false, true, false }, RaceScene.Score.places.Select(p => p.active));
	}

	[Fact]
	public void TheSeatsSecondBoneWeightsAreClearedOnceTheBoatsAnimate()
	{
		StartRace();
		var seats = hc.boats.SelectMany(b => b.GetComponentsInChildren<MeshFilter>()).Where(f => f.name == "seat").ToList();
		// Four boats, each with a driver seat and a shooter seat.
		Assert.Equal(8, seats.Count);
		Assert.All(seats, f => Assert.Equal(new[] { 0f, 0f }, f.mesh.boneWeights.Select(w => w.weight1)));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]                                          // the AI takes the player's fastest boat: at its speed cap
	public void AnAiBoatBehindIsSpedUpFromItsOwnStatsAndSlowedBackWhenAhead(bool oldStats)
	{
		StartRace(2, oldStats, 0);
		var ai = hc.boats[3];
		var (spd, acc) = (ai.maxBoatSpd, ai.boatAccel);
		// Worked numbers: new stats give Lerp(3.5, 8, 2/22) ≈ 3.909, and 3.909 × 1.05 × 0.9 ≈
		// 3.694. Old stats give 8.10 × 0.8 = 6.48.
		Assert.Equal(oldStats ? 8.10f * 0.8f : Mathf.Lerp(3.5f, 8f, 2 / 22f) * 1.05f * 0.9f, spd, 3);   // eased for a level 1 player
		RaceScene.Through(me, 0, 1);
		RaceScene.Through(ai, 0);                               // behind the player: about 7% faster
		Assert.InRange(ai.maxBoatSpd / spd, 1.06f, 1.07f);
		Assert.InRange(ai.boatAccel / acc, 1.06f, 1.07f);
		RaceScene.Through(ai, 1, 2);                            // level, then ahead: back as it was set up
		Assert.Equal(spd, ai.maxBoatSpd, 3);
		Assert.Equal(acc, ai.boatAccel, 3);
	}

	[Theory]
	[InlineData(0, 400, 300)]
	[InlineData(3, 100, 50)]
	public void ThePlayersFinishingPlacePaysFromTheLevelsTable(int rivalsFirst, int bucks, int xp)
	{
		StartRace(1);
		// In a one-lap race, rivalsFirst boats finish before the player, so the player's
		// zero-based place equals rivalsFirst.
		for (int i = 1; i <= rivalsFirst; i++) RaceScene.Through(hc.boats[i], 0, 1, 2, 3);
		RaceScene.Through(me, 0, 1, 2, 3);
		Host.Run(0.5f, 0.1f);
		Assert.Equal((rivalsFirst, bucks, xp), (PlayerInfo.MyPlace, PlayerInfo.GatorProfits, PlayerInfo.SwamperExperience));
	}
}
