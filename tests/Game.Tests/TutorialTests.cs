/*
 * These tests walk a player through the tutorial scene by scene. Launch boots the game, puts the
 * tutorial level into both memory and save data, and registers one builder method per scene name
 * with Host.Scene, so loading that scene runs the builder. Go starts a load through the kept
 * LoadingScreen and pumps frames. Every builder calls Cam first, so cam is always the current
 * scene's GUI camera, and TapOn aims through it. The fields tutorial and hunt are filled by their
 * builders and then read or poked by the tests. Each test acts through taps, typed text,
 * SendMessage or field changes, then checks the GUI text drawn (Shown) and the saved DATA,
 * relaunching when it needs to check what persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 6: the tutorial, level by level as Tutorial.Check_Level sends the player.
public class TutorialTests : Fresh
{
	/// <summary>
	/// Replaced by each scene build; TapOn projects through it, so it must belong to the current
	/// scene.
	/// </summary>
	Camera cam;
	Tutorial tutorial;
	/// <summary>
	/// Set by HuntScene. The hunt lesson test moves its boat and sets its state, bait taps and
	/// traps directly.
	/// </summary>
	GatorHunting_Controller hunt;

	// A launch at a tutorial level: the boot scene's objects, the kept loading screen and store listener,
	// the GUI skin's text styles, and the scenes the tutorial walks through.
	void Launch(int level = 0)
	{
		Boot();
		// Six empty styles are provided so that code indexing the skin's custom styles finds
		// entries.
		PlayerInfo.m.m_Skin.customStyles = Enumerable.Range(0, 6).Select(i => new GUIStyle()).ToArray();
		// Level 0 leaves whatever the boot loaded. Any other level is written both to PlayerInfo
		// and to the save.
		if (level > 0) { PlayerInfo.Tutorial_Level = level; DATA.SET("Tutorial_Level", level); }
		new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		new GameObject("StoreKitListener").AddComponent<StoreKitListener>();
		Host.Scene("Tutorial", TutorialScene);
		Host.Scene("ConfigureCharacter_Tutorial", CharacterScene);
		Host.Scene("Tutorial_Hunt_SwampersTest", HuntScene);
		Host.Scene("YourCamp", CampScene);
		Host.Scene("Store", StoreScene);
		Host.Scene("MainMenu", MenuScene);
		// One frame lets the loading screen and the store listener start before any scene is
		// loaded.
		Host.Frame();
	}
	void Go(string scene, int frames = 3) { LoadingScreen.m.LoadingBegins(scene, true); Host.Frames(frames); }

	// --- scene building: what the Unity scenes hold, as plainly as the scripts need ---
	static T Make<T>(string name, Action<T> set, Transform parent = null) where T : Component
	{
		// Created inactive so that set can fill the component before its start-up runs on
		// activation.
		var g = new GameObject(name) { active = false };
		g.transform.parent = parent;
		var c = g.AddComponent<T>(); set(c); g.active = true; return c;
	}
	static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, bool box = false, bool on = true)
	{
		var g = new GameObject(name);
		g.transform.parent = parent; g.transform.localPosition = new Vector3(x, y, 0); g.layer = 10;
		// Only objects given a collider can be hit by a tap.
		if (box) g.AddComponent<BoxCollider>();
		g.active = on;
		return g;
	}
	/// <summary>
	/// An orthographic camera at z = −10 looks at the z = 0 plane where Obj places things, so
	/// WorldToScreenPoint gives a usable tap point.
	/// </summary>
	void Cam() { cam = Obj("GUI Camera").AddComponent<Camera>(); cam.orthographic = true; cam.transform.position = new Vector3(0, 0, -10); }
	ScrollText Text(Transform parent = null, string s = "")
	{
		var t = Obj("Text", 0, 0, parent).AddComponent<ScrollText>();
		t.mainCamera = cam; t.first_string = s;
		// The text's corner markers sit at (−2,1) and (2,−1) from the text itself.
		t.m_Sphere_topleft = Obj("tl", -2, 1, t.transform).transform;
		t.m_Sphere_bottomright = Obj("br", 2, -1, t.transform).transform;
		return t;
	}
	// A tutorial popup: its manager with one popup whose text is the given one.
	Tutorial_Popup_Manager Pop(string text)
	{
		var m = Obj(text).AddComponent<Tutorial_Popup_Manager>();
		var p = Obj("Popup", 0, 0, m.transform).AddComponent<Tutorial_Popup>();
		p.m_ScrollTexts = new[] { Text(p.transform, text) };
		m.m_Camera = cam; m.Tutorial_Popups = new[] { p.gameObject };
		return m;
	}
	/// <summary>
	/// Uses reflection to give every public Tutorial_Popup_Manager field a popup whose text is the
	/// field's name. This is why Shown lists names such as "Initial_Popup" and "Select_A_Trap".
	/// </summary>
	void Pops(object o) { foreach (var f in o.GetType().GetFields().Where(f => f.FieldType == typeof(Tutorial_Popup_Manager))) f.SetValue(o, Pop(f.Name)); }
	/// <summary>
	/// Finds the object by name, so the name must be unique and the object active.
	/// </summary>
	void TapOn(string name) { var p = cam.WorldToScreenPoint(GameObject.Find(name).transform.position); Host.Tap(p.x, p.y); }
	static void TapAside() { Host.Tap(2, 2); }
	static List<string> Shown => Host.GUIDrawn;

	void TutorialScene()
	{
		Cam();
		// Two comics: the tests expect Comic1 on the way to the hunt and Comic2 after it.
		tutorial = Make<Tutorial>("Tutorial", t => t.Comic_Screens = new[] { Host.Prefab(new GameObject("Comic1")), Host.Prefab(new GameObject("Comic2")) });
	}
	void CharacterScene()
	{
		Cam();
		var option = Host.Prefab(new GameObject("Option", typeof(tk2dSprite)));
		Make<ConfigureCharacter_Tutorial>("ConfigureCharacter", c =>
		{
			c.GUI_Camera_one = c.GUI_Camera_two = cam; c.Option_Prefab = option;
			c.CharacterPosition = Obj("CharacterPosition").transform; c.Selector = Obj("Selector").transform;
			c.button_info = new Button_Info[0]; c.translator = new[] { 0, 0, 0, 7, 3, 0, 2 };   // heads, skin and sex: their places in the config
			c.NameText = Text();
			// The refusal popup parts start hidden; a rejected name shows them, and tapping ok_off
			// hides them again.
			c.Popup_Background = Obj("Popup", 0, 0, null, false, false);
			c.Popup_Text = Text().gameObject; c.Popup_Text.active = false;
			c.Popup_OK_Text = Obj("OK", 0, 3, null, false, false);
			c.Popup_OK_Off = Obj("ok_off", 0, 3, null, true, false); c.Popup_OK_On = Obj("ok_on", 0, 3, null, true, false);
		});
		Obj("editname", -3, -3, null, true); Obj("complete_off", 3, -3, null, true);
	}
	void HuntScene()
	{
		Cam();
		// The hunt's controller: its own running is the hunt's job; here it holds what the lesson reads,
		// set below as the hunt sets it while the player plays.
		var g = new GameObject("GatorHunting") { active = false };
		hunt = g.AddComponent<GatorHunting_Controller>();
		hunt.playerBoat = new GameObject("Boat") { active = false }.AddComponent<Boat_Controller>();
		// The trap zone is at x = 20. The lesson test moves the boat to 15 and then 18 to see the
		// popup change as the boat gets closer.
		hunt.trapTriggers = new[] { Obj("TrapZone", 20) };
		// The bait sprites carry ids 40 and 41, starting at firstBaitID. The lesson test expects
		// tapping 41 to advance the popups and tapping 40 not to.
		hunt.firstBaitID = 40;
		hunt.baitSprites = new[] { 40, 41 }.Select(i => { var s = Obj("Bait").AddComponent<tk2dSprite>(); s.spriteId = i; return s.gameObject; }).ToArray();
		// Two empty slots; the lesson test later fills slot 1 with a gator trap.
		hunt.traps = new trapGator[2];
		Make<Tutorial_Hunt>("Tutorial_Hunt", h => { h.Gator_Hunting_Controller = hunt; Pops(h); });
	}
	void CampScene()
	{
		Cam();
		Make<INPUT>("INPUT", i => i.m_Camera = cam);
		Make<ConfigureCamp>("ConfigureCamp", c => c.GUI_Camera_one = cam);
		Make<Tutorial_Camp>("Tutorial_Camp", t =>
		{
			// These two popups are shown one after the other, each advanced by a tap.
			t.tutorial_popups = new[] { Pop("This is your camp"), Pop("Here is your boat") };
			t.Coins_Given = Pop(""); t.Tap_To_Continue = Pop("Tap to continue");
		});
	}
	void StoreScene()
	{
		Cam();
		Make<INPUT>("INPUT", i => i.m_Camera = cam);
		var lesson = Make<Tutorial_Store>("Tutorial_Store", Pops);
		var item = Host.Prefab(Obj("Item", 0, 0, null, true));
		item.transform.position = new Vector3(0, 0, -3);
		item.AddComponent<MeshRenderer>(); item.AddComponent<tk2dSprite>();
		// The store stays inactive until all its fields are set, and is activated on the last line
		// of the method.
		var g = new GameObject("Store") { active = false };
		var info = Obj("ItemInfo", 50, -3, g.transform).AddComponent<ItemInfoPopup>();
		info.icon = info.gameObject.AddComponent<tk2dSprite>();
		info.item_name = Text(info.transform); info.item_stats = Text(info.transform); info.item_tooltip = Text(info.transform);
		Obj("purchase", 0, 0, info.transform, true).AddComponent<Report_Button>();
		var store = g.AddComponent<Store_Carousel>();
		store.GUI_Camera = cam; store.Store_Item_Prefab = item; store.item_info_popup = info; store.tutorial_store = lesson;
		// Tabs sit at x = −6 + 1.5·i on y = 4, so traps (i = 2) is at x = −3.
		store.tab_info = new[] { "boats", "camp", "traps" }.Select((n, i) => new Button_Info { name = n, on = Obj(n + "_on", -6 + 1.5f * i, 4, null, true), off = Obj(n + "_off", -6 + 1.5f * i, 4, null, true) }).ToArray();
		store.Item_Name = Text(); store.Item_Description = Text();
		store.TabCover = Obj("TabCover");
		store.Caching_Text = Obj("Caching").AddComponent<tk2dTextMesh>();
		store.Coin_Button = Obj("coins", 6, -4, null, true).AddComponent<Report_Button>();
		store.Other_Button = Obj("other", 6, -4, null, true).AddComponent<Report_Button>();
		g.active = true;
	}
	void MenuScene()
	{
		Cam();
		Make<INPUT>("INPUT", i => i.m_Camera = cam);
		var menu = Make<GUIControls_MainMenu>("MainMenu", m => { });
		Obj("Play", 0, 0, menu.transform, true).AddComponent<Report_Button>();
	}

	// --- one test a step ---

	[Fact]
	public void NewPlayerNamesTheFirstCharacterThroughTheKeyboard()
	{
		Launch();
		Go("Tutorial", 8);
		Assert.Equal(new[] { "Tutorial", "ConfigureCharacter_Tutorial" }, Host.LoadedScenes);
		Assert.Contains("YOUR NAME HERE", Shown);

		TapOn("editname");
		Host.TypeText("bob 42 smith"); Host.Frame();
		// The same text is typed twice, the second time with the extra flag, and a frame follows
		// each; the name shows only after both.
		Host.TypeText("bob 42 smith", true); Host.Frame();
		// Digits and spaces are dropped and letters uppercased: "bob 42 smith" becomes "BOBSMITH".
		Assert.Contains("BOBSMITH", Shown);

		TapOn("complete_off"); Host.Frames(3);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("Comic1(Clone)"));
		// The relaunch checks that the name was saved, not just held in memory.
		Relaunch(); Boot();
		Assert.Equal("BOBSMITH", PlayerInfo.CharacterNames[0]);
	}

	[Fact]
	public void ComicsLeadToTheHuntLessonAndThenToCamp()
	{
		Launch(1);
		Go("Tutorial");
		Assert.Equal("Comic1(Clone)", tutorial.transform.GetChild(0).name);
		tutorial.SendMessage("Comic_Finished");          // the comic's last page ends it
		Host.Frames(2);
		Assert.Equal("Tutorial_Hunt_SwampersTest", Application.loadedLevelName);

		DATA.GET("Tutorial_Level", out int level);
		Assert.Equal(2, level);
		PlayerInfo.Tutorial_Level = 3;                     // the hunt's results screen steps on past the hunt
		Go("Tutorial");
		Assert.Equal("Comic2(Clone)", tutorial.transform.GetChild(0).name);
		tutorial.SendMessage("Comic_Finished");
		Host.Frames(2);
		Assert.Equal("YourCamp", Application.loadedLevelName);
		DATA.GET("Tutorial_Level", out level);
		Assert.Equal(5, level);
	}

	[Fact]
	public void HuntLessonPopupsFollowTheTrapTheBaitAndTheGator()
	{
		Launch(2);
		Go("Tutorial");
		Assert.Equal("Tutorial_Hunt_SwampersTest", Application.loadedLevelName);
		LoadingScreen.m.LoadingFinished();                 // the hunt is ready
		Host.Frames(2);
		Assert.Contains("Initial_Popup", Shown);
		// Three seconds after the first popup, the trap-finding popup appears.
		Host.Run(3);
		Assert.Contains("Find_A_Trap_Location", Shown);

		void Boat(float x) { hunt.playerBoat.transform.position = new Vector3(x, 0, 0); Host.Frames(2); }
		Boat(15);
		Assert.Equal(new[] { "Initial_Popup", "Go_To_Trap_Location" }, Shown);
		Boat(18);
		Assert.Contains("Tap_On_Symbol", Shown);
		// The trap popup stays up after the first bait sprite is tapped and gives way only when
		// the second is tapped.
		hunt.m_GameState = GameState.ChoosingBait; Host.Frames(2);
		Assert.Contains("Select_A_Trap", Shown);
		hunt.tapObj = hunt.baitSprites[0]; Host.Frames(2);
		Assert.Contains("Select_A_Trap", Shown);
		hunt.tapObj = hunt.baitSprites[1]; Host.Frames(2);
		Assert.Contains("Find_More_Locations", Shown);
		Assert.DoesNotContain("Select_A_Trap", Shown);
		Host.Run(5);
		Assert.Empty(Shown);

		var gator = new GameObject("Gator") { active = false };
		var script = gator.AddComponent<gatorScript>();
		gator.transform.position = new Vector3(40, 0, 0);
		// Filling trap slot 1 with a caught gator and an arrow switches the lesson to following
		// the arrow. The boat at 38 is near the gator at 40, which brings up the shoot popup.
		hunt.traps[1] = new trapGator { gatorType = gatorTypes.normal, trapState = trapStatesEnum.myGator, mainObj = gator, spriteArrow = Obj("Arrow") };
		hunt.traps[1].spriteArrow.AddComponent<tk2dSprite>();
		Host.Frames(2);
		Assert.Equal(new[] { "Follow_Arrow" }, Shown);
		Boat(38);
		Assert.Equal(new[] { "Shoot_Gator" }, Shown);
		script.state = gatorScript.gatorStates.died; Host.Frames(2);
		Assert.Equal(new[] { "Tap_Gator" }, Shown);
		// Tapping the trap's arrow sprite after the gator dies moves on, and then two popups
		// follow three seconds apart before the screen clears.
		hunt.tapObj = hunt.traps[1].spriteArrow; Host.Frames(2);
		Assert.Equal(new[] { "More_Traps" }, Shown);
		Host.Run(3);
		Assert.Equal(new[] { "More_Gators" }, Shown);
		Host.Run(3);
		Assert.Empty(Shown);
	}

	[Fact]
	public void CampLessonGivesTheStartingCoinsAndRestoresPurchases()
	{
		// On arrival the coins reset to 0 and the game pauses. Two taps bring the coin popup, and
		// 1.2 s later the 5 coins are given and the game resumes.
		Launch(5);
		PlayerInfo.CajunCoins = 3;
		DATA.SET("transactions", "|1:16e9cfc4-9e7c-40ef-a888-b6ba4f47b97b,1");   // a coin sack bought before
		Go("YourCamp", 5);
		Assert.Equal((0, true), (PlayerInfo.CajunCoins, PlayerInfo.PAUSED));
		Assert.Equal(new[] { "This is your camp" }, Shown);
		TapAside();
		Assert.Equal(new[] { "Here is your boat" }, Shown);
		TapAside();
		Assert.Contains("We've given you 5 Cajun Coins to spend in the store.", Shown);
		Host.Run(1.2f);
		Assert.Equal(5, PlayerInfo.CajunCoins);
		Assert.Contains("Tap to continue", Shown);
		Assert.False(PlayerInfo.PAUSED);

		GameObject.Find("Tutorial_Camp").SendMessage("Final_Tap");   // the player taps to continue
		Host.Frames(2);
		Assert.Equal(55, PlayerInfo.CajunCoins);
		Assert.Equal("Store", Application.loadedLevelName);
	}

	/// <summary>
	/// Buying the trap brings the coins from 5 down to 2. Tapping aside clears "Done", and the
	/// tutorial's end is queued as the last held event.
	/// </summary>
	[Fact]
	public void StoreLessonBuysATrapAndEndsTheTutorial()
	{
		Launch(5);
		PlayerInfo.CajunCoins = 5;
		Go("Store", 20);
		Assert.Contains("Trap_Tab", Shown);
		TapOn("traps_off"); Host.Frames(20);
		Assert.Contains("Tap_Trap_Icon", Shown);
		TapOn("2-7");
		Assert.Contains("Buy_Trap", Shown);
		Assert.Contains("Beef Trap", Shown);
		TapOn("purchase"); Host.Frames(4);
		Assert.Contains("Done", Shown);
		Assert.Equal(2, PlayerInfo.CajunCoins);
		TapAside(); Host.Frames(2);
		Assert.DoesNotContain("Done", Shown);

		Assert.Equal("Tutorial_Finished", HeldEvents().Last());
		Relaunch(); Boot();
		// After a relaunch the level is one past MAX_TUTORIAL, and the bought item is saved as
		// owned.
		Assert.Equal(PlayerInfo.MAX_TUTORIAL + 1, PlayerInfo.Tutorial_Level);
		Assert.Equal("5", PlayerInfo.PlayerOwnedItems["00000002-0000-0000-0000-000000000007"]);
	}
	// The analytics events KONTAGENT holds until the Metrics object runs (none here: nothing leaves the machine).
	static List<string> HeldEvents() { return (List<string>)typeof(KONTAGENT).GetField("waiting", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }

	[Fact]
	public void PlayAfterTheTutorialGoesToCamp()
	{
		// A level past MAX_TUTORIAL means Play skips the lessons.
		Launch(PlayerInfo.MAX_TUTORIAL + 1);
		Go("MainMenu");
		TapOn("Play"); Host.Frames(2);
		Assert.Equal("YourCamp", Application.loadedLevelName);
	}

	[Fact]
	public void HeadTappedAfterTheCharacterGeneratorCameLateIsKept()
	{
		Launch();
		Host.Resource("CharacterElements", Host.Prefab(new GameObject("not loaded yet")));   // the generator's catalogue
		Go("ConfigureCharacter_Tutorial");
		Host.Run(11);                                       // the screen gives up waiting after ten seconds
		// Removed after the wait so later loads no longer find the catalogue.
		Host.ResourceObjects.Remove("CharacterElements");
		Assert.Contains("YOUR NAME HERE", Shown);
		// The head option has no collider of its own, so one is added to make the tap land. The
		// tap equips slot 3 as "1" and saves "|head2" at the end of the owned-characters string.
		GameObject.Find("3-1-head2").AddComponent<BoxCollider>().size = Vector3.one * 0.25f;
		TapOn("3-1-head2");
		Assert.Equal("1", PlayerInfo.PlayerEquippedItems[3]);
		DATA.GET("PlayerOwnedCharacters", out string saved);
		Assert.EndsWith("|head2", saved);
	}

	// --- rules ---

	[Theory]
	[InlineData("gator", "GATOR")]
	[InlineData("abcdefghijklmnop", "ABCDEFGHIJKL")]
	[InlineData("a1b2c3d4e5f6g7h8", "ABCDEF")]
	[InlineData("Zoé-Bob", "ZOBOB")]
	public void NameKeepsLettersOfTheFirstTwelveTypedCharacters(string typed, string name)
	{
		Launch();
		Go("ConfigureCharacter_Tutorial");
		TapOn("editname");
		Host.TypeText(typed); Host.Frame();
		Host.TypeText(typed, true); Host.Frame();
		TapOn("complete_off"); Host.Frames(2);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		DATA.GET("CharacterNames", out string names);
		Assert.Equal(name, names);
	}

	/// <summary>
	/// null means the name field is never tapped. Both "" and "42!?" have no letters left, so the
	/// length message shows. The level stays 0, the scene stays, and OK restores the field's text.
	/// </summary>
	[Theory]
	[InlineData(null, "Please enter a name to finish.")]
	[InlineData("", "Your character name must be at least 1 character long.")]
	[InlineData("42!?", "Your character name must be at least 1 character long.")]
	public void EmptyOrBadNameIsRefused(string typed, string message)
	{
		Launch();
		Go("ConfigureCharacter_Tutorial");
		if (typed != null) { TapOn("editname"); Host.TypeText(typed); Host.Frame(); Host.TypeText(typed, true); Host.Frame(); }
		TapOn("complete_off"); Host.Frames(2);
		Assert.Equal(new[] { message }, Shown);
		Assert.Equal(0, PlayerInfo.Tutorial_Level);
		Assert.Equal("ConfigureCharacter_Tutorial", Application.loadedLevelName);
		TapOn("ok_off");
		Assert.Equal(new[] { typed == null ? "YOUR NAME HERE" : "" }, Shown);
	}

	/// <summary>
	/// Level 4 is sent to camp and saved as 5. Levels 0, 2, 5 and 7 keep their saved value.
	/// </summary>
	[Theory]
	[InlineData(0, "ConfigureCharacter_Tutorial", 0)]
	[InlineData(2, "Tutorial_Hunt_SwampersTest", 2)]
	[InlineData(4, "YourCamp", 5)]
	[InlineData(5, "YourCamp", 5)]
	[InlineData(7, "YourCamp", 7)]
	public void EachTutorialLevelGoesToItsScene(int level, string scene, int saved)
	{
		Launch(level);
		Go("Tutorial");
		Assert.Equal(scene, Application.loadedLevelName);
		DATA.GET("Tutorial_Level", out int now);
		Assert.Equal(saved, now);
	}

	[Fact]
	public void AfterTheTutorialCampAndStoreGiveNoLessons()
	{
		Launch(PlayerInfo.MAX_TUTORIAL + 1);
		PlayerInfo.CajunCoins = 3;
		Go("YourCamp", 6);
		Assert.Equal(3, PlayerInfo.CajunCoins);
		Assert.Empty(Shown);
		Go("Store", 20);
		Assert.DoesNotContain("Trap_Tab", Shown);
	}
}
