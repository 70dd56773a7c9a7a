/*
 * Character-screen tests on top of Screens, which builds menu-scene parts in code. Buttons go on
 * layer 10 with box colliders, cameras are orthographic, and ScrollTexts get corner markers. TapOn
 * projects a named object through cam to screen pixels and taps there. A scene builder must set
 * cam before Text or TapOn is used. Open registers a builder and loads the scene through
 * LoadingScreen. Each test sets owned items and characters in PlayerInfo and opens
 * ConfigureCharacter. It then taps tabs, options and arrows and checks the character's body parts,
 * the gun in its hand, the store tab and item, and what survives a save and relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// What the menu screens' Unity scenes hold: a GUI camera, buttons with colliders, ScrollTexts, the loading screen.
public abstract class Screens : Fresh
{
	/// <summary>
	/// Read by Text and TapOn; stays null until a scene builder assigns it.
	/// </summary>
	protected Camera cam;

	/// <summary>
	/// Adds six custom GUI styles to the booted skin and fixes the screen at 960x640 before the
	/// loading screen exists.
	/// </summary>
	protected GameObject BootScreens()
	{
		var pi = Boot();
		pi.GetComponent<PlayerInformation>().m_Skin.customStyles = new GUIStyle[6];
		Host.Screen(960, 640);
		new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		return pi;
	}

	/// <summary>
	/// Sets the world position after parenting, so x, y and z are world coordinates whatever the
	/// parent's position.
	/// </summary>
	protected static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Layer 10 and a 0.2 by 0.2 collider make a tappable target; taps within 0.1 of its centre hit
	/// it.
	/// </summary>
	protected static GameObject Button(string name, Transform parent, float x, float y, float z = 0)
	{
		var g = Obj(name, parent, x, y, z);
		g.layer = 10;
		g.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.05f);
		return g;
	}

	/// <summary>
	/// Size 1 spans two units tall; on the 960x640 screen that is three units wide, so Cam(5) sees
	/// x from 3.5 to 6.5 and anything at x 100 or 505 lies outside it.
	/// </summary>
	protected static Camera Cam(float x)
	{
		var c = new GameObject("GUI Camera").AddComponent<Camera>();
		c.orthographic = true; c.orthographicSize = 1;
		c.transform.position = new Vector3(x, 0, -10);
		return c;
	}

	/// <summary>
	/// The corner markers sit one unit up-left and down-right of the text, in world space.
	/// </summary>
	protected ScrollText Text(string name, Transform parent)
	{
		var t = Obj(name, parent).AddComponent<ScrollText>();
		t.mainCamera = cam;
		t.m_Sphere_topleft = Obj("topleft", t.transform, -1, 1).transform;
		t.m_Sphere_bottomright = Obj("bottomright", t.transform, 1, -1).transform;
		return t;
	}

	protected void TapOn(string name)
	{
		// The object must lie inside cam's view for the tap to land on it.
		var p = cam.WorldToScreenPoint(GameObject.Find(name).transform.position);
		Host.Tap(p.x, p.y);
	}

	// As a screen before it: the loading screen loads the scene, which says when it is ready.
	protected void Open(string scene, Action build)
	{
		// Registers the builder first, because LoadingBegins then loads the scene by that name.
		Host.Scene(scene, build);
		LoadingScreen.m.LoadingBegins(scene, true);
		// Four frames let the loading screen finish and the scene report ready.
		Host.Frames(4);
	}

	protected static GameObject Gun(string prefab)
	{
		// Registers the object as a prefab and also as a resource under "guns/", the path the game
		// loads guns from.
		var g = Host.Prefab(new GameObject(prefab));
		Host.Resource("guns/" + prefab, g);
		return g;
	}

	/// <summary>
	/// The right-hand finger bone where the held gun is expected as a child.
	/// </summary>
	protected static Transform Hand(GameObject character) { return GameUtil.FindChildTransform(character.transform, "Bip01 R Finger0"); }

	/// <summary>
	/// Returns the names of the direct children of "body", in order; the tests use it to check
	/// which parts are worn.
	/// </summary>
	protected static string[] Body(GameObject character) { return character.transform.Find("body").Cast<Transform>().Select(t => t.name).ToArray(); }
}

public class CharacterTests : Screens
{
	ConfigureCharacter screen;
	const string HelpText = "Tap an item to wear it.";

	void CharacterScene()
	{
		// The root sits at x 5 so it lies in the middle of this camera's view.
		cam = Cam(5);
		var root = new GameObject("ConfigureCharacter");
		root.transform.position = new Vector3(5, 0, 0);
		screen = root.AddComponent<ConfigureCharacter>();
		screen.GUI_Camera_one = cam;
		// The second camera at x 100 stays out of the first camera's view.
		screen.GUI_Camera_two = Cam(100);
		var option = Host.Prefab(new GameObject("Option"));
		option.AddComponent<tk2dSprite>();
		option.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.05f);
		var notOwned = Host.Prefab(new GameObject("NotOwned"));
		notOwned.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.25f, 0.05f);
		screen.Option_Prefab = option;
		screen.Not_Owned_Prefab = notOwned;
		screen.CharacterPosition = Obj("CharacterPosition", root.transform, 5, -0.5f, 1).transform;
		screen.NameText = Obj("Name", root.transform).AddComponent<tk2dTextMesh>();
		screen.translator = new[] { 6, 5, 4, 7, -1, -1 };
		screen.button_info = new Button_Info[0];
		// Tab buttons sit on the top row at x = 4.2 + 0.3i (4.2 to 5.7, y 0.8), each with an on
		// and off object the screen can toggle.
		string[] tabs = { "shirts", "pants", "hats", "heads", "bait", "guns" };
		screen.tab_info = tabs.Select((n, i) =>
		{
			Button(n, root.transform, 4.2f + i * 0.3f, 0.8f);
			return new Button_Info { name = n, on = Obj(n + " on", root.transform), off = Obj(n + " off", root.transform) };
		}).ToArray();
		screen.Selector = Enumerable.Range(0, 6).Select(i => Obj("Selector" + i, root.transform).transform).ToArray();
		// The tests expect this popup parked at x 505 while hidden and moved to x 5 when shown;
		// its close button moves with it.
		var baitPopup = Obj("BaitSlotsFull", root.transform, 5, 0, -1);
		Button("baitslotsfull", baitPopup.transform, 5, 0, -1);
		screen.BaitSlotsFull_Popup = baitPopup.transform;
		screen.BaitSlotsFull_Text = Text("BaitSlotsFull_Text", baitPopup.transform);
		screen.ItemInfo_Text = Text("ItemInfo", root.transform);
		// The help popup starts at x 505, outside the camera, with its Close button beside it.
		var help = Obj("HelpPopup", root.transform, 505, 0, -2).AddComponent<HelpPopup>();
		help.m_Text = HelpText;
		help.m_ScrollText = Text("HelpText", help.transform);
		Button("Close", help.transform, 505, -0.5f, -2);
		screen.Help_Popup = help;
		// Bottom-row controls at y -0.8; TapOn finds them by name.
		foreach (var (n, x) in new[] { ("left", 4.2f), ("right", 4.6f), ("Help", 5.4f), ("exit", 5.8f) })
			Button(n, root.transform, x, -0.8f);
	}

	/// <summary>
	/// The character shown is the first child of CharacterPosition.
	/// </summary>
	GameObject Character() { return screen.CharacterPosition.GetChild(0).gameObject; }

	[Fact]
	public void PlayerDressesArmsAndSwitchesCharactersThenGoesToBuyWhatIsNotOwned()
	{
		BootScreens();
		PlayerInfo.PlayerOwnedItems["00000005-0000-0000-0000-000000000022"] = "1"; // White Tank Top, bought
		PlayerInfo.PlayerOwnedItems["00000003-0000-0000-0000-000000000002"] = "1"; // Shotgun, bought
		PlayerInfo.PlayerOwnedCharacters.Add("|swamppeople|female|skintan|cap_orange|overalls_blue|tee_white|head3");
		PlayerInfo.CharacterNames.Add("MARIE");
		Gun("gun_pistol"); Gun("gun_shotgun");
		Open("ConfigureCharacter", CharacterScene);
		Assert.Contains("cc-tank_black", Body(Character()));

		// Option names, as these taps use them, are tab index, one-based position and item name.
		TapOn("0-1-tank_white");
		Assert.Equal(new[] { "cc-swamppeople", "cc-male", "cc-skinwhite", "cc-nohat", "cc-jeans_blue", "cc-tank_white", "cc-head1" }, Body(Character()));
		Assert.Equal("swamppeople_male(Clone)", Character().name);

		TapOn("guns");
		Assert.True(Character().animation.IsPlaying("gun_idle"));
		// Switching to the guns tab puts the default pistol in the hand and starts "gun_idle".
		Assert.Equal("gun_pistol(Clone)", Hand(Character()).GetChild(0).name);
		TapOn("5-1-Shotgun");
		// After choosing the shotgun, the hand holds only it, so the pistol was removed.
		Assert.Equal(new[] { "gun_shotgun(Clone)" }, Hand(Character()).Cast<Transform>().Select(t => t.name));

		TapOn("right");
		// "right" moves to the added character and shows its stored name.
		Assert.Equal(("MARIE", "swamppeople_female(Clone)"), (screen.NameText.text, Character().name));
		Assert.Contains("cc-cap_orange", Body(Character()));

		TapOn("shirts");
		TapOn("0-2-tank_camo"); // covered by its not-owned mark: the store, at that item
		Host.Frame();
		Assert.Equal(("Store", 5, 1), (Application.loadedLevelName, PlayerInfo.Last_Store_Tab, PlayerInfo.Last_Store_Item));

		DATA.SaveData(); // what the game's pause does
		Relaunch();
		Boot();
		Assert.Contains("|tank_white|", PlayerInfo.PlayerOwnedCharacters[0]);
		// Slots 0 and 5 of PlayerEquippedItems are the shirt and gun choices, both saved as "1".
		Assert.Equal(("1", "1"), (PlayerInfo.PlayerEquippedItems[0], PlayerInfo.PlayerEquippedItems[5]));
	}

	[Fact]
	public void HeadsTabShowsTheHeadsOfTheCharacterSwitchedTo()
	{
		BootScreens();
		PlayerInfo.PlayerOwnedCharacters.Add("|swamppeople|female|skintan|cap_orange|overalls_blue|tee_white|head3");
		PlayerInfo.CharacterNames.Add("MARIE");
		Open("ConfigureCharacter", CharacterScene);
		TapOn("right");
		TapOn("heads");
		Assert.Equal(new[] { 78, 79, 80, 81, 82, 83 }, screen.Options.Select(o => o.GetComponent<tk2dSprite>().spriteId)); // the female heads
	}

	[Fact]
	public void HelpBlocksTheScreenUntilClosedAndBackExitsToCamp()
	{
		BootScreens();
		Open("ConfigureCharacter", CharacterScene);
		TapOn("Help");
		// Host.GUIDrawn records text drawn this frame, so the help text must be on screen.
		Assert.Contains(HelpText, Host.GUIDrawn);
		// The tap lands under the help popup and must not act; the level stays on the screen.
		TapOn("0-1-tank_white");
		Assert.Equal("ConfigureCharacter", Application.loadedLevelName);
		TapOn("Close");
		Assert.DoesNotContain(HelpText, Host.GUIDrawn);
		// Escape counts as back, and two frames are enough for YourCamp to load.
		Host.Key(KeyCode.Escape);
		Host.Frames(2);
		Assert.Equal("YourCamp", Application.loadedLevelName);
	}

	[Fact]
	public void BaitFillsFiveSlotsTheSixthAsksToFreeOne()
	{
		BootScreens();
		string[] baits = { "Duck Bait", "Pork Bait", "Fish Bait", "Beef Trap", "Mud Trap", "Armored Trap" };
		// Gives ten of each bait; ids end in 10, 09, …, 05 for the six names in order.
		for (int i = 0; i < baits.Length; i++) PlayerInfo.PlayerOwnedItems["00000002-0000-0000-0000-0000000000" + (10 - i).ToString("00")] = "10";
		Open("ConfigureCharacter", CharacterScene);
		TapOn("bait");
		// Equips the first five, at positions 1 to 5 of tab 4.
		for (int i = 0; i < 5; i++) TapOn("4-" + (i + 1) + "-" + baits[i]);
		Assert.Equal("0,1,2,3,4,5", PlayerInfo.PlayerEquippedItems[4]);
		// Still hidden at x 505 after five choices.
		Assert.Equal(505, screen.BaitSlotsFull_Popup.position.x, 3);

		TapOn("4-6-Armored Trap");
		Assert.Equal(5, screen.BaitSlotsFull_Popup.position.x, 3);
		Assert.Equal("Your bait slots are full", screen.BaitSlotsFull_Text.first_string);
		// While the popup shows, option taps are expected to do nothing.
		TapOn("4-3-Fish Bait"); // blocked while the popup shows
		Assert.Equal("0,1,2,3,4,5", PlayerInfo.PlayerEquippedItems[4]);

		TapOn("baitslotsfull");
		TapOn("4-3-Fish Bait");
		TapOn("4-6-Armored Trap");
		// Freeing Fish Bait and then choosing Armored Trap puts 6 in the fourth entry, where 3
		// was.
		Assert.Equal("0,1,2,6,4,5", PlayerInfo.PlayerEquippedItems[4]);
		// The fourth selector follows the new choice to option 6.
		Assert.Equal(screen.Options[6], screen.Selector[3].parent);
		// The new list is also written into DATA, not only into PlayerInfo.
		DATA.GET("PlayerEquippedItems", out string saved);
		Assert.Contains("0,1,2,6,4,5", saved);
	}

	[Fact]
	public void ShooterIsBuiltFromItsConfigHoldsItsGunAndPlaysAShotForItsLength()
	{
		Boot();
		Gun("gun_pistol");
		Host.Resource("clips/shooter_shoot", Host.NewAnimationClip("shooter_shoot", 0.8f));
		var shooter = new GameObject("shooter node").AddComponent<PlayerManager>();
		// Builds from the first owned character's config after one frame, without any screen.
		shooter.CONFIG = PlayerInfo.PlayerOwnedCharacters[0];
		Host.Frame();
		var character = shooter.getCharacter();
		Assert.True(shooter.DONE);
		Assert.Equal((shooter.transform, "swamppeople_male(Clone)"), (character.transform.parent, character.name));
		Assert.Equal(new[] { "cc-swamppeople", "cc-male", "cc-skinwhite", "cc-nohat", "cc-jeans_blue", "cc-tank_black", "cc-head1" }, Body(character));
		Assert.True(character.animation.IsPlaying("generic_standing_idle1"));

		shooter.EquipGun();
		Assert.Equal("gun_pistol(Clone)", Hand(character).GetChild(0).name);
		// Animate is expected to return the clip's length, 0.8 s.
		Assert.Equal(0.8f, shooter.Animate("shooter_shoot", WrapMode.Once, 0));
		// 0.7 s in, the clip still plays; 0.9 s in, past its 0.8 s length, it has stopped.
		Host.Run(0.7f);
		Assert.True(character.animation.IsPlaying("shooter_shoot"));
		Host.Run(0.2f);
		Assert.False(character.animation.IsPlaying("shooter_shoot"));
	}

	[Fact]
	public void CustomizerStepsAFieldThroughTheCatalogue()
	{
		// No Boot here; the customizer works from the screen size and its own field and category
		// lists.
		Host.Screen(960, 640);
		var customizer = new GameObject("Customizer").AddComponent<SceneScript>();
		customizer.fieldList.AddRange(new[] { "base", "sex", "skin", "head" });
		customizer.categoryList.AddRange(new[] { "hat", "pants", "shirt" });
		Host.Frames(2);
		string first = ((Animation)UnityEngine.Object.FindObjectsOfType(typeof(Animation)).Single()).name;
		Assert.Contains("Base", Host.GUIDrawn);
		Host.ClickButton(">");
		Host.Frames(2);
		string next = ((Animation)UnityEngine.Object.FindObjectsOfType(typeof(Animation)).Single()).name;
		// Pressing ">" is expected to switch the base between the two kinds: hunter becomes
		// swamppeople, and anything else becomes hunter.
		Assert.Equal(first.StartsWith("hunter") ? "swamppeople" : "hunter", next.Split('_')[0]);
		Assert.Contains("Finish", Host.GUIDrawn);
	}
}
