/*
 * Tests for the camp screen and its dock-choosing screen, each built from code as named objects
 * and components and then run by stepping frames and tapping through Host. CampScene builds the
 * camp and returns its HUD. DocksScene builds the dock screen and leaves its select buttons, buy
 * buttons and selector in fields, so a test must call it before reading them. Each test boots the
 * game, sets PlayerInfo values, builds a scene, wakes it and steps frames. It then checks HUD
 * text, positions, the loaded level name and PlayerInfo values, some of them after a relaunch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampTests : GuiScene
{
	/// <summary>
	/// Dock ids used both as owned-item keys and as parts of buy-button names.
	/// </summary>
	const string Dock0 = "9f3703ae-aa36-45e0-968d-1aff8280a2ca", Dock1 = "00000001-0000-0000-0000-000000000001", Dock2 = "00000001-0000-0000-0000-000000000000";

	/// <summary>
	/// The order sets where each camp object sits: object i is at x = 0.8i - 1.2 (-1.2, -0.4, 0.4,
	/// 1.2) and its view at x = i, y = 5.
	/// </summary>
	static readonly string[] Places = { "TheMap", "ConfigureCharacter", "ConfigureBoats", "ConfigureCamp" };

	// YourCamp: the HUD, a spot for each building kind and the boat, and the camp's objects that lead to the other screens,
	// each with the view the camera moves to.
	PlayerStats CampScene()
	{
		// Builds the loading set-up only when none exists, so a camp built as a scene load keeps
		// the loading screen already running.
		if (LoadingScreen.m == null) Loading();
		GuiCamera(); Input(); Swamp();
		var hud = CampHud();
		foreach (var kind in new[] { "Dock", "Shop", "House" })
			Add<SpawnBuilding>(Obj(kind + "_Spot"), s => { s.m_Prefix = kind; s.m_Objects = new[] { 0, 1, 2 }.Select(i => Host.Prefab(new GameObject(kind + i))).ToArray(); });
		Add<SpawnBoat>(Obj("Boat_Spot", null, 0, -0.5f));
		var camp = Obj("Camp3dObjects");
		Add<Camp3dObjects>(camp).m_Objects = Places.Select((scene, i) => new Camp3dObject { name = scene + "_Object", m_Transform = Btn(scene + "_Object", camp, 0.8f * i - 1.2f, -0.8f).transform,
			Camera_Position = Obj(scene + "_View", camp, i, 5).transform, SceneToLoad = scene }).ToList();
		return hud;
	}

	// ConfigureCamp: the docks to choose from, each with its select button and, while unowned, a buy button.
	GameObject[] select, buy;
	Transform selector;
	void DocksScene()
	{
		Loading(); GuiCamera(); Input();
		var root = Obj("ConfigureCamp"); Add<ConfigureCamp>(root, c => c.GUI_Camera_one = gui);
		var docks = Obj("Docks", root);
		select = new[] { 0, 1, 2 }.Select(i => Btn("Dock_Select_" + i, docks, i - 1, 0.3f)).ToArray();
		// Button i is named with index 2 - i, so Dock0 becomes "Dock_2_…" and Dock2 becomes
		// "Dock_0_…", placed at x = -1, 0, 1.
		buy = new[] { Dock0, Dock1, Dock2 }.Select((id, i) => Btn("Dock_" + (2 - i) + "_" + id, docks, i - 1, -0.3f)).ToArray();
		selector = Obj("Selector", docks).transform;
		Add<ConfigureCamp_Scroll>(docks, s => { s.m_Prefix = "Dock"; s.Options = select.Select(b => b.transform).ToArray(); s.BuyNow = buy; s.Selector = selector; });
		// Wakes everything built here and then gives the screen four frames before any tap.
		Wake(); Host.Frames(4);
	}

	[Fact]
	public void HudShowsCoinsBucksLevelAndXpAndRedrawsWhenTheyChange()
	{
		BootGame();
		// With Experience 25 the bar's second vertex is expected at x 0.25.
		PlayerInfo.Experience = 25;
		var hud = CampScene();
		Wake(); Host.Frame();
		Assert.Equal(("0", "500", "1"), (hud.Cajun_Coins.text, hud.Swamp_Bucks.text, hud.Level_Number.text));
		Assert.Equal(0.25f, hud.Experience_Bar.GetComponent<MeshFilter>().mesh.vertices[1].x);

		// Only one frame passes after the change, so the HUD must pick up new values within a
		// single frame.
		PlayerInfo.CajunCoins = 12; PlayerInfo.SwampBucks = 380; PlayerInfo.Level = 2;
		Host.Frame();
		Assert.Equal(("12", "380", "2"), (hud.Cajun_Coins.text, hud.Swamp_Bucks.text, hud.Level_Number.text));
	}

	[Fact]
	public void PlayEndsInTheCampFreeOfTheLoadingScreenWhoseObjectsLeadToTheMapCharacterBoatsAndBuildings()
	{
		BootGame();
		// Puts the tutorial level past MAX_TUTORIAL, the state in which Play is expected to lead
		// to YourCamp.
		PlayerInfo.Tutorial_Level = PlayerInfo.MAX_TUTORIAL + 1;
		var overlay = Obj("Overlay", Add<LoadingScreen>(Obj("LoadingScreen")).gameObject);
		GuiCamera(); Input();
		var menu = Obj("MainMenu"); Add<GUIControls_MainMenu>(menu);
		var play = Btn("Play", menu, 0, 0);
		// Loading YourCamp runs this builder, which then wakes the new camp.
		Host.Scene("YourCamp", () => { CampScene(); Wake(); });
		Wake(); Host.Frames(2);
		Tap(play); Host.Frames(5);
		Assert.Equal(("YourCamp", false, false), (Application.loadedLevelName, LoadingScreen.ENABLED, overlay.active));

		foreach (var scene in Places)
		{
			// Each target scene loads as empty, so the check covers only the level name and where
			// the main camera ended up.
			Host.Scene(scene, () => { });
			var (eye, view) = (Camera.main.transform, GameObject.Find(scene + "_View").transform.position);
			Tap(GameObject.Find(scene + "_Object"));
			Assert.Equal((scene, view), (Application.loadedLevelName, eye.position));
			// Loads the camp again so the next pass can find its objects.
			LoadingScreen.m.LoadingBegins("YourCamp", true); Host.Frames(5);
		}
	}

	[Fact]
	public void CampShowsTheOwnedBuildingsAndTheCurrentBoat()
	{
		BootGame();
		CampScene(); Wake(); Host.Frames(2);
		foreach (var kind in new[] { "Dock", "Shop", "House" })
			Assert.Equal(kind + "0(Clone)", GameObject.Find(kind + "_Spot").transform.GetChild(0).name);
		var boat = GameObject.Find("Boat_Spot").transform.GetChild(0);
		Assert.Equal("boat_jon(Clone)", boat.name);
		Assert.True(boat.GetComponent<Boat_Controller>().fxOnly);
	}

	[Fact]
	public void ChoosingAnOwnedBuildingIsSavedAndShownInCamp()
	{
		BootGame();
		PlayerInfo.PlayerOwnedItems[Dock1] = "1";          // bought in the store
		DocksScene();
		// A Unity object tests false once destroyed, so this expects the buy buttons for Dock0 and
		// Dock1 to be gone.
		Assert.False(buy[0] || buy[1]);                    // owned: no buy buttons
		Tap(select[1]);
		Assert.Equal(select[1].transform, selector.parent);
		Application.Quit();

		// Relaunch resets statics and the engine but keeps the data folder, so the choice must
		// come back from saved data.
		Relaunch(); BootGame();
		Assert.Equal(1, PlayerInfo.Camp_Buildings["Dock"]);
		CampScene(); Wake(); Host.Frame();
		Assert.Equal("Dock1(Clone)", GameObject.Find("Dock_Spot").transform.GetChild(0).name);
	}

	[Fact]
	public void AnUnownedBuildingCannotBeChosenAndLeadsToTheStore()
	{
		BootGame();
		DocksScene();
		Tap(select[2]);
		// The selector stays on the first dock and Camp_Buildings keeps 0.
		Assert.Equal(select[0].transform, selector.parent);
		Assert.Equal(0, PlayerInfo.Camp_Buildings["Dock"]);

		// buy[2] carries Dock2's id and is expected to open the store at tab 1, item 0.
		Tap(buy[2]);
		Assert.Equal("Store", Application.loadedLevelName);
		Assert.Equal((1, 0), (PlayerInfo.Last_Store_Tab, PlayerInfo.Last_Store_Item));
	}

	[Fact]
	public void PromotionSlidesInAndLeadsToItsStoreItem()
	{
		BootGame();
		CampScene();
		var promo = Obj("Premium_Popup");
		var popup = Obj("Popup", promo, 0, 1.5f); var dest = Obj("Destination", promo, 0, 0.7f);
		var button = Btn("Premium", popup, 0, 0);
		Add<Premium_Popup>(promo, p => { p.m_StoreTab = 1; p.Popup = popup.transform; p.Destination = dest.transform; });
		// Runs three seconds, after which the popup must have moved from y 1.5 to its destination
		// at 0.7 (checked to one decimal place).
		Wake(); Host.Run(3);
		Assert.Equal(0.7f, popup.transform.localPosition.y, 1);

		Tap(button);
		Assert.Equal("Store", Application.loadedLevelName);
		Assert.Equal((1, 2), (PlayerInfo.Last_Store_Tab, PlayerInfo.Last_Store_Item));   // House 2: the first unowned coin item from the end
	}
}
