/*
 * Drives whole gator hunts in a test scene and checks what the player sees, what PlayerInfo holds
 * and what is saved. A test may set ducks or level first, then calls Begin, which starts the hunt
 * through HuntScene, runs out the countdown and leaves c holding the hunt controller that every
 * later step reads. OpenBaitMenu and Bait build on that state by moving the player's boat beside
 * the nearest trap and tapping. Time moves only through Host, so each wait is an explicit run of
 * frames or seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HuntTests : Fresh
{
	/// <summary>
	/// Keys into PlayerInfo.PlayerOwnedItems; a hunt starts with 99 under the first, and the second
	/// is only present when ducks is set.
	/// </summary>
	const string Chicken = "3fd92732-f26f-46ec-b2ff-ffad9bdef9b0", Duck = "00000002-0000-0000-0000-000000000010";
	GatorHunting_Controller c;
	/// <summary>
	/// Read through c, so it is only valid after Begin has assigned it.
	/// </summary>
	Boat_Controller Me { get { return c.playerBoat; } }
	/// <summary>
	/// Text of the on-screen clock; tests match it against m:ss strings such as 0:00.
	/// </summary>
	string Clock { get { return GameObject.Find("clock").GetComponent<tk2dTextMesh>().text; } }
	/// <summary>
	/// True when any tk2dTextMesh in the scene shows exactly this text at this moment.
	/// </summary>
	bool Shown(string text) { return Object.FindObjectsOfType(typeof(tk2dTextMesh)).Any(t => ((tk2dTextMesh)t).text == text); }

	/// <summary>
	/// Null keeps the booted items as they are; otherwise this is the owned count stored under
	/// Duck.
	/// </summary>
	string ducks; // Duck Bait owned and equipped in the second bait slot, as the camp would have saved it
	/// <summary>
	/// Scene name passed to HuntScene.Start; a test may change it before Begin.
	/// </summary>
	string level = "Hunt_Bayou";

	/// <summary>
	/// Starts a hunt of huntTime seconds with the given pickups, then runs four seconds; it asserts
	/// the state goes from Countdown to Hunting, so a countdown longer than four seconds fails
	/// every test here.
	/// </summary>
	void Begin(float huntTime = 90, params pickupTypes[] pickups)
	{
		// The lambda runs as the boot step, so the duck bait is written into PlayerInfo after Boot
		// and before the hunt reads the player's items.
		c = HuntScene.Start(() =>
		{
			var g = Boot();
			// Entry 4 of the equipped items is the bait list; its second entry, 1, puts the duck
			// bait in menu slot 1, and the -1 entries leave the later slots empty.
			if (ducks != null) { PlayerInfo.PlayerEquippedItems[4] = "0,1,-1,-1,-1,-1"; PlayerInfo.PlayerOwnedItems[Duck] = ducks; }
			return g;
		}, huntTime, level, pickups);
		Assert.Equal(GameState.Countdown, c.m_GameState);
		Host.Run(4);
		Assert.Equal(GameState.Hunting, c.m_GameState);
	}

	// Next to the nearest trap, taps it (through a cypress branch in front of its icon if told) and waits for the bait menu; returns the trap.
	int OpenBaitMenu(bool branch = false)
	{
		int i = HuntScene.NearestTrap(Me.transform.position);
		// Offsets the boat by -1 on x and z from the trap trigger, near enough for the trap to
		// count it as beside it.
		HuntScene.Put(c.trapTriggers[i].transform.position + new Vector3(-1, 0, -1));
		// One frame lets the trap react to the boat's new position before the tap.
		Host.Frame();
		var icon = c.traps[i].spriteMain.transform.position;
		// The branch sits halfway between the camera and the icon, so a plain ray from the camera
		// would hit it first.
		if (branch) new GameObject("cypress branch").AddComponent<BoxCollider>().transform.position = Vector3.Lerp(Camera.main.transform.position, icon, 0.5f);
		HuntScene.TapWorld(icon);
		// The tap must open the menu at once; the following second gives the menu time before
		// callers tap its sprites.
		Assert.Equal(GameState.ChoosingBait, c.m_GameState);
		Host.Run(1);
		return i;
	}

	// Next to a trap, taps it and picks the bait of a menu slot.
	int Bait(int slot, bool branch = false)
	{
		int i = OpenBaitMenu(branch);
		// slot indexes c.baitSprites; slot 2 is empty in these tests and picks nothing.
		HuntScene.TapGui(c.baitSprites[slot].transform.position);
		return i;
	}

	[Fact]
	public void AHuntFromCountdownToResults()
	{
		Begin();
		// In a 90 second hunt the clock must read between 1:20 and 1:29 by the end of Begin.
		Assert.Matches(@"^1:2\d$", Clock);
		Assert.True(HuntScene.DriveTo(HuntScene.PickupPos[0], 1.2f));
		// The first pickup spot must pay 10, as the cash row of APickupGivesItsEffect does.
		Assert.Equal(10, PlayerInfo.GatorProfits);

		int i = HuntScene.NearestTrap(Me.transform.position);
		Assert.True(HuntScene.DriveTo(c.trapTriggers[i].transform.position, 1.5f));
		Host.Run(1.5f);
		// After 1.5 s beside the trap its icon turns green, the state the loop below waits for
		// before each tap.
		Assert.Equal(trapStatesEnum.icon_green, c.traps[i].trapState);
		// A bait may not catch a gator, so up to four baits are tried; used counts chickens spent,
		// and the owned count must then read 99 less used.
		for (int used = 1; used < 5 && c.traps[i].trapState != trapStatesEnum.myGator; used++)
		{
			// Waits up to ten seconds for the icon to turn green again after a bait that caught
			// nothing.
			for (int k = 0; k < 10 && c.traps[i].trapState != trapStatesEnum.icon_green; k++) Host.Run(1);
			HuntScene.TapWorld(c.traps[i].spriteMain.transform.position);
			Assert.Equal(GameState.ChoosingBait, c.m_GameState);
			Host.Run(1);
			var chicken = c.baitSprites[0];
			// Slot 0 shows sprite id one past HuntScene.BaitSpriteId.
			Assert.Equal(HuntScene.BaitSpriteId + 1, chicken.GetComponent<tk2dSprite>().spriteId);
			Assert.Equal("BASIC", chicken.transform.Find("type").GetComponent<tk2dTextMesh>().text);
			HuntScene.TapGui(chicken.transform.position);
			Assert.Equal(GameState.Hunting, c.m_GameState);
			Assert.Equal(trapStatesEnum.myTrap, c.traps[i].trapState);
			Assert.Equal((99 - used).ToString(), PlayerInfo.PlayerOwnedItems[Chicken]);
			// Waits up to 40 s while the trap still holds the bait.
			for (int k = 0; k < 40 && c.traps[i].trapState == trapStatesEnum.myTrap; k++) Host.Run(1);
		}
		Assert.Equal(trapStatesEnum.myGator, c.traps[i].trapState);
		Assert.True(Shown("TRAP SPRUNG!"));
		var gator = c.traps[i].mainObj.GetComponent<gatorScript>();
		// Up to five rounds of closing in and firing for four seconds, each round ending early
		// once the gator dies.
		for (int k = 0; k < 5 && gator.state != gatorScript.gatorStates.died; k++)
		{
			HuntScene.DriveTo(gator.transform.position, 3, 5);
			HuntScene.Shoot(() => gator.transform.position, 4, () => gator.state == gatorScript.gatorStates.died);
		}
		Assert.Equal(gatorScript.gatorStates.died, gator.state);
		Assert.Contains(Host.Played, p => p.clip.name == "bang");
		Host.Run(0.5f);
		// Tapping the trap's arrow collects the dead gator; its dollars, XP and weight must then
		// appear in the results and the caught list.
		HuntScene.TapWorld(c.traps[i].spriteArrow.transform.position);
		Assert.Equal(gator.twk_stat_dollars, c.huntResultCash[0]);
		Assert.Equal(gator.twk_stat_xp, c.huntResultXP);
		Assert.Equal(gator.twk_stat_weight, PlayerInfo.caughtGators.Single().weight);
		Assert.True(Shown("$" + gator.twk_stat_dollars));

		// Chicken count after baiting, which the saved string must hold at the end.
		string chickens = PlayerInfo.PlayerOwnedItems[Chicken];
		bool aiGators = false, over = false;
		// Runs the rest of the hunt for up to 120 s, noting whether any AI trap held a gator and
		// whether the clock reached 0:00 while the hunt-over object existed.
		for (int k = 0; k < 120 && Application.loadedLevelName == "Hunt_Bayou"; k++)
		{
			aiGators |= c.traps.Any(t => t.ownerID > 0 && t.trapState == trapStatesEnum.aiGator);
			over |= Clock == "0:00" && GameObject.Find("hunt over(Clone)") != null;
			Host.Run(1);
		}
		Assert.True(aiGators && over);
		Assert.Equal("ConfigureCharacter_Results", Application.loadedLevelName);
		Assert.Equal(LevelType.GatorHunting, PlayerInfo.Level_Type);
		var level = PlayerInfo.LevelRequirements["Hunt_Bayou"];
		int place = PlayerInfo.MyPlace;
		// Profits add the first pickup's 10, the gator's dollars and the level's bucks for
		// MyPlace, where 0 is first place; XP adds the gator's XP and the place's EXP.
		Assert.Equal(10 + gator.twk_stat_dollars + new[] { level.SwampBucks_place_1, level.SwampBucks_place_2, level.SwampBucks_place_3, level.SwampBucks_place_4 }[place], PlayerInfo.GatorProfits);
		Assert.Equal(gator.twk_stat_xp + new[] { level.EXP_place_1, level.EXP_place_2, level.EXP_place_3, level.EXP_place_4 }[place], PlayerInfo.SwamperExperience);

		DATA.GET("PlayerOwnedItems", out string saved);
		// Saved owned items are key:count pairs each ended by |, so the chicken count after
		// baiting must be written back.
		Assert.Contains(Chicken + ":" + chickens + "|", saved);
	}

	[Fact]
	public void ABaitFromAnotherSlotAttractsItsGatorAndIsUsedUp()
	{
		// A single duck bait, used up by one baiting.
		ducks = "1";
		Begin();
		int i = Bait(1);
		// Duck bait attracts small gators with a 15 percent bonus.
		Assert.Equal((trapStatesEnum.myTrap, gatorTypes.small, 15), (c.traps[i].trapState, c.traps[i].attractGatorType, c.traps[i].attractBonusPercent));
		// The duck count drops to 0 while chickens stay at 99, and the duck's entry leaves the
		// bait list, which becomes 0 followed by five -1 entries.
		Assert.Equal(("0", "99", "0,-1,-1,-1,-1,-1"), (PlayerInfo.PlayerOwnedItems[Duck], PlayerInfo.PlayerOwnedItems[Chicken], PlayerInfo.PlayerEquippedItems[4]));
		// Both changes must already be saved in DATA, not only held in PlayerInfo.
		DATA.GET("PlayerOwnedItems", out string owned);
		DATA.GET("PlayerEquippedItems", out string equipped);
		Assert.Contains(Duck + ":0|", owned);
		Assert.Contains("0,-1,-1,-1,-1,-1", equipped);
	}

	[Fact]
	public void TheBaitMenuShowsEachSlot()
	{
		ducks = "3";
		Begin();
		int i = OpenBaitMenu();
		string Show(int slot, string child) { return c.baitSprites[slot].transform.Find(child).GetComponent<tk2dTextMesh>().text; }
		// Sprite ids by slot: chicken 41, duck 42, empty 40.
		Assert.Equal(new[] { 41, 42, 40 }, c.baitSprites.Take(3).Select(b => b.GetComponent<tk2dSprite>().spriteId));
		// The chicken slot shows no count while the duck slot shows its 3; the empty slot shows no
		// type.
		Assert.Equal(("BASIC", "", "SMALL", "3", ""), (Show(0, "type"), Show(0, "count"), Show(1, "type"), Show(1, "count"), Show(2, "type")));
	}

	// Taps reach the trap icons' layer, not a branch in front; the bait's attract time (Chicken Trap: 20 to 30 s, give or
	// take a fifth) times its own trap and leaves the level's wait time as it was.
	[Fact]
	public void ATrapTappedBehindABranchWaitsForItsBait()
	{
		Begin();
		int i = Bait(0, true);
		Assert.Equal(trapStatesEnum.myTrap, c.traps[i].trapState);
		Assert.Equal(10, c.tweakTrapWaitTime);
		// A fifth below 20 s is 16 and a fifth above 30 s is 36, so 15 to 36 covers the whole
		// range plus time already counted down.
		Assert.InRange(c.traps[i].timer, 15, 36);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnEmptySlotOrDrivingAwayLeavesTheTrapUnbaited(bool driveAway)
	{
		Begin();
		int i = OpenBaitMenu();
		// Moving 5 units along x takes the boat out of the trap's reach, which must close the menu
		// and turn the icon yellow; tapping empty slot 2 closes it and leaves the icon green.
		if (driveAway) { HuntScene.Put(c.trapTriggers[i].transform.position + new Vector3(5, 0, 0)); Host.Frame(); }
		else HuntScene.TapGui(c.baitSprites[2].transform.position);
		Assert.Equal(GameState.Hunting, c.m_GameState);
		Assert.Null(GameObject.Find("baitSelector"));
		Assert.Equal(driveAway ? trapStatesEnum.icon_yellow : trapStatesEnum.icon_green, c.traps[i].trapState);
		// In neither case is a chicken spent.
		Assert.Equal("99", PlayerInfo.PlayerOwnedItems[Chicken]);
	}

	// A pistol bullet (30) at a fresh gator (50 health, 2 armor): a crit is half as strong again, the jaw twice, a spinning gator takes half.
	[Theory]
	[InlineData(30, false, false, false, 22)]
	[InlineData(30, true, false, false, 7)]
	[InlineData(30, false, true, false, -8)]
	[InlineData(30, false, false, true, 36)]
	[InlineData(1, false, false, false, 50)]
	public void ABulletHurtsAGatorByItsDamageLessArmor(float damage, bool crit, bool front, bool spinning, float health)
	{
		// Armor comes off after crit or jaw multiply and before spinning halves: 30-2 leaves 22;
		// crit 45-2 leaves 7; jaw 60-2 leaves -8, dead; spinning (30-2)/2 leaves 36; 1-2 does
		// nothing, leaving 50.
		Begin();
		var g = ((GameObject)Object.Instantiate(c.prefabGators[1], new Vector3(12, 0, 12), Quaternion.identity)).GetComponent<gatorScript>();
		g.setTarget(Me);
		Host.Frame();
		if (spinning) g.changeGatorState(gatorScript.gatorStates.deathspin);
		var water = GameObject.Find("Water").GetComponent<MeshWave>();
		// A gator expected dead takes a second shot, and health must not change after death.
		for (int shot = 0; shot < (health <= 0 ? 2 : 1); shot++)
		{
			// The gator at (12, 0, 12) faces +z; side shots start 3 units to its left moving +x,
			// front shots start 4 units ahead moving -z into its jaw.
			var b = (GameObject)Object.Instantiate(c.Bullet_Prefabs[0], new Vector3(front ? 12 : 9, 0, front ? 16 : 12), Quaternion.identity);
			b.GetComponent<Bullet>().Shoot(front ? -Vector3.forward : Vector3.right, 5, 15, water, damage, crit, true);
			Host.Run(0.5f);
			// Each bullet must be gone within half a second of firing.
			Assert.Null(GameObject.Find("bullet(Clone)"));
			Assert.Equal(health, g.health, 3);
		}
		// Only health at or below 0 kills, and a dead gator's collider is disabled.
		Assert.Equal(health <= 0, g.state == gatorScript.gatorStates.died);
		Assert.Equal(health <= 0, !g.GetComponent<Collider>().enabled);
	}

	// A gator that approaches, charges or attacks swims at the boat near its home.
	[Theory]
	[InlineData(gatorScript.gatorStates.aproachBoat)]
	[InlineData(gatorScript.gatorStates.chargeBoat)]
	[InlineData(gatorScript.gatorStates.biteAttack)]
	public void AGatorGoesForTheBoatNearItsHome(gatorScript.gatorStates state)
	{
		Begin();
		var g = ((GameObject)Object.Instantiate(c.prefabGators[1], new Vector3(12, 0, 12), Quaternion.identity)).GetComponent<gatorScript>();
		g.setTarget(Me);
		// The boat sits 3 units ahead of the gator.
		HuntScene.Put(new Vector3(12, 0, 15));
		Host.Frame();
		g.changeGatorState(state);
		float Gap() { var d = Me.transform.position - g.transform.position; d.y = 0; return d.magnitude; }
		float before = Gap();
		Host.Run(1);
		// Within a second the flat distance must shrink by at least 0.3.
		Assert.InRange(Gap(), 0, before - 0.3f);
	}

	[Theory]
	[InlineData(pickupTypes.cash, 0, 10, 0, 100, "", -1)]
	[InlineData(pickupTypes.xp, 0, 0, 5, 100, "5 XP", -1)]
	[InlineData(pickupTypes.repair, 61, 0, 0, 90, "BOAT REPAIRED!", -1)]
	[InlineData(pickupTypes.repair, 11, 0, 0, 100, "BOAT REPAIRED!", -1)]
	[InlineData(pickupTypes.bigshot, 0, 0, 0, 100, "BIG SHOT!", 31)]
	[InlineData(pickupTypes.noreload, 0, 0, 0, 100, "NO RELOAD!", 32)]
	[InlineData(pickupTypes.autoCrit, 0, 0, 0, 100, "AUTO-CRIT!", 33)]
	public void APickupGivesItsEffect(pickupTypes type, float hurt, int profits, int xp, float health, string text, int icon)
	{
		// Passing the type to Begin puts that pickup at the first pickup spot.
		Begin(90, type);
		// Damage comes first, so repair has something to restore: from 61 damage it must end at
		// 90, from 11 at the full 100.
		if (hurt > 0) Me.SendMessage("onDamageBoat", hurt);
		HuntScene.Put(HuntScene.PickupPos[0]);
		Host.Frame();
		Assert.Null(GameObject.Find("pickup " + type + "(Clone)"));
		Assert.Equal((profits, xp, health), (PlayerInfo.GatorProfits, PlayerInfo.SwamperExperience, Me.boatHealth));
		// The health bar's vertex 1 x tracks health over 100.
		Assert.Equal(health / 100, GameObject.Find("health").GetComponent<MeshFilter>().mesh.vertices[1].x, 3);
		if (text != "") Assert.True(Shown(text));
		// Timed pickups make exactly one PickupTimerScript whose sprite id is the icon; other
		// pickups make none, read as -1.
		var timer = Object.FindObjectsOfType(typeof(PickupTimerScript)).Cast<PickupTimerScript>().SingleOrDefault();
		Assert.Equal(icon, timer == null ? -1 : timer.spr.spriteId);
		if (timer == null) return;
		float left = timer.timer;
		// The label is the whole seconds left plus one, so 9.8 s shows 10.
		Assert.Equal(((int)left + 1).ToString(), timer.tex.text);
		// With half a second left it must show 1, and one second later the timer object must be
		// gone.
		Host.Run(left - 0.5f);
		Assert.Equal("1", timer.tex.text);
		Host.Run(1);
		Assert.Null(GameObject.Find("pickup timer(Clone)"));
	}

	// Holding fire for five seconds: three pistol shots (30 damage, clip of 3), then a reload unless no-reload is on.
	[Theory]
	[InlineData(pickupTypes.cash, 30, false, 1)]
	[InlineData(pickupTypes.bigshot, 60, false, 1)]
	[InlineData(pickupTypes.autoCrit, 30, true, 1)]
	[InlineData(pickupTypes.noreload, 30, false, 0)]
	public void PickupsChangeThePlayersShots(pickupTypes type, float damage, bool crit, int reloads)
	{
		Begin(90, type);
		HuntScene.Put(HuntScene.PickupPos[0]);
		// A second on the pickup spot collects it.
		Host.Run(1);
		int before = Host.Played.Count(p => p.clip.name == "reload");
		var shots = new System.Collections.Generic.HashSet<Bullet>();
		// Holds fire for 5.2 s aimed a unit right of the boat; the callback gathers every bullet
		// seen into the set and never ends the shooting early.
		HuntScene.Shoot(() => Me.transform.position + Vector3.right, 5.2f, () => { shots.UnionWith(Object.FindObjectsOfType(typeof(Bullet)).Cast<Bullet>()); return false; });
		// Three bullets in that time, the size of one clip.
		Assert.Equal(3, shots.Count);
		Assert.All(shots, b => Assert.Equal((damage, crit), (b.bulletDamage, b.critical)));
		// Counts only reload sounds played during this test's shooting.
		Assert.Equal(reloads, Host.Played.Count(p => p.clip.name == "reload") - before);
	}

	[Theory]
	[InlineData(pickupTypes.cash, 3, 4)]
	[InlineData(pickupTypes.speedup, 4.5f, 7)]
	public void SpeedupMakesTheBoatFaster(pickupTypes type, float min, float max)
	{
		Begin(90, type);
		HuntScene.Put(HuntScene.PickupPos[0]);
		Host.Frame();
		// Drives toward a point 100 units straight ahead; the cash row is the baseline speed of 3
		// to 4, and speedup must reach 4.5 to 7.
		HuntScene.DriveTo(Me.transform.position + Me.transform.forward * 100, 1, 3);
		Assert.InRange(Me.rigidbody.velocity.magnitude, min, max);
	}

	[Theory]
	[InlineData(0, 200, 150)]
	[InlineData(1, 150, 100)]
	[InlineData(2, 100, 50)]
	[InlineData(3, 50, 25)]
	public void ThePayOutGoesByPlace(int place, int bucks, int xp)
	{
		// A three second hunt leaves no time to catch anything.
		Begin(3);
		// Scores of 100 for AIs 1 to place put that many boats ahead of the player, so MyPlace
		// equals place.
		for (int p = 1; p <= place; p++) PlayerInfo.Scores[p] = 100;
		for (int k = 0; k < 20 && Application.loadedLevelName == "Hunt_Bayou"; k++) Host.Run(1);
		Assert.Equal("ConfigureCharacter_Results", Application.loadedLevelName);
		// The pay comes only from the place table: first gives 200 bucks and 150 XP, down to
		// fourth with 50 and 25.
		Assert.Equal((place, bucks, xp), (PlayerInfo.MyPlace, PlayerInfo.GatorProfits, PlayerInfo.SwamperExperience));
	}

	// The practice hunt keeps the scores as the AIs took them: AI 1 has $60, AI 2 $120; AI 1 collects a small gator ($60).
	[Fact]
	public void AnAIsGatorGoesToItsOwnScore()
	{
		level = "GatorHunting";
		Begin();
		// Sets both the result cash and the scores, since the practice hunt keeps them as the AIs
		// took them.
		c.huntResultCash[1] = PlayerInfo.Scores[1] = 60; c.huntResultCash[2] = PlayerInfo.Scores[2] = 120;
		int i = HuntScene.NearestTrap(c.boats[1].transform.position);
		var g = ((GameObject)Object.Instantiate(c.prefabGators[0], c.trapTriggers[i].transform.position, Quaternion.identity)).GetComponent<gatorScript>();
		g.setTarget(c.boats[1]);
		Host.Frame();
		g.changeGatorState(gatorScript.gatorStates.died);
		// Gives the dead gator to AI 1's trap as an aiGator with a 3 second dead timer; the boat
		// one unit beside it collects it on the next frame.
		c.traps[i].mainObj = g.gameObject; c.traps[i].ownerID = 1; c.traps[i].deadTimer = 3; c.traps[i].trapState = trapStatesEnum.aiGator;
		c.boats[1].transform.position = g.transform.position + Vector3.right;
		Host.Frame();
		// AI 1's 60 plus the small gator's 60 gives 120 in both places, while AI 2 keeps its 120.
		Assert.Equal((120, 120, 120, 120), (c.huntResultCash[1], c.huntResultCash[2], PlayerInfo.Scores[1], PlayerInfo.Scores[2]));
	}

	[Fact]
	public void AtTimeUpTheHuntWaitsForThePlayersTrap()
	{
		Begin(5);
		Bait(0);
		// The baited trap is still waiting when the five seconds end.
		Host.Run(5);
		Assert.True(Shown("TIME UP! COLLECT GATORS!"));
		// Five seconds after time up the hunt is still loaded, waiting on the trap; the results
		// must load within 90 more seconds.
		Host.Run(5);
		Assert.Equal("Hunt_Bayou", Application.loadedLevelName);
		for (int k = 0; k < 90 && Application.loadedLevelName == "Hunt_Bayou"; k++) Host.Run(1);
		Assert.Equal("ConfigureCharacter_Results", Application.loadedLevelName);
	}

	[Fact]
	public void TheSwampMovesWithTheWaves()
	{
		Begin();
		var water = GameObject.Find("Water").GetComponent<MeshWave>();
		// Height of a named object above the wave surface at its position.
		float Above(string n) { var t = GameObject.Find(n).transform; return t.position.y - water.getWaveHeight(t.position, true); }
		Assert.Equal(0.05f, Above("lilies"), 3);
		Assert.Equal(0.075f, Above("cypress reflection"), 3);
		var v = GameObject.Find("hi").GetComponent<MeshFilter>().mesh.vertices[3];
		// Vertex 3 of the hi mesh must sit on the wave at its world x and z.
		Assert.Equal(water.getWaveHeight(new Vector3(v.x, 0, v.z) + water.transform.position, false), v.y, 3);
		Assert.Null(GameObject.Find("falling branch"));
		Assert.Contains(Host.Played, p => p.clip.name == "splash");
	}
}
