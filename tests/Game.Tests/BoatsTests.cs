/*
 * Tests the boat carousel (ConfigureBoats). Each test boots a player, builds the carousel in a GUI
 * scene, taps or drags on its buttons, and then reads the shown text, popup positions, drawn GUI
 * text and PlayerInfo. A popup counts as open when its transform sits at the origin and closed
 * when it is anywhere else. Several tests quit and relaunch to check what was saved. A boat's
 * upgrade levels are read as the five comma-separated numbers stored under its id in
 * PlayerOwnedItems.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The fields below hold the scene's buttons and the ConfigureBoats component, so tests can tap the
/// buttons and read the component.
/// </summary>
public class BoatsTests : GuiScene
{
	/// <summary>
	/// These are the item ids that key PlayerOwnedItems for the Jon boat, shown first, and for the
	/// Bass boat.
	/// </summary>
	const string Jon = "816da1e9-53c1-49e7-8b34-117a821c113c", Bass = "00000000-0000-0000-0000-000000000002";
	ConfigureBoats boats;
	GameObject yes, no, ok, buyNow, right, left;
	GameObject[] upgrade;

	// ConfigureBoats: the boat carousel with its five upgrade rows, popups and arrows, seen through the GUI camera;
	// a boat prefab named in missing is not there to load.
	void BoatsScene(string missing = null)
	{
		Loading(); GuiCamera(); Swamp(); Add<RESOURCES>(Obj("RESOURCES"));
		// Removing the resource entry named under boats/ makes that boat's prefab fail to load.
		if (missing != null) Host.ResourceObjects.Remove("boats/" + missing);
		var root = Obj("ConfigureBoats");
		var popup = Obj("Boat_Popup", root, 100, 0); yes = Btn("Yes", popup, 0.3f, -0.3f, false); no = Btn("No", popup, -0.3f, -0.3f, false);
		var poor = Obj("NotEnough", root, 100, 0); ok = Btn("Ok", poor, 0, -0.3f, false);
		// Five upgrade buttons, one for each stat row, placed half a unit apart starting at -1.
		upgrade = Enumerable.Range(0, 5).Select(i => Btn("upgrade" + i + "_button", root, -1 + 0.5f * i, 0.8f, false)).ToArray();
		right = Btn("right", root, 1.35f, 0, false); left = Btn("left", root, -1.35f, 0, false);
		buyNow = Btn("Buynow", root, 0, -0.7f, false);
		var blip = Host.Prefab(new GameObject("blip")); blip.AddComponent<tk2dSprite>();
		// Each stat row is five MeshRenderers on one object, one for each upgrade step; the number
		// enabled shows the stat's level.
		MeshRenderer[] Row(string n) { var g = Obj(n, root); return Enumerable.Range(0, 5).Select(_ => g.AddComponent<MeshRenderer>()).ToArray(); }
		var info = Scroll("Info_Text", root); info.DUAL = true;
		boats = Add<ConfigureBoats>(root, b =>
		{
			b.GUI_Camera = gui; b.button_info = new Button_Info[0]; b.RotateBox = new Rect(0, 0, 2, 0.8f); b.boat_blip = blip;
			b.Boat_Name = Text("Boat_Name", root); b.Required_Level_Text = Text("Required_Level", root);
			b.Boat_Popup = popup.transform; b.Boat_Popup_Text = Scroll("Boat_Popup_Text", popup);
			b.NotEnoughMoney_Popup = poor.transform; b.NotEnoughMoney_Popup_Text = Scroll("NotEnough_Text", poor);
			b.StatRenderer0 = Row("Stat0"); b.StatRenderer1 = Row("Stat1"); b.StatRenderer2 = Row("Stat2"); b.StatRenderer3 = Row("Stat3"); b.StatRenderer4 = Row("Stat4");
			b.StatBackground0 = Row("Back0"); b.StatBackground1 = Row("Back1"); b.StatBackground2 = Row("Back2"); b.StatBackground3 = Row("Back3"); b.StatBackground4 = Row("Back4");
			b.Arrows = Enumerable.Range(0, 4).Select(i => Obj("Arrow" + i, root)).ToArray();
			b.BuyNow_Text = Obj("BuyNow_Text", root); b.BuyNow_Background = buyNow;
			b.Info_Background = Obj("Info_Background", root); b.Info_Text = info;
			b.Help_Popup = Help(root, "Swipe to see your boats.");
		});
		Wake(); Host.Frames(4);
	}

	/// <summary>
	/// Quits and then boots afresh, so the assertions after it read what survived the restart.
	/// </summary>
	void Quit() { Application.Quit(); Relaunch(); BootGame(); }

	[Fact]
	public void SwipingToAnOwnedBoatMakesItTheCurrentBoat()
	{
		BootGame();
		// At level 2, owning the Bass boat with no upgrades, swiping to it should select it
		// instead of offering it for sale.
		PlayerInfo.Level = 2; PlayerInfo.PlayerOwnedItems[Bass] = "0,0,0,0,0";
		BoatsScene();
		Assert.Equal("JON BOAT", boats.Boat_Name.text);
		// A leftward drag of 200 brings in the next boat; Host.Run(1.5f) gives the carousel time
		// to settle.
		Drag(600, 320, -200, 0);
		Host.Run(1.5f);
		Assert.Equal("BASS BOAT", boats.Boat_Name.text);
		Assert.False(boats.BuyNow_Background.active);
		Quit();
		// The saved current boat index for the Bass boat is 2.
		Assert.Equal(2, PlayerInfo.CurrentBoatIndex);
	}

	[Fact]
	public void ABoatWhosePrefabDoesNotLoadKeepsItsPlaceInTheCarousel()
	{
		BootGame();
		// With the mud boat's prefab gone, three right taps must still land on the airboat, with
		// the empty slot neither skipped nor stopping the carousel.
		BoatsScene("boat_mud");
		for (int i = 0; i < 3; i++) { Tap(right); Host.Run(1.5f); }
		Assert.Equal("AIRBOAT", boats.Boat_Name.text);
		// Finds the boat placed where the shown boat sits and checks that the child under it is
		// the airboat prefab.
		var shown = boats.boats.Single(b => Mathf.Abs(b.position.x + 78.3f) < 0.01f);
		Assert.StartsWith("boat_airboat", shown.GetChild(0).name);
	}

	[Fact]
	public void UpgradingAStatSpendsBucksAtTheCostTablePriceAndIsSaved()
	{
		BootGame();
		BoatsScene();
		Tap(upgrade[0]); Host.Frame();
		// The upgrade popup is open, because it has moved to the origin.
		Assert.Equal(Vector3.zero, boats.Boat_Popup.position);
		Assert.Contains("Upgrade for $100", Host.GUIDrawn);
		Tap(yes); Host.Frame();
		// 400 after paying 100 means the new player started with 500 bucks.
		Assert.Equal(400, PlayerInfo.SwampBucks);
		// Stat row 0 now shows level 1: its first renderer is on and its second is off.
		Assert.True(boats.StatRenderer0[0].enabled && !boats.StatRenderer0[1].enabled);
		// The popup stays open and now offers the next step at $200.
		Assert.Contains("Upgrade for $200", Host.GUIDrawn);
		Tap(no);
		// No closes the popup by moving it away from the origin.
		Assert.NotEqual(Vector3.zero, boats.Boat_Popup.position);
		Quit();
		// After the relaunch, both the spend and the Jon boat's levels 1,0,0,0,0 are still there.
		Assert.Equal((400, "1,0,0,0,0"), (PlayerInfo.SwampBucks, PlayerInfo.PlayerOwnedItems[Jon]));
	}

	[Fact]
	public void UpgradeIsRefusedWithTooFewBucks()
	{
		BootGame();
		PlayerInfo.SwampBucks = 50;
		BoatsScene();
		Tap(upgrade[0]); Host.Frame();
		// At 50 bucks against a $100 price, the not-enough popup opens in place of the upgrade
		// offer.
		Assert.Equal(Vector3.zero, boats.NotEnoughMoney_Popup.position);
		Assert.NotEqual(Vector3.zero, boats.Boat_Popup.position);
		Assert.Contains("You need and do not have $100", Host.GUIDrawn);
		Tap(ok);
		Assert.NotEqual(Vector3.zero, boats.NotEnoughMoney_Popup.position);
		// Nothing was spent and no stat changed.
		Assert.Equal((50, "0,0,0,0,0"), (PlayerInfo.SwampBucks, PlayerInfo.PlayerOwnedItems[Jon]));
	}

	[Fact]
	public void TappingTheBoatShowsAndHidesItsInfo()
	{
		BootGame();
		BoatsScene();
		// 480, 320 is the middle of the 960×640 screen where the boat is shown. A second tap at
		// the same spot hides the info and leaves nothing drawn.
		Host.Tap(480, 320); Host.Frame();
		Assert.True(boats.Info_Background.active);
		Assert.Contains(Host.GUIDrawn, t => t.Contains("Top Speed:"));
		Assert.Contains(Host.GUIDrawn, t => t.Contains("50 mph"));
		Host.Tap(480, 320); Host.Frame();
		Assert.False(boats.Info_Background.active);
		Assert.Empty(Host.GUIDrawn);
	}

	[Fact]
	public void AnUnownedBoatNeedsItsLevelThenBuyNowOpensTheStoreOnIt()
	{
		BootGame();
		BoatsScene();
		Tap(right); Host.Run(1.5f);
		// A new player can view the next boat but cannot buy it: the level requirement is shown
		// and Buy now stays hidden.
		Assert.Equal("REQUIRES LEVEL 2", boats.Required_Level_Text.text);
		Assert.False(boats.BuyNow_Background.active);

		// Each unowned boat is tried from a fresh launch at level 4, where Buy now shows, with the
		// store scene and its StoreKit listener set up for the load.
		foreach (var (swipes, boat) in new[] { (1, "Bass Boat"), (2, "Mud Boat"), (3, "Airboat") })
		{
			Relaunch(); BootGame();
			new GameObject("StoreKitListener").AddComponent<StoreKitListener>();
			Host.Scene("Store", StoreTests.BuildStore);
			PlayerInfo.Level = 4;
			BoatsScene();
			for (int i = 0; i < swipes; i++) { Tap(right); Host.Run(1.5f); }
			Tap(buyNow); Host.Frames(30);
			// The store opens on tab 0 and draws the tapped boat's name; the current boat index
			// reads 3 for each of the three boats.
			Assert.Equal(("Store", 0, 3), (Application.loadedLevelName, PlayerInfo.Last_Store_Tab, PlayerInfo.CurrentBoatIndex));
			Assert.Contains(boat, Host.GUIDrawn);
		}
	}

	[Fact]
	public void EachUpgradeCostsTheNextPriceUntilTheStatIsFull()
	{
		BootGame();
		PlayerInfo.SwampBucks = 1000;
		BoatsScene();
		Tap(upgrade[3]);
		Tap(yes); Tap(yes); Tap(yes);                       // 100 + 200 + 300; the Jon boat's table ends there
		Tap(upgrade[3]);
		Assert.NotEqual(Vector3.zero, boats.Boat_Popup.position);      // full: no further offer
		// 1000 − 600 leaves 400 bucks; stat 3 stands at 3 and the other stats stay at 0.
		Assert.Equal((400, "0,0,0,3,0"), (PlayerInfo.SwampBucks, PlayerInfo.PlayerOwnedItems[Jon]));
	}
}
