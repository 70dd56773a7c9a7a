// The start: the host's part of launching the game, as the Unity player and the first scene would do it. It builds the
// boot scene's objects, runs frames, taps through the splash screens, presses Play on the main menu and prints what the
// game did. Saved data stays in PersistentData/ beside the program, so a second run finds the player.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

var analytics = new AnalyticsServer();

// Makes a named object under parent, or at the root when parent is null, places it at the given
// world position and returns the added component.
T Add<T>(GameObject parent, string name, Vector3 at) where T : Component
{
	var g = new GameObject(name);
	if (parent != null) g.transform.parent = parent.transform;
	g.transform.position = at;
	return g.AddComponent<T>();
}

// The boot scene: PlayerInformation keeps DATA, Sound and Music under it; Metrics posts to the local analytics replacement.
Host.Scene("SplashScreens", () =>
{
	var boot = new GameObject("PlayerInformation");
	// Kept inactive while PlayerInformation, DATA, Sound and Music are put in place, then switched
	// on together so none of them starts without the others.
	boot.active = false;
	var pi = boot.AddComponent<PlayerInformation>();
	pi.GameDataXmlFile = (TextAsset)Resources.Load("GameData");
	pi.FontDataFile = (TextAsset)Resources.Load("FontData");
	pi.m_Skin = new GUISkin();
	Add<DATA>(boot, "DATA", Vector3.zero);
	var sound = Add<Sound>(boot, "Sound", Vector3.zero);
	sound.Sound_Infos = new List<SoundInfo> { new SoundInfo { Name = "MenuSelect", Clip = Host.NewAudioClip("MenuSelect", 0.5f) } };
	var source = Add<AudioSource>(boot, "Music", Vector3.zero);
	// The music object waits inactive until its clip list and AudioSource are assigned.
	source.gameObject.active = false;
	var music = source.gameObject.AddComponent<Music>();
	music.m_AudioSource = source;
	music.Music_Infos = new[] { new MusicInfo { Name = "Menu", m_AudioClip = Host.NewAudioClip("Menu", 60), LevelNames = new[] { "MainMenu" } } };
	boot.active = true;
	source.gameObject.active = true;
	Add<Metrics>(null, "Metrics", Vector3.zero).URL = analytics.Url;

	var loading = new GameObject("LoadingScreen");
	loading.active = false;
	loading.AddComponent<LoadingScreen>();
	Add<Transform>(loading, "Overlay", Vector3.zero);
	Host.Prefab(loading).active = true;
	var splash = new GameObject("SplashScreens");
	splash.active = false;
	var screens = splash.AddComponent<SplashScreens>();
	screens.Splash_Screens = new[] { new GameObject("Studio logo"), new GameObject("Title") };
	foreach (var s in screens.Splash_Screens) s.active = false;
	screens.LoadingScreen_Prefab = loading;
	splash.active = true;
});

// The main menu: a camera with the touch input and the four buttons (Play at the top of the screen's middle).
Host.Scene("MainMenu", () =>
{
	var cam = Add<Camera>(null, "GUI Camera", new Vector3(0, 0, -10));
	cam.tag = "MainCamera";
	cam.orthographic = true;
	// Half the screen height, so one world unit is one pixel: a 640-high screen gives a size of
	// 320.
	cam.orthographicSize = Screen.height / 2;
	cam.gameObject.AddComponent<INPUT>();
	var menu = new GameObject("MainMenu");
	menu.active = false;
	menu.AddComponent<GUIControls_MainMenu>();
	foreach (var (name, y) in new[] { ("Play", 100), ("Options", 0), ("About", -100) })
		Add<BoxCollider>(menu, name, new Vector3(0, y, 0)).size = new Vector3(200, 60, 1);
	foreach (Transform b in menu.transform) { b.gameObject.layer = 10; b.gameObject.AddComponent<Report_Button>(); }
	menu.active = true;
});
Host.Scene("Tutorial", () => { });
Host.Scene("YourCamp", () => { });

Application.LoadLevel("SplashScreens");
Host.Frame();
bool created = Host.LogLines.Any(l => l.EndsWith("starting new player"));
// Two taps in the middle, one for each of the two splash screens.
Host.Tap(Screen.width / 2, Screen.height / 2);
Host.Tap(Screen.width / 2, Screen.height / 2);
Host.Frames(2);
// 100 above the middle, where the Play box sits.
Host.Tap(Screen.width / 2, Screen.height / 2 + 100);
Host.Frames(2);

Console.WriteLine(created ? "New player created." : "Saved player found.");
Console.WriteLine("Scenes loaded: " + string.Join(", ", Host.LoadedScenes));
Console.WriteLine("Level " + PlayerInfo.Level + ", tutorial level " + PlayerInfo.Tutorial_Level + ", Cajun coins " + PlayerInfo.CajunCoins + ", Swamp bucks " + PlayerInfo.SwampBucks);
Console.WriteLine("Saved in " + Application.persistentDataPath);
Application.Quit();
analytics.Stop();
