/*
 * Tests for the results screen after a hunt or a race. Each test sets PlayerInfo and the saved
 * DATA values the way a finished level would leave them, then builds the results scene by hand
 * with ResultsScene inside Open. It then runs frames and taps buttons, and checks the texts shown,
 * the totals in PlayerInfo, the analytics lines queued and what survives a relaunch. Player and
 * LeaveLevel run before Open, so the values are in place when the scene is built. RewardManager is
 * added only in the hunt test, where a reward roll is expected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultsTests : Screens
{
	/// <summary>
	/// Kept from scene building so the tests can read the screen's banners, texts and popups after
	/// it has run.
	/// </summary>
	ConfigureCharacter_Results results;
	Transform purchase, notEnough;
	tk2dTextMesh levelText, gainedType, gainedName, rewardType, rewardName;

	/// <summary>
	/// Builds the four parts a level banner needs under parent: a background sprite, then type,
	/// unlocked and name texts. The tuple order matches the deconstructing assignments at both
	/// callers.
	/// </summary>
	static (tk2dSprite, tk2dTextMesh, tk2dTextMesh, tk2dTextMesh) Banner(Transform parent)
	{
		return (Obj("Background", parent).AddComponent<tk2dSprite>(), Obj("Type", parent).AddComponent<tk2dTextMesh>(),
			Obj("Unlocked", parent).AddComponent<tk2dTextMesh>(), Obj("Name", parent).AddComponent<tk2dTextMesh>());
	}

	// Kept from an earlier scene: it rolls a reward whenever the results load.
	void RewardManager()
	{
		var rm = new GameObject("RewardManager").AddComponent<RewardManager>();
		// With no fixed rewards, the pack weights set on the next line decide the roll.
		rm.Rewards = new Reward[0];
		rm.Random_Cajun_Coin_Trap_Pack = 0; rm.Random_Cajun_Coin_Trap_Packx2 = 100; // the roll: two coin items from the traps tab
		(rm.Level_Background, rm.Level_Type, rm.Level_Unlocked, rm.Level_Name) = Banner(rm.transform);
		(rewardType, rewardName) = (rm.Level_Type, rm.Level_Name);
	}

	void ResultsScene()
	{
		cam = Cam(0);
		// INPUT hit-tests taps through this camera, which TapOn relies on to reach the buttons.
		new GameObject("INPUT").AddComponent<INPUT>().m_Camera = cam;
		var root = new GameObject("Results").transform;
		results = root.gameObject.AddComponent<ConfigureCharacter_Results>();
		results.CharacterPosition = Obj("CharacterPosition", root).transform;
		var bar = Obj("XP bar", root);
		bar.AddComponent<MeshFilter>();
		results.experiance_bar = bar.AddComponent<ScaleHealth>();
		results.GatorProfits_Text = Text("Profits", root);
		results.SwamperExperience_Text = Text("XP", root);
		results.HuntingOnly = Obj("HuntingOnly", root);
		results.RacingOnly = Obj("RacingOnly", root);
		results.TutorialOnly = Obj("TutorialOnly", root);
		// Each mode group gets its own leaderboard button. The hunt test then expects RacingOnly
		// to be gone, and the race test expects HuntingOnly to be gone, so each group is built in
		// full.
		foreach (var g in new[] { results.HuntingOnly, results.RacingOnly, results.TutorialOnly }) Button("Button_Leaderboard", g.transform, 0.8f, 0.8f);
		results.GatorsCaught_Text = Text("Caught", results.HuntingOnly.transform);
		results.BiggestGatorLength_Text = Text("Length", results.HuntingOnly.transform);
		results.BiggestGatorWeight_Text = Text("Weight", results.HuntingOnly.transform);
		results.BestTime_text = Text("BestTime", results.RacingOnly.transform);
		// levelText is kept so the hunt test can read the level number shown after XP is counted.
		results.m_Level_Text = levelText = Obj("Level", root).AddComponent<tk2dTextMesh>();
		var gained = Obj("LevelGained", root);
		var lg = gained.AddComponent<LevelGained>();
		(lg.Level_Background, lg.Level_Type, lg.Level_Unlocked, lg.Level_Name) = Banner(gained.transform);
		(lg.splash, lg.text) = (Obj("Splash", gained.transform).AddComponent<tk2dSprite>(), Obj("Text", gained.transform).AddComponent<tk2dSprite>());
		(gainedType, gainedName) = (lg.Level_Type, lg.Level_Name);
		// Starts inactive. The hunt test samples its type and name texts each frame to see which
		// banners were shown.
		gained.SetActiveRecursively(false);
		results.LevelGained = gained;
		// The three leave buttons along the bottom row. Their names are what TapOn looks up.
		foreach (var (n, x) in new[] { ("tocamp", -0.6f), ("tomap", 0f), ("playagain", 0.6f) })
			Button(n, root, x, -0.8f).AddComponent<Report_Button>();

		var popup = new GameObject("2xPopup").AddComponent<Results_2xPopup>();
		popup.m_Results = results;
		var x2 = Button("2x", popup.transform, 0.8f, 0.4f);
		x2.AddComponent<Report_Button>();
		popup.m_2xSprite = Obj("2xSprite", x2.transform, 0.8f, 0.4f).AddComponent<tk2dSprite>();
		// Both popups are parked at x -100, out of view. DoublingIsRefusedWithFewerThanTenCoins
		// expects Purchase at x 0 after 2x is tapped and back at -100 after yes. Each popup's
		// buttons sit at matching positions inside it.
		popup.Purchase_Popup = purchase = Obj("Purchase", popup.transform, -100, 0, -1).transform;
		Button("yes", purchase, -100.3f, 0, -1).AddComponent<Report_Button>();
		Button("no", purchase, -99.7f, 0, -1).AddComponent<Report_Button>();
		popup.NotEnough_Popup = notEnough = Obj("NotEnough", popup.transform, -100, 0, -2).transform;
		Button("ok", notEnough, -100, 0, -2).AddComponent<Report_Button>();
	}

	// PlayerInfo as the level leaves it for the results.
	void LeaveLevel(string level, LevelType type, int profits, int xp, int place)
	{
		(PlayerInfo.CurrentPlayLevel, PlayerInfo.Level_Type, PlayerInfo.GatorProfits, PlayerInfo.SwamperExperience, PlayerInfo.MyPlace) = (level, type, profits, xp, place);
		// Starts the caught list empty, so a hunt shows zero gators unless a test adds some.
		PlayerInfo.caughtGators = new List<caughtGator>();
	}

	/// <summary>
	/// Sets both the live PlayerInfo values and the saved DATA keys. After a Relaunch and Boot, the
	/// checks then show what the screen itself saved over them.
	/// </summary>
	void Player(int level, int xp, int coins)
	{
		(PlayerInfo.Level, PlayerInfo.Experience, PlayerInfo.CajunCoins) = (level, xp, coins);
		DATA.SET("Level", level); DATA.SET("Experience", xp); DATA.SET("CajunCoins", coins);
	}

	/// <summary>
	/// Reads the list held in KONTAGENT's private static field waiting by reflection. The tests
	/// match whole comma-separated event lines in it.
	/// </summary>
	static List<string> Sent() { return (List<string>)typeof(KONTAGENT).GetField("waiting", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }

	/// <summary>
	/// The x of the XP bar mesh's second vertex. The hunt test expects it to equal the bar's
	/// fraction, 70/200.
	/// </summary>
	float Bar() { return results.experiance_bar.GetComponent<MeshFilter>().mesh.vertices[1].x; }

	[Fact]
	public void AfterAHuntProfitsAndXpAreCountedInTheNewLevelAndTheRewardShown()
	{
		BootScreens();
		Gun("gun_pistol");
		RewardManager();
		Player(1, 50, 0);
		const string beef = "00000002-0000-0000-0000-000000000007";
		PlayerInfo.PlayerOwnedItems[beef] = "2";
		LeaveLevel("Hunt_Bayou", LevelType.GatorHunting, 1250, 120, 0);
		// Three catches make the screen show "3" caught.
		for (int i = 0; i < 3; i++) PlayerInfo.caughtGators.Add(new caughtGator { weight = 300, length = 9, type = "normal" });
		(PlayerInfo.BiggestGatorLength, PlayerInfo.BiggestGatorWeight) = ("9ft 2in", "410lbs");
		Open("ConfigureCharacter_Results", ResultsScene);
		var shown = new List<string>();
		// Banners replace one another over time, so each distinct type:name pair is recorded once,
		// in the order it first appeared.
		for (int f = 0; f < 330; f++)
		{
			foreach (var s in new[] { gainedType.text + ":" + gainedName.text, rewardType.text + ":" + rewardName.text })
				if (!shown.Contains(s)) shown.Add(s);
			Host.Frame();
		}
		Assert.Equal(("$1,250", "120", "3", "9ft 2in", "410lbs"), (results.GatorProfits_Text.first_string, results.SwamperExperience_Text.first_string,
			results.GatorsCaught_Text.first_string, results.BiggestGatorLength_Text.first_string, results.BiggestGatorWeight_Text.first_string));
		Assert.Null(GameObject.Find("RacingOnly"));
		// Worked numbers: 50 + 120 = 170 XP at level 1. Reaching 100 gives level 2 with 70 left
		// over, and 2 coins for the one level gained. Bucks start at 500 here and add the 1250
		// profits, giving 1750.
		Assert.Equal((1750, 2, 70, 2, "2"), (PlayerInfo.SwampBucks, PlayerInfo.Level, PlayerInfo.Experience, PlayerInfo.CajunCoins, levelText.text));
		Assert.Equal(70f / 200, Bar(), 4);
		// The first two NEW banners come from reaching level 2: a race level and a store item.
		Assert.Equal(new[] { "NEW RACE LEVEL:BAYOU RACE", "NEW STORE ITEM:BASS BOAT" }, shown.Where(s => s.StartsWith("NEW")).Take(2));
		// Strips the 8-character "YOU WON:" prefix and any "ANOTHER " to get the item names. The
		// roll weights in RewardManager give two items.
		var won = shown.Where(s => s.StartsWith("YOU WON:")).Select(s => s.Substring(8).Replace("ANOTHER ", "")).ToList();
		Assert.Equal(2, won.Count);
		Assert.All(won, w => Assert.Contains(w, new[] { "THRASHER LURE", "SHOCK TRAP", "BEEF TRAP" }));
		// Starts from the beef item already owned (2). Each won item, found in StoreItems[2] by
		// its upper-cased name, adds its pack Quantity to its ToolID's count.
		var owned = new Dictionary<string, int> { [beef] = 2 };                   // each item won is owned, by its pack's quantity
		foreach (var item in won.Select(w => PlayerInfo.StoreItems[2].First(i => i.Name.ToUpper() == w))) owned[item.ToolID] = owned.GetValueOrDefault(item.ToolID) + item.Quantity;
		Assert.Equal("gun_pistol(Clone)", Hand(results.CharacterPosition.GetChild(0).gameObject).GetChild(0).name);
		// The last field is MyPlace plus one here (0 gives 1), as in the race test below (1 gives
		// 2).
		Assert.Contains("Complete_Level,Hunt,Bayou,1250,3,1", Sent());

		TapOn("tocamp");
		Host.Frame();
		// Going to camp also clears GatorProfits and CurrentPlayLevel.
		Assert.Equal(("YourCamp", 0, ""), (Application.loadedLevelName, PlayerInfo.GatorProfits, PlayerInfo.CurrentPlayLevel));
		Application.Quit();
		// Quitting and booting again checks that the new totals and item counts were saved, not
		// only held in memory.
		Relaunch();
		Boot();
		Assert.Equal((1750, 2, 70, 2), (PlayerInfo.SwampBucks, PlayerInfo.Level, PlayerInfo.Experience, PlayerInfo.CajunCoins));
		Assert.All(owned, o => Assert.Equal(o.Value.ToString(), PlayerInfo.PlayerOwnedItems[o.Key]));
	}

	[Fact]
	public void AfterARaceTheTimeShowsProfitsDoubleForTenCoinsAndTheButtonsLeave()
	{
		BootScreens();
		Player(1, 0, 12);
		LeaveLevel("Race_Bayou", LevelType.Racing, 200, 30, 1);
		PlayerInfo.BestTime = "1:05.20";
		Open("ConfigureCharacter_Results", ResultsScene);
		Host.Run(3);
		// Bucks show 500 plus the 200 profits, giving 700.
		Assert.Equal(("1:05.20", "$200", 700), (results.BestTime_text.first_string, results.GatorProfits_Text.first_string, PlayerInfo.SwampBucks));
		Assert.Null(GameObject.Find("HuntingOnly"));

		TapOn("2x");
		TapOn("yes");
		Host.Run(1);
		// Doubling repeats the gain: profits 200 become 400, bucks 700 become 900 and XP 30
		// becomes 60. That stays under level 1's 100, so no level is gained. 10 of the 12 coins
		// are spent.
		Assert.Equal(("$400", "60", 900, 2, 60), (results.GatorProfits_Text.first_string, results.SwamperExperience_Text.first_string,
			PlayerInfo.SwampBucks, PlayerInfo.CajunCoins, PlayerInfo.Experience));
		// The 2x button is gone once it has been used.
		Assert.Null(GameObject.Find("2x"));
		Assert.Equal(new[] { "Complete_Level,Race,Bayou,200,0,2", "Ingame_Purchase,7,2x,0,10" }, Sent().Skip(1));

		TapOn("playagain");
		Host.Frame();
		// Play again reloads the level just left.
		Assert.Equal("Race_Bayou", Application.loadedLevelName);
		Relaunch();
		Boot();
		Assert.Equal((900, 2), (PlayerInfo.SwampBucks, PlayerInfo.CajunCoins));
	}

	[Fact]
	public void MapButtonLeavesForTheMap()
	{
		BootScreens();
		LeaveLevel("Hunt_Bayou", LevelType.GatorHunting, 0, 0, 0);
		Open("ConfigureCharacter_Results", ResultsScene);
		TapOn("tomap");
		Host.Frame();
		Assert.Equal("TheMap", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1, 0, 100, 2, 0, 2)]     // reaching the table's amount is a level
	[InlineData(1, 0, 700, 4, 100, 6)]   // three levels in one count (100, 200, 300), 2 coins each
	[InlineData(10, 990, 20, 11, 0, 2)]  // past the table's last level the bar empties
	public void XpCountsThroughTheExperienceTable(int level, int xp, int gained, int newLevel, int newXp, int coins)
	{
		BootScreens();
		// Worked number for the middle row: 700 XP pays 100, then 200, then 300, leaving 100 at
		// level 4 and 3 × 2 coins.
		Player(level, xp, 0);
		LeaveLevel("Hunt_Bayou", LevelType.GatorHunting, 0, gained, 0);
		Open("ConfigureCharacter_Results", ResultsScene);
		Host.Run(3);
		Assert.Equal((newLevel, newXp, coins), (PlayerInfo.Level, PlayerInfo.Experience, PlayerInfo.CajunCoins));
		// The saved values must match too, so the screen writes the new level and XP to DATA.
		DATA.GET("Level", out int savedLevel); DATA.GET("Experience", out int savedXp);
		Assert.Equal((newLevel, newXp), (savedLevel, savedXp));
	}

	[Theory]
	[InlineData(9, false)]
	[InlineData(10, true)]
	public void DoublingIsRefusedWithFewerThanTenCoins(int coins, bool doubled)
	{
		BootScreens();
		Player(1, 0, coins);
		LeaveLevel("Hunt_Bayou", LevelType.GatorHunting, 300, 0, 0);
		// Bucks start at 800 (500 plus 300 profits). A doubling adds 300 more, giving 1100, and
		// takes 10 coins.
		Open("ConfigureCharacter_Results", ResultsScene);
		Host.Run(3);
		TapOn("2x");
		Assert.Equal(0, purchase.position.x, 3);
		TapOn("yes");
		// Yes always sends Purchase back to -100. With too few coins, NotEnough comes to x 0
		// instead.
		Assert.Equal((-100f, doubled ? -100f : 0f), (purchase.position.x, notEnough.position.x));
		Assert.Equal((doubled ? 1100 : 800, doubled ? coins - 10 : coins), (PlayerInfo.SwampBucks, PlayerInfo.CajunCoins));
		if (doubled) return;
		TapOn("ok");
		// Ok parks NotEnough again.
		Assert.Equal(-100f, notEnough.position.x, 3);
	}
}
