/*
 * Builds the world map out of plain objects and checks panning, tapping level icons, locked and
 * paid levels and the HUD buttons. MapScene registers the map art scene, then creates the camera
 * rig, the buttons and popups, the TheMap and InfoPopup components wired to them and a
 * LevelSelector for each level passed in, and runs six frames before any test taps. The fields
 * keep the objects that tests tap or inspect. Each test boots the game and sets PlayerInfo before
 * building the map, since the icons read it as they start. Popups count as shown at x 0 and hidden
 * at x 500.
 */
using UnityEngine;
using Xunit;

public class MapTests : GuiScene
{
	TheMap map;
	InfoPopup info;
	GameObject rig, manager, help, store, unlock, yes, unlockPopup, notEnough, campPopup, campYes, campNo, campIcon, enter, exit, payYes, payPopup, payPoor;

	/// <summary>
	/// A button whose InfoButton_Off reports to the info popup and swaps two renderers, on while
	/// pressed and off once released; info must already be set.
	/// </summary>
	GameObject InfoButton(string name, GameObject parent, float x, float y)
	{
		var g = Btn(name, parent, x, y, false);
		Add<InfoButton_Off>(g, b => { b.Info_Popup = info; b.on = Add<MeshRenderer>(g); b.off = Add<MeshRenderer>(g); });
		return g;
	}

	// A level icon on the map: the sprite, its label and a touch area that hands its touches to the selector.
	GameObject Level(string name, int icon, float x, float y)
	{
		var g = Obj("Level_" + name, null, x, y);
		var hit = Btn("Touch", g, 0, 0, false); Add<MouseClick>(hit);
		// The sprite starts with the level's own icon id; a locked level later shows 6 with an
		// empty label.
		Add<LevelSelector>(g, l => { l.level_name = name; l.level_icon = icon; l.themap = map; l.m_tk2dSprite = Add<tk2dSprite>(g, s => s.spriteId = icon); l.m_tk2dTextMesh = Text("Label", g, name); });
		return g;
	}

	// TheMap: the panning camera rig, the HUD and popups under TheMap, the level info popup and the level icons;
	// TheMap_Small (the map art, loaded additively) ends the loading.
	void MapScene(params (string name, int icon)[] levels)
	{
		// When loaded, the map art scene holds only a NewMap.
		Host.Scene("TheMap_Small", () => { Add<NewMap>(Obj("NewMap")); Wake(); });
		Loading();
		// The rig is what dragging moves.
		rig = Obj("MapRig"); var cc = Add<CharacterController>(rig); GuiCamera(rig);
		manager = Obj("GameManager");
		var root = Obj("TheMap");
		Btn("Camp", root, -1.35f, 0.85f); help = Btn("Help", root, 1.35f, 0.85f); store = Btn("tostore", root, 1.35f, -0.85f);
		Obj("Button_leaderboards", root, -1.35f, -0.85f);
		// Unlock parts start off-screen at x 100; tests read their local positions to tell which
		// one is shown.
		unlock = Btn("unlock", root, 100, 0);
		unlockPopup = Obj("UnlockPopup", root, 100, 0); yes = Btn("yes", unlockPopup, 0.2f, 0); Btn("no", unlockPopup, -0.2f, 0);
		notEnough = Obj("NotEnough", root, 100, 0);
		campPopup = Obj("CampPopup", root, 500, 0); campYes = Btn("Yes", campPopup, 0.3f, -0.3f); campNo = Btn("No", campPopup, -0.3f, -0.3f);
		var helpPopup = Help(root, "Tap a level to play it."); Btn("Close", helpPopup.gameObject, 0.6f, -0.6f);
		map = Add<TheMap>(root, m =>
		{
			m.m_CharacterController = cc; m.TheGameManager = manager; m.Camp_Popup = campPopup.transform; m.Help_Popup = helpPopup; m.GUI_Camera = gui;
			m.m_Unlock_Button = unlock.transform; m.m_Unlock_Popup = unlockPopup.transform; m.m_Unlock_NotEnough = notEnough.transform;
		});
		Input();
		var ip = Obj("InfoPopup");
		// Set on both the field and TheMap so the buttons and the map share one popup.
		info = map.Info_Popup = Add<InfoPopup>(ip);
		payPopup = Obj("PlaySpecial", ip, 0, 0); payPoor = Obj("PlaySpecial_NotEnough", ip, 0, 0.5f);
		enter = InfoButton("enter_button", ip, 0, -0.6f);
		exit = Btn("exit_button", ip, 0.8f, 0.6f, false);
		Add<InfoButton_On>(exit, b => { b.Info_Popup = info; b.off = Obj("exit_off", ip, 0.8f, 0.6f); });
		payYes = InfoButton("yes_pay", payPopup, 0.3f, -0.3f);
		info.themap = map; info.info_title_text = Text("Title", ip); info.enter_button_text = Text("EnterText", enter);
		info.info_body_text = Scroll("Body", ip); info.experiance_text = Scroll("Exp", ip); info.swamp_bucks_text = Scroll("Bucks", ip);
		info.ProgressionWindow = Obj("Progression", null, 0, -0.9f).transform;
		info.m_PlaySpecial_Play = payPopup.transform; info.m_PlaySpecial_NotEnough = payPoor.transform;
		campIcon = Btn("CampIcon", null, 0, 0.5f, false); Add<CampButton>(campIcon, c => c.themap = map);
		// Icons stand half a unit apart from x -1, at height 0.2.
		for (int i = 0; i < levels.Length; i++) Level(levels[i].name, levels[i].icon, -1 + 0.5f * i, 0.2f);
		Wake(); Host.Frames(6);
	}

	LevelSelector Sel(string name) { return GameObject.Find("Level_" + name).GetComponent<LevelSelector>(); }
	void TapLevel(string name) { Tap(Sel(name).gameObject); Host.Frame(); }

	[Fact]
	public void DraggingPansTheMapWithTheFinger()
	{
		BootGame();
		MapScene(("Hunt_Bayou", 2));
		// Moves of 100 and 50 pixels shift the rig by -0.3125 and -0.15625: 1/320 of a unit per
		// pixel on both axes, with the sign flipped.
		Drag(300, 300, 100, 50);
		Assert.Equal(-0.3125f, rig.transform.position.x, 4);
		Assert.Equal(-0.15625f, rig.transform.position.y, 4);
	}

	[Fact]
	public void AColliderOnAnotherLayerDoesNotTakeTheMapsTouches()
	{
		BootGame();
		MapScene(("Hunt_Bayou", 2));
		// The scenery collider sits in front of the icon, yet the tap must still open the info
		// popup at x 0.
		var scenery = Obj("Scenery", null, -1, 0.2f); Add<BoxCollider>(scenery, b => b.size = new Vector3(1, 1, 1)); Wake();
		scenery.transform.position = new Vector3(-1, 0.2f, -1);    // map art in front of the level icon
		TapLevel("Hunt_Bayou");
		Assert.Equal(0, info.transform.position.x);
	}

	[Fact]
	public void AButtonLetGoOffEveryColliderIsReleasedUnpressed()
	{
		BootGame();
		MapScene(("Hunt_Bayou", 2));
		TapLevel("Hunt_Bayou");
		var p = At(enter); var look = enter.GetComponent<InfoButton_Off>();
		// Pressing enter lights the on look; moving off every collider and releasing must restore
		// the off look without loading the hunt.
		Host.Touch(p.x, p.y, TouchPhase.Began); Host.Frame();
		Assert.True(look.on.enabled);
		Host.Touch(700, 200, TouchPhase.Moved); Host.Frame();
		Host.Touch(700, 200, TouchPhase.Ended); Host.Frame();
		Assert.True(!look.on.enabled && look.off.enabled);
		Assert.DoesNotContain("Hunt_Bayou", Host.LoadedScenes);
	}

	[Fact]
	public void ALevelsInfoShowsItsRewardsAndEnterPlaysIt()
	{
		BootGame();
		MapScene(("Hunt_Bayou", 2));
		TapLevel("Hunt_Bayou");
		Assert.Equal(0, info.transform.position.x);
		Assert.Equal(("BAYOU HUNT", "ENTER HUNT"), (info.info_title_text.text, info.enter_button_text.text));
		Assert.Contains("Trap and catch gators in the bayou.", Host.GUIDrawn);
		Assert.Contains("150", Host.GUIDrawn);    // XP for first place
		Assert.Contains("200", Host.GUIDrawn);    // bucks for first place
		// Exit hides the popup at x 500 and deactivates itself.
		Tap(exit);
		Assert.Equal(500, info.transform.position.x);
		Assert.False(exit.active);

		TapLevel("Hunt_Bayou");
		Tap(enter); Host.Frame();
		Assert.Equal("Hunt_Bayou", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(25)]
	[InlineData(20)]
	public void ALockedLevelShowsItsRequiredLevelAndUnlocksForCoins(int coins)
	{
		BootGame();
		PlayerInfo.CajunCoins = coins;
		MapScene(("Race_Bayou", 1));
		var race = Sel("Race_Bayou");
		// Below level 2 the icon shows sprite 6 with no label, and a tap shows the requirement
		// instead of the info popup.
		Assert.Equal((6, ""), (race.m_tk2dSprite.spriteId, race.m_tk2dTextMesh.text));
		TapLevel("Race_Bayou");
		Assert.Equal("REQ LVL 2", race.m_tk2dTextMesh.text);
		Assert.Equal(500, info.transform.position.x);             // no info for a locked level
		// Unlocking costs 20 coins: 25 leaves 5, 20 leaves 0; the icon then shows its own sprite
		// and name.
		Tap(unlock); Tap(yes);
		Assert.Equal((1, "Race_Bayou"), (race.m_tk2dSprite.spriteId, race.m_tk2dTextMesh.text));
		Assert.Equal(coins - 20, PlayerInfo.CajunCoins);

		// After a relaunch the coins and the owned key must still be there, so both were saved.
		Relaunch(); BootGame();
		Assert.Equal(coins - 20, PlayerInfo.CajunCoins);
		Assert.True(PlayerInfo.PlayerOwnedItems.ContainsKey("Race_Bayou"));
	}

	[Fact]
	public void UnlockingIsRefusedWithTooFewCoins()
	{
		BootGame();
		PlayerInfo.CajunCoins = 10;
		MapScene(("Race_Bayou", 1));
		TapLevel("Race_Bayou"); Tap(unlock); Tap(yes);
		// The unlock popup stays at 100 while the not-enough popup moves; nothing is charged or
		// unlocked.
		Assert.Equal(100, unlockPopup.transform.localPosition.x);
		Assert.NotEqual(100, notEnough.transform.localPosition.x);    // "not enough coins" shown in its place
		Assert.Equal(10, PlayerInfo.CajunCoins);
		Assert.False(PlayerInfo.PlayerOwnedItems.ContainsKey("Race_Bayou"));
		Assert.Equal(6, Sel("Race_Bayou").m_tk2dSprite.spriteId);
	}

	[Theory]
	[InlineData(1, false, true)]
	[InlineData(2, false, false)]
	[InlineData(1, true, false)]
	public void ALevelIsLockedBelowItsRequiredLevelUnlessOwned(int level, bool owned, bool locked)
	{
		BootGame();
		// Race_Bayou needs level 2; at level 1 it is locked unless the owned items hold its key.
		PlayerInfo.Level = level;
		if (owned) PlayerInfo.PlayerOwnedItems["Race_Bayou"] = "1";
		MapScene(("Race_Bayou", 1));
		Assert.Equal(locked ? 6 : 1, Sel("Race_Bayou").m_tk2dSprite.spriteId);
		TapLevel("Race_Bayou");
		Assert.Equal(locked ? 500 : 0, info.transform.position.x);
	}

	[Theory]
	[InlineData(15, 5, true)]
	[InlineData(10, 0, true)]
	[InlineData(5, 5, false)]
	public void ASpecialLevelCostsTenCoinsToEnter(int coins, int left, bool played)
	{
		BootGame();
		// Entering costs 10 coins: 15 leaves 5, 10 leaves 0, and with 5 nothing is taken and the
		// not-enough popup stays at x 0.
		PlayerInfo.Level = 3; PlayerInfo.CajunCoins = coins;
		MapScene(("Hunt_Cypress", 4));
		TapLevel("Hunt_Cypress"); Tap(enter);
		Assert.Equal(0, payPopup.transform.position.x);
		Tap(payYes); Host.Frame();
		Assert.Equal(left, PlayerInfo.CajunCoins);
		Assert.Equal(played, Host.LoadedScenes.Contains("Hunt_Cypress"));
		Assert.Equal(played ? 500 : 0, payPoor.transform.position.x);
	}

	[Fact]
	public void HelpOpensAndClosesTheLeaderboardIsHiddenAndStoreOpensTheCoinsTab()
	{
		BootGame();
		MapScene();
		// The leaderboard button must be inactive.
		Assert.False(GameObject.Find("TheMap").transform.Find("Button_leaderboards").gameObject.active);
		Tap(help); Host.Frame();
		Assert.Equal(0, map.Help_Popup.transform.position.x);
		Assert.Contains("Tap a level to play it.", Host.GUIDrawn);
		Tap(map.Help_Popup.transform.Find("Close").gameObject);
		Assert.Equal(500, map.Help_Popup.transform.position.x);

		Tap(store);
		Assert.Equal("Store", Application.loadedLevelName);
		// Opening the store records tab 6 as the last store tab.
		Assert.Equal(6, PlayerInfo.Last_Store_Tab);
	}

	[Fact]
	public void TheCampIconAsksThenReturnsToCamp()
	{
		BootGame();
		MapScene();
		Tap(campIcon);
		Assert.Equal(0, campPopup.transform.position.x);
		Tap(campNo);
		Assert.Equal(500, campPopup.transform.position.x);
		Tap(campIcon); Tap(campYes);
		Assert.Equal("YourCamp", Application.loadedLevelName);
		// A destroyed Unity object compares as false, so the GameManager must be gone after
		// returning to camp.
		Assert.False(manager);
	}
}
