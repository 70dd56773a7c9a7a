/*
 * Tests of the game's start: boot and save loading, the splash and loading screens, the main menu,
 * options, music and sounds. StartScenes rebuilds each scene's objects in code. Tests register
 * those builders with Host.Scene so that Application.LoadLevel runs them. They then drive taps,
 * touches and keys through Host in screen coordinates and advance time with Host.Frame or
 * Host.Run. BootObjects reads MetricsUrl, and SplashScene fills Splashes so tests can check which
 * splash is up. StartAtMainMenu registers its scenes before it loads the first one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The start's scenes as the Unity scenes hold them. Screen 960x640 seen by an orthographic camera of size 320
// at the origin: world (x, y) shows at screen (x + 480, y + 320).
public abstract class StartScenes : Fresh
{
	/// <summary>
	/// BootObjects adds a Metrics object only when this is non-null, so it must be set before the
	/// boot scene is built.
	/// </summary>
	protected string MetricsUrl;
	/// <summary>
	/// Each SplashScene build replaces this, so after a reset it holds the new scene's splashes
	/// rather than the first launch's.
	/// </summary>
	protected GameObject[] Splashes;

	/// <summary>
	/// Turns the named object's world position into a screen tap: a button at (300, -250) is tapped
	/// at screen (780, 70).
	/// </summary>
	protected static void TapAt(string name) { var p = GameObject.Find(name).transform.position; Host.Tap(p.x + 480, p.y + 320); }
	/// <summary>
	/// Runs a frame after each phase, so a Began, Moved, Ended sequence reaches the scripts one
	/// frame per phase.
	/// </summary>
	protected static void TouchAt(float x, float y, TouchPhase phase) { Host.Touch(x + 480, y + 320, phase); Host.Frame(); }
	/// <summary>
	/// Objects start inactive so their components can be given fields before the object is switched
	/// on with active = true.
	/// </summary>
	protected static GameObject Inactive(string name) { var g = new GameObject(name); g.active = false; return g; }

	// The boot scene's data objects: DATA, Sound and Music kept under PlayerInformation; Metrics when an address is given.
	protected void BootObjects()
	{
		var pi = Boot();
		GameObject.Find("DATA").transform.parent = pi.transform;
		// The sound manager is kept under PlayerInformation along with DATA and Music.
		Sound.m.transform.parent = pi.transform;
		// Both clips last 0.5 s, which is why a one-shot's sound object is gone after 0.7 s in the
		// sound test.
		foreach (var n in new[] { "MenuSelect", "ui_upgrade_1" }) Sound.m.Sound_Infos.Add(new SoundInfo { Name = n, Clip = Host.NewAudioClip(n, 0.5f) });
		var music = Inactive("Music");
		music.transform.parent = pi.transform;
		var m = music.AddComponent<Music>();
		m.m_AudioSource = music.AddComponent<AudioSource>();
		// Menu covers the splash, menu, options and about levels, and Swamp covers camp and
		// tutorial. A level in neither list, such as GatorHunting, plays no music.
		m.Music_Infos = new[] { Track("Menu", "SplashScreens", "MainMenu", "Options", "About"), Track("Swamp", "YourCamp", "Tutorial") };
		// Music is switched on only after its source and tracks are set.
		music.active = true;
		if (MetricsUrl != null) new GameObject("Metrics").AddComponent<Metrics>().URL = MetricsUrl;
	}
	/// <summary>
	/// Each track clip lasts 60 s.
	/// </summary>
	static MusicInfo Track(string name, params string[] levels) { return new MusicInfo { Name = name, m_AudioClip = Host.NewAudioClip(name, 60), LevelNames = levels }; }

	// The first scene: the data objects, two splash screens and the loading screen prefab.
	protected void SplashScene()
	{
		BootObjects();
		Splashes = new[] { Inactive("Splash1"), Inactive("Splash2") };
		var loading = Inactive("LoadingScreen");
		loading.AddComponent<LoadingScreen>();
		new GameObject("Overlay").transform.parent = loading.transform;
		Host.Prefab(loading).active = true;
		var splash = Inactive("SplashScreens").AddComponent<SplashScreens>();
		splash.Splash_Screens = Splashes;
		splash.LoadingScreen_Prefab = loading;
		splash.gameObject.active = true;
	}

	protected static Camera GuiCamera()
	{
		// The MainCamera tag lets Camera.main find this camera. At z -10 it looks at the z 0 plane
		// where every child is placed.
		var g = new GameObject("GUI Camera") { tag = "MainCamera" };
		g.transform.position = new Vector3(0, 0, -10);
		var c = g.AddComponent<Camera>();
		// Half of the 640-pixel screen height is 320 units, so one world unit is one pixel and
		// world (0, 0) falls at the screen centre (480, 320).
		c.orthographic = true; c.orthographicSize = 320;
		g.AddComponent<INPUT>();
		return c;
	}

	/// <summary>
	/// Places the object at world (x, y) on layer 10. A positive w adds a collider w wide and 60
	/// high, while a w of 0 leaves a marker with no collider.
	/// </summary>
	protected static Transform Child(GameObject parent, string name, float x, float y, float w = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.position = new Vector3(x, y, 0);
		g.layer = 10;
		if (w > 0) g.AddComponent<BoxCollider>().size = new Vector3(w, 60, 1);
		return g.transform;
	}
	/// <summary>
	/// Every button is 200 wide, so a tap within 100 of its x hits it.
	/// </summary>
	protected static Report_Button Button(GameObject parent, string name, float x, float y) { return Child(parent, name, x, y, 200).gameObject.AddComponent<Report_Button>(); }

	protected static void MainMenuScene()
	{
		GuiCamera();
		var menu = Inactive("MainMenu");
		menu.AddComponent<GUIControls_MainMenu>();
		// At 100-unit spacing with 60-high colliders, the three stacked menu buttons do not
		// overlap.
		Button(menu, "Play", 0, 100); Button(menu, "Options", 0, 0); Button(menu, "About", 0, -100); Button(menu, "facebook", 300, -250);
		var social = Inactive("SocialNetworkListener").AddComponent<SocialNetworkListener>();
		social.Popup_Background = new GameObject("Popup");
		social.Popup_Text = new GameObject("Popup Text").AddComponent<tk2dTextMesh>();
		// The listener is handed the facebook button found by name, so the buttons must exist
		// before this line.
		social.Facebook_Button = GameObject.Find("facebook");
		social.gameObject.active = true;
		menu.active = true;
	}

	// Options: exit, reset and dual sticks buttons, the music bar at y 0 and the sound bar at y -150 (x -100 to 100).
	protected static Options OptionsScene()
	{
		var cam = GuiCamera();
		var g = Inactive("Options");
		var o = g.AddComponent<Options>();
		o.GUI_Camera = cam;
		o.Version_Number = new GameObject("Version").AddComponent<tk2dTextMesh>();
		Button(g, "exit", -300, 250); Button(g, "reset", 300, 250);
		o.Dualsticks = Button(g, "dualsticks", 0, 150);
		// A toggle button with on and off children; the options test checks the on child after a
		// relaunch.
		o.Dualsticks.toggle = true;
		o.Dualsticks.on = Child(o.Dualsticks.gameObject, "on", 0, 150).gameObject;
		o.Dualsticks.off = Child(o.Dualsticks.gameObject, "off", 0, 150).gameObject;
		// ml and mr are the bar's ends at x -100 and 100, ms is the slider and mbar is the
		// 200-wide touch target. The slider is built at 0 and is later found at the saved level's
		// spot, -50 for 0.25.
		var mb = Child(g, "MusicBar", 0, 0).gameObject.AddComponent<Music_FloatBar>();
		(mb.GUI_Camera, mb.Left, mb.Right, mb.Slider, mb.m_Bar) = (cam, Child(g, "ml", -100, 0), Child(g, "mr", 100, 0), Child(g, "ms", 0, 0), Child(g, "mbar", 0, 0, 200));
		// The sound bar uses the same layout at y -150.
		var sb = Child(g, "SoundBar", 0, -150).gameObject.AddComponent<Sound_FloatBar>();
		(sb.GUI_Camera, sb.Left, sb.Right, sb.Slider, sb.m_Bar) = (cam, Child(g, "sl", -100, -150), Child(g, "sr", 100, -150), Child(g, "ss", 0, -150), Child(g, "sbar", 0, -150, 200));
		g.active = true;
		return o;
	}

	// A launch from the first scene, tapping through both splash screens to the main menu.
	protected void StartAtMainMenu()
	{
		// Builders must be registered before LoadLevel, because the load runs the builder for its
		// scene name.
		Host.Scene("SplashScreens", SplashScene);
		Host.Scene("MainMenu", MainMenuScene);
		Host.Scene("Options", () => OptionsScene());
		Application.LoadLevel("SplashScreens");
		Host.Frame();
		// Each tap at the screen centre ends one splash screen. The final frame lets the loading
		// screen bring up the main menu.
		Host.Tap(480, 320); Host.Tap(480, 320); Host.Frame();
	}

	/// <summary>
	/// Matches any log line so far. A test that needs only a later boot to count clears
	/// Host.LogLines first.
	/// </summary>
	protected static bool NewPlayerStarted() { return Host.LogLines.Any(l => l.EndsWith("starting new player")); }
}

public class StartTests : StartScenes
{
	/// <summary>
	/// The first boot finds no save and makes a new player: level 1, no coins, 500 bucks, tutorial
	/// 0, the last boat of tab 0 and three camp buildings. The 40 coins saved here come back on the
	/// next boot, and no new player is logged.
	/// </summary>
	[Fact]
	public void BootMakesANewPlayerFromTheGameDataWhomTheNextLaunchFinds()
	{
		Boot();
		Assert.True(NewPlayerStarted());
		Assert.Equal((1, 0, 500, 0), (PlayerInfo.Level, PlayerInfo.CajunCoins, PlayerInfo.SwampBucks, PlayerInfo.Tutorial_Level));
		Assert.Equal(PlayerInfo.StoreItems[0].Count - 1, PlayerInfo.CurrentBoatIndex);
		Assert.Equal(new[] { "House", "Shop", "Dock" }, PlayerInfo.Camp_Buildings.Keys);
		DATA.SET("CajunCoins", 40);
		DATA.SaveData();

		Relaunch();
		Boot();
		Assert.False(NewPlayerStarted());
		Assert.Equal((1, 40, 500), (PlayerInfo.Level, PlayerInfo.CajunCoins, PlayerInfo.SwampBucks));
		Assert.Equal("YOUR NAME HERE", PlayerInfo.CharacterNames[0]);
	}

	/// <summary>
	/// A save marked version 1 that holds one owned item. Boot keeps its values, adds the three
	/// camp buildings at level 0, appends two more owned items to the saved string and marks the
	/// save as version 2.
	/// </summary>
	[Fact]
	public void AVersion1SaveGetsTheCampBuildingsAndTheTwoNewItems()
	{
		new GameObject("DATA").AddComponent<DATA>();
		DATA.SET("current_version", 1); DATA.SET("Level", 4); DATA.SET("SwampBucks", 120); DATA.SET("CajunCoins", 7); DATA.SET("Tutorial_Level", 7);
		DATA.SET("PlayerOwnedItems", "816da1e9-53c1-49e7-8b34-117a821c113c:1,0,2,0,0|");
		DATA.SET("PlayerEquippedItems", "0:3:0:0:0,-1,-1,-1,-1,-1:0:0:0:0:0:0");
		DATA.SET("PlayerOwnedCharacters", PlayerInfo.DefaultCharacterConfig); DATA.SET("CharacterNames", "BOB");
		DATA.SaveData();
		Relaunch();

		Boot();
		Assert.False(NewPlayerStarted());
		Assert.Equal((4, 120, 7, 7), (PlayerInfo.Level, PlayerInfo.SwampBucks, PlayerInfo.CajunCoins, PlayerInfo.Tutorial_Level));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { "House", "Shop", "Dock" }.Select(b => PlayerInfo.Camp_Buildings[b]));
		Assert.Equal("1,0,2,0,0", PlayerInfo.PlayerOwnedItems["816da1e9-53c1-49e7-8b34-117a821c113c"]);
		DATA.GET("PlayerOwnedItems", out string owned);
		Assert.Contains("631b0dfc-f456-4b5d-bb32-10ce59672215:1|9f3703ae-aa36-45e0-968d-1aff8280a2ca:1|", owned);
		DATA.GET("current_version", out int version);
		Assert.Equal(2, version);
	}

	/// <summary>
	/// The first splash is still up at 9.9 s and gone at 10.1 s. A touch ends the second splash.
	/// The loading screen and its Overlay then show for one frame, and after that the main menu's
	/// Play button exists.
	/// </summary>
	[Fact]
	public void SplashScreensEndByDelayOrTapThenTheLoadingScreenBringsTheMainMenu()
	{
		Host.Scene("SplashScreens", SplashScene);
		Host.Scene("MainMenu", MainMenuScene);
		Application.LoadLevel("SplashScreens");
		Host.Frame();
		Host.Run(9.9f);
		Assert.True(Splashes[0].active);
		Host.Run(0.2f);
		Assert.Equal((false, true), (Splashes[0].active, Splashes[1].active));

		Host.Touch(480, 320, TouchPhase.Began);
		Host.Frame();
		Assert.Equal(new[] { "SplashScreens", "MainMenu" }, Host.LoadedScenes);
		Assert.True(LoadingScreen.ENABLED);
		Assert.True(GameObject.Find("Overlay").active);
		Host.Frame();
		Assert.False(LoadingScreen.ENABLED);
		Assert.NotNull(GameObject.Find("Play"));
	}

	/// <summary>
	/// LoadingBegins with true keeps the loading screen up after the scene loads. A tap on
	/// dualsticks is ignored until LoadingFinished closes it.
	/// </summary>
	[Fact]
	public void TheLoadingScreenBlocksTouchesUntilTheSceneIsReady()
	{
		StartAtMainMenu();
		LoadingScreen.m.LoadingBegins("Options", true);
		Host.Frame();
		Assert.Equal("Options", Application.loadedLevelName);
		TapAt("dualsticks");
		Assert.False(PlayerInfo.DUALSTICKS);

		LoadingScreen.m.LoadingFinished();
		Host.Frame();
		Assert.False(LoadingScreen.ENABLED);
		TapAt("dualsticks");
		Assert.True(PlayerInfo.DUALSTICKS);
	}

	/// <summary>
	/// Tutorial levels 0 and 6 send Play to Tutorial, and 7 sends it to YourCamp. Only Play keeps
	/// the loading screen waiting, and every button plays MenuSelect.
	/// </summary>
	[Theory]
	[InlineData("Play", 0, "Tutorial", true)]
	[InlineData("Play", 6, "Tutorial", true)]
	[InlineData("Play", 7, "YourCamp", true)]
	[InlineData("Options", 0, "Options", false)]
	[InlineData("About", 0, "About", false)]
	public void MainMenuButtonsLoadTheirScene(string button, int tutorial, string scene, bool waitsForScene)
	{
		StartAtMainMenu();
		// An empty builder, so the target level can load.
		Host.Scene(scene, () => { });
		PlayerInfo.Tutorial_Level = tutorial;
		TapAt(button);
		Host.Frame();
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(waitsForScene, LoadingScreen.ENABLED);
		Assert.Contains(Host.Played, p => p.clip.name == "MenuSelect");
	}

	/// <summary>
	/// Without sign-in the popup reports failure. Once signed in, place 0 with 120 profits is
	/// posted as 1st place with 120 bucks, and the facebook button is destroyed.
	/// </summary>
	[Fact]
	public void FacebookSignsInFirstThenPostsTheScore()
	{
		StartAtMainMenu();
		TapAt("facebook");
		Assert.Equal("FACEBOOK LOGIN FAILED", GameObject.Find("Popup Text").GetComponent<tk2dTextMesh>().text);

		FacebookAndroid.TestSignsIn = true;
		(PlayerInfo.CurrentPlayLevel, PlayerInfo.MyPlace, PlayerInfo.GatorProfits) = ("Hunt_Bayou", 0, 120);
		TapAt("facebook");
		Host.Frame();
		Assert.Contains(Host.LogLines, l => l.Contains("I just got 1st place and earned 120 Swamp Bucks in "));
		Assert.Null(GameObject.Find("facebook"));
	}

	/// <summary>
	/// The 33 coins are only set, not saved, so they come back after the relaunch only because
	/// quitting with Escape saves them.
	/// </summary>
	[Fact]
	public void BackOnTheMainMenuQuitsAndSaves()
	{
		StartAtMainMenu();
		DATA.SET("CajunCoins", 33);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.Quitted);
		Relaunch();
		Boot();
		Assert.Equal(33, PlayerInfo.CajunCoins);
	}

	/// <summary>
	/// Options shows version 2.0 and toggles dual sticks. A later launch built straight into
	/// Options shows the setting kept, with the on child active, and Escape goes to MainMenu.
	/// </summary>
	[Fact]
	public void OptionsShowTheVersionKeepDualSticksAndGoBack()
	{
		StartAtMainMenu();
		TapAt("Options");
		Host.Frame();
		Assert.Equal("2.0", GameObject.Find("Version").GetComponent<tk2dTextMesh>().text);
		TapAt("dualsticks");
		Assert.True(PlayerInfo.DUALSTICKS);

		Relaunch();
		BootObjects();
		var options = OptionsScene();
		Host.Frame();
		Assert.True(PlayerInfo.DUALSTICKS);
		Assert.True(options.Dualsticks.on.active);
		// Registered here because Escape loads it.
		Host.Scene("MainMenu", MainMenuScene);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	/// <summary>
	/// Progress saved at level 5 with 900 coins is wiped. Reset logs a new player at level 1 with 0
	/// coins, reloads SplashScreens with its first splash up, and removes Options.
	/// </summary>
	[Fact]
	public void ResetWipesThePlayerAndStartsAgainAtTheSplashScreens()
	{
		StartAtMainMenu();
		DATA.SET("Level", 5); DATA.SET("CajunCoins", 900); DATA.SaveData();
		TapAt("Options");
		Host.Frame();
		// Clears the first launch's new-player line so only the reset's line counts.
		Host.LogLines.Clear();
		TapAt("reset");
		Assert.Equal("SplashScreens", Application.loadedLevelName);
		Assert.True(NewPlayerStarted());
		Assert.Equal((1, 0), (PlayerInfo.Level, PlayerInfo.CajunCoins));
		Assert.True(Splashes[0].active);
		Assert.Null(GameObject.Find("Options"));
	}

	/// <summary>
	/// Both bars map x -100..100 to 0..1. The music starts at 0.25 with its slider at -100 + 0.25 ×
	/// 200 = -50. A touch at x 50 gives (50 + 100) / 200 = 0.75, and a drag to 400 stops at 1,
	/// which is saved as "1" on release.
	/// </summary>
	[Fact]
	public void VolumeBarsFollowATouchOnTheirBarAndAreSavedAndApplied()
	{
		StartAtMainMenu();
		TapAt("Options");
		Host.Frame();
		var music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.Equal(0.25f, music.volume);
		Assert.Equal(-50f, GameObject.Find("ms").transform.position.x);

		TouchAt(50, 0, TouchPhase.Began);
		Assert.Equal((0.75, 50), (Math.Round(music.volume, 3), Math.Round(GameObject.Find("ms").transform.position.x)));
		TouchAt(400, 0, TouchPhase.Moved);
		TouchAt(400, 0, TouchPhase.Ended);
		Host.Frame();
		Assert.Equal(1f, music.volume);
		DATA.GET("music_level", out string level);
		Assert.Equal("1", level);

		// On the sound bar, a touch at -50 sets 0.25 and plays ui_upgrade_1 looped at that level
		// while held. Releasing stops the loop and saves the level.
		TouchAt(-50, -150, TouchPhase.Began);
		var loop = Sound.m.Looping_Sounds["ui_upgrade_1"];
		Assert.True(loop.loop);
		Assert.Equal(0.25, loop.volume, 3);
		TouchAt(-50, -150, TouchPhase.Ended);
		Assert.Empty(Sound.m.Looping_Sounds);
		DATA.GET("sound_level", out level);
		Assert.Equal(0.25, float.Parse(level), 3);
	}

	/// <summary>
	/// Only the splash scene builds objects, so the Music object from BootObjects is the one found
	/// after each later load.
	/// </summary>
	[Fact]
	public void MusicPlaysTheTrackOfEachLevel()
	{
		foreach (var s in new[] { "SplashScreens", "MainMenu", "Options", "YourCamp", "GatorHunting" }) Host.Scene(s, () => { });
		Host.Scenes["SplashScreens"] = BootObjects;
		Application.LoadLevel("SplashScreens");
		Host.Frame();
		var music = GameObject.Find("Music").GetComponent<AudioSource>();
		string Playing(string level) { Application.LoadLevel(level); Host.Frame(); return music.isPlaying ? music.clip.name : null; }
		Assert.Equal("Menu", Playing("MainMenu"));
		Assert.Equal("Menu", Playing("Options"));
		// MainMenu and Options share the Menu track, so moving between them does not restart it:
		// one play in all.
		Assert.Single(Host.Played);
		Assert.Equal("Swamp", Playing("YourCamp"));
		// GatorHunting is in no track's list, so the music stops.
		Assert.Null(Playing("GatorHunting"));
		Assert.Equal("Menu", Playing("MainMenu"));
	}

	/// <summary>
	/// A MusicPlayer whose SoundTrack names EvilWays loads that scene and is itself gone within
	/// three frames. The scene's own source then plays at 0.25, the level the music source starts
	/// with.
	/// </summary>
	[Fact]
	public void MusicPlayerPlaysItsSourceAtTheMusicLevelOrLoadsItsTrackScene()
	{
		Host.Scene("EvilWays", () =>
		{
			var g = new GameObject("EvilWays");
			g.AddComponent<AudioSource>().clip = Host.NewAudioClip("evil", 90);
			g.AddComponent<MusicPlayer>();
		});
		Boot();
		new GameObject("Level music").AddComponent<MusicPlayer>().SoundTrack = MusicNames.EvilWays;
		Host.Frames(3);
		Assert.Null(GameObject.Find("Level music"));
		Assert.Equal(("evil", 0.25f), (Host.Played.Single().clip.name, Host.Played.Single().volume));
	}

	/// <summary>
	/// One-shots play at the saved sound level or at the volume given. A second looped play of the
	/// same name adds no play, an unknown name plays nothing, and sound_level is left as set. After
	/// 0.7 s the 0.5 s one-shot's object is gone, while the looped one stays until Stop.
	/// </summary>
	[Fact]
	public void SoundPlaysNamedSoundsOnceOrLoopedAndStopsThem()
	{
		BootObjects();
		Host.Frame();
		Host.Played.Clear();
		DATA.SET("sound_level", "0.5");
		Sound.m.Play("MenuSelect");
		Sound.m.Play("MenuSelect", false, 0.1f);
		Sound.m.Play("ui_upgrade_1", true);
		Sound.m.Play("ui_upgrade_1", true);
		Sound.m.Play("no such sound");
		Assert.Equal(new[] { ("MenuSelect", 0.5f), ("MenuSelect", 0.1f), ("ui_upgrade_1", 0.5f) }, Host.Played.Select(p => (p.clip.name, p.volume)));
		DATA.GET("sound_level", out string level);
		Assert.Equal("0.5", level);
		Host.Run(0.7f);
		Assert.Null(GameObject.Find("Sound - MenuSelect"));
		Assert.NotNull(GameObject.Find("Sound - ui_upgrade_1"));
		Sound.m.Stop("ui_upgrade_1");
		Host.Frame();
		Assert.Null(GameObject.Find("Sound - ui_upgrade_1"));
	}
}
