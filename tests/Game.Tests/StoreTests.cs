/*
 * Tests of the store scene, played through taps. Launch boots a saved player past the tutorial and
 * registers BuildStore for the Store scene. Open sets the tab and item the store starts on and
 * enters the store through the loading screen. Buy taps the front item and its purchase button.
 * BuildStore fills the static cam and store that the tap helpers and assertions read, so Open must
 * come before them. Reload relaunches and boots to check what was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The store as a player taps through it. The Store scene is built as the Unity scene holds it: a GUI camera, INPUT,
// the carousel with its item prefab, tabs, item info popup, message popups with their buttons, texts; touch targets
// have colliders. Buttons sit under the carousel (they report upwards to it) on its turning axis; the orthographic
// camera stands far back, as the popups under the turning carousel wander in depth.
public class StoreTests : Fresh
{
	/// <summary>
	/// Set by BuildStore and read by Tap, ItemsShown and the assertions; the premium test replaces
	/// it with its own camera.
	/// </summary>
	static Camera cam;
	static Store_Carousel store;

	// The boot scene's objects (PlayerInformation, DATA, Sound, the loading screen, the store listener); a player past the tutorial.
	void Launch(int level, int coins, int bucks)
	{
		// Six fresh GUIStyles: Select makes a new style for each null entry of the new array.
		Boot().GetComponent<PlayerInformation>().m_Skin.customStyles = new GUIStyle[6].Select(s => new GUIStyle()).ToArray();
		new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		new GameObject("StoreKitListener").AddComponent<StoreKitListener>();
		// One past MAX_TUTORIAL puts the player past the tutorial.
		PlayerInfo.Tutorial_Level = PlayerInfo.MAX_TUTORIAL + 1;
		PlayerInfo.Level = level; PlayerInfo.CajunCoins = coins; PlayerInfo.SwampBucks = bucks;
		// The values are written to DATA and saved as well as set on PlayerInfo, so a later Reload
		// starts from them.
		DATA.SET("Tutorial_Level", PlayerInfo.Tutorial_Level); DATA.SET("Level", level); DATA.SET("CajunCoins", coins); DATA.SET("SwampBucks", bucks);
		DATA.SaveData();
		Host.Scene("Store", BuildStore);
		Host.Frame();
	}

	// The store entered through the loading screen on a tab and item, as the camp, map and boat screens enter it.
	void Open(int tab, int item = -1)
	{
		PlayerInfo.Last_Store_Tab = tab;
		// Counts the displayed items after the chosen one. For item 2 in a tab whose items 3 and 4
		// are both displayed, the count is 2, and the last displayed item gives 0. With no item
		// given, -1 is stored.
		PlayerInfo.Last_Store_Item = item < 0 ? -1 : PlayerInfo.StoreItems[tab].Skip(item + 1).Count(i => i.DisplayInStore);
		LoadingScreen.m.LoadingBegins("Store", true);
		// Thirty frames let the load and the carousel's setup finish.
		Host.Frames(30);
	}

	/// <summary>
	/// The position is local to the parent, on layer 10. The default zero box adds no collider.
	/// </summary>
	static GameObject Obj(string name, Transform parent, Vector3 at, Vector3 box = default)
	{
		var g = new GameObject(name);
		g.transform.parent = parent; g.transform.localPosition = at; g.layer = 10;
		if (box != Vector3.zero) g.AddComponent<BoxCollider>().size = box;
		return g;
	}
	/// <summary>
	/// A button sits on the carousel's axis at height y, with a 3 × 0.8 × 3 collider.
	/// </summary>
	static Report_Button Button(string name, Transform parent, float y) { return Obj(name, parent, new Vector3(0, y, 0), new Vector3(3, 0.8f, 3)).AddComponent<Report_Button>(); }
	/// <summary>
	/// Corner markers sit at (-2, 1) and (2, -1) from the text and are read through cam, so cam
	/// must be set first.
	/// </summary>
	static ScrollText Text(string name)
	{
		var t = Obj(name, null, Vector3.zero).AddComponent<ScrollText>();
		t.mainCamera = cam;
		t.m_Sphere_topleft = Obj("tl", t.transform, new Vector3(-2, 1, 0)).transform;
		t.m_Sphere_bottomright = Obj("br", t.transform, new Vector3(2, -1, 0)).transform;
		return t;
	}

	internal static void BuildStore()
	{
		var eye = new GameObject("GUI Camera") { tag = "MainCamera" };
		// Standing at z -100 keeps everything that moves in depth in front of the camera.
		cam = eye.AddComponent<Camera>(); cam.orthographic = true; eye.transform.position = new Vector3(0, 0, -100);
		new GameObject("INPUT").AddComponent<INPUT>();
		var go = Obj("Carousel", null, Vector3.up);
		go.active = false;
		store = go.AddComponent<Store_Carousel>();
		store.GUI_Camera = cam;
		store.RotateBox = new Rect(0, 0, 14, 4);
		store.Item_Name = Text("Item Name"); store.Item_Description = Text("Item Description");
		store.TabCover = new GameObject("TabCover");
		store.Caching_Text = new GameObject("Caching Text").AddComponent<tk2dTextMesh>();
		store.Coin_Button = Button("coins", go.transform, -5.2f); store.Other_Button = Button("other", go.transform, -5.2f);
		Button("exit", go.transform, 3.5f);
		// Tab order matches the StoreItems index, 0 for boats through 5 for characters; tab 6 is
		// reached through the coins button.
		string[] tabs = { "boats", "camp", "traps", "guns", "clothing", "characters" };
		// Tabs sit 2 apart from x -5 to 5 (2 × i - 5) at y 3.5, with the on and off objects at the
		// same spot.
		store.tab_info = tabs.Select((n, i) => new Button_Info { name = n,
			on = Obj(n + "_on", null, new Vector3(2 * i - 5, 3.5f, 0), new Vector3(1.8f, 0.8f, 0.1f)),
			off = Obj(n + "_off", null, new Vector3(2 * i - 5, 3.5f, 0), new Vector3(1.8f, 0.8f, 0.1f)) }).ToArray();

		var prefab = Obj("Store Item", null, new Vector3(0, 1, -2));           // in front of the carousel's centre
		prefab.AddComponent<MeshRenderer>(); prefab.AddComponent<tk2dSprite>();
		// Only Background gets a collider, so it is the touch target of each item.
		foreach (var n in new[] { "Coins", "SwampBucks", "Owned", "Level", "Required", "Quantity", "Amount", "Background", "TrapNum" })
		{
			var c = Obj(n, prefab.transform, Vector3.zero, n == "Background" ? new Vector3(1, 1, 0.1f) : default);
			c.AddComponent<MeshRenderer>(); c.AddComponent<tk2dTextMesh>();
		}
		store.Store_Item_Prefab = Host.Prefab(prefab);

		// The item info waits at x 50 and the message popups at x 100; a popup counts as shown at
		// local zero.
		var info = Obj("Item Info", go.transform, new Vector3(50, 0, 0));
		var popup = store.item_info_popup = info.AddComponent<ItemInfoPopup>();
		popup.icon = info.AddComponent<tk2dSprite>();
		popup.item_name = Text("Info Name"); popup.item_tooltip = Text("Info Tooltip"); popup.item_stats = Text("Info Stats");
		popup.item_stats.DUAL = true;
		Button("purchase", info.transform, -3.5f); Button("cancel", info.transform, -4.5f);
		// Each pair names a Popup_ field and its close button. The button names are the
		// lower-cased field names, except Failed's "failure", and Processing has no button. The
		// refusal test relies on this by pressing popup.ToLower().
		foreach (var (field, button) in new[] { ("NotEnoughCoins", "notenoughcoins"), ("NotEnoughBucks", "notenoughbucks"), ("NotEnoughLevels", "notenoughlevels"),
			("Success", "success"), ("Processing", null), ("Failed", "failure"), ("WrongItem", "wrongitem"), ("Cancelled", "cancelled"), ("Timeout", "timeout"), ("NotEnoughRoom", "notenoughroom") })
		{
			var p = Obj("Popup " + field, go.transform, new Vector3(100, 0, 0));
			if (button != null) Button(button, p.transform, -3.5f);
			// GetField returns null for a name with no matching public field, and SetValue then
			// throws.
			typeof(Store_Carousel).GetField("Popup_" + field).SetValue(store, p.transform);
		}
		store.Popup_Processing_Text = Obj("Dots", store.Popup_Processing, Vector3.zero).AddComponent<tk2dTextMesh>();
		go.active = true;
	}

	void Tap(Vector3 world) { var s = cam.WorldToScreenPoint(world); Host.Tap(s.x, s.y); }
	void Press(string button) { Tap(GameObject.Find(button).transform.position); Host.Frame(); }
	/// <summary>
	/// The prefab's position (0, 1, -2) is where the front item stands.
	/// </summary>
	void TapFrontItem() { Tap(new Vector3(0, 1, -2)); }
	void Buy() { TapFrontItem(); Press("purchase"); Host.Frames(30); }
	static bool Shown(Transform popup) { return popup.localPosition == Vector3.zero; }
	static string[] Displayed(int tab) { return PlayerInfo.StoreItems[tab].Where(i => i.DisplayInStore).Select(i => i.Name).ToArray(); }
	/// <summary>
	/// Carousel items are named "tab-index", so "3-2" maps to StoreItems[3][2].Name. Only items
	/// with enabled renderers count.
	/// </summary>
	string[] ItemsShown(int tab)
	{
		return store.transform.Cast<Transform>().Where(t => t.name.StartsWith(tab + "-") && t.GetComponent<MeshRenderer>().enabled)
			.Select(t => PlayerInfo.StoreItems[tab][int.Parse(t.name.Split('-')[1])].Name).ToArray();
	}
	// What a later launch loads.
	void Reload() { Relaunch(); Boot(); }

	/// <summary>
	/// Each tab shows all its displayed items, and a 70-pixel right-to-left swipe below them brings
	/// the next item forward. Coins opens tab 6 and shows "BACK TO STORE", other returns to tab 1,
	/// and Escape goes to YourCamp.
	/// </summary>
	[Fact]
	public void EachTabFillsTheCarouselAndASwipeTurnsIt()
	{
		Launch(9, 0, 500);
		Open(0);
		Assert.Equal(Displayed(0), ItemsShown(0));
		Assert.Contains("Bass Boat", Host.GUIDrawn);                        // the front item: the last shown
		for (int tab = 1; tab < 6; tab++)
		{
			// Tapping a tab's off button turns it on and brings back tab 0's off button.
			Tap(store.tab_info[tab].off.transform.position);
			Host.Frames(30);
			Assert.Equal(Displayed(tab), ItemsShown(tab));
			Assert.True(store.tab_info[tab].on.active && !store.tab_info[tab].off.active && store.tab_info[0].off.active);
		}
		Assert.Contains("White Tank Top", Host.GUIDrawn);
		var s = cam.WorldToScreenPoint(new Vector3(3, -0.5f, 0));                         // swipe right to left below the items
		Host.Touch(s.x, s.y, TouchPhase.Began); Host.Frame();
		Host.Touch(s.x - 70, s.y, TouchPhase.Moved); Host.Frame();
		Host.Touch(s.x - 70, s.y, TouchPhase.Ended); Host.Frames(3);
		Assert.Contains("Camo Tank Top", Host.GUIDrawn);
		Press("coins");
		Host.Frames(30);
		Assert.Equal(Displayed(6), ItemsShown(6));
		Assert.Equal("BACK TO STORE", store.Caching_Text.text);
		Press("other");
		Host.Frames(30);
		Assert.Equal(Displayed(1), ItemsShown(1));
		Host.Key(KeyCode.Escape); Host.Frames(2);
		Assert.Equal("YourCamp", Application.loadedLevelName);
	}

	/// <summary>
	/// With item 2 in front, tapping the front item slides the info popup from x 50 to 0 and draws
	/// the name, description and stats. Cancel sends it back to 50 and clears POPUP.
	/// </summary>
	[Fact]
	public void TappingAnItemShowsItsInfoAndCancelClosesIt()
	{
		Launch(1, 0, 500);
		Open(3, 2);                                                                           // the shotgun in front
		TapFrontItem(); Host.Frame();
		Assert.Equal(0, store.item_info_popup.transform.position.x);
		Assert.Contains("Shotgun", Host.GUIDrawn);
		Assert.Contains(PlayerInfo.StoreItems[3][2].Desc, Host.GUIDrawn);
		Assert.Contains(Host.GUIDrawn, t => t.StartsWith("Requires Level:\nDamage:"));
		Press("cancel");
		Assert.Equal(50, store.item_info_popup.transform.position.x, 3);
		Assert.False(store.POPUP);
	}

	[Fact]
	public void ThePurchaseButtonBuysTheItemInFront()
	{
		// The price is 500 bucks from 500, leaving 0. After reload the item is owned and is boat
		// index 2.
		Launch(2, 0, 500);
		Open(0, 2);                                                                           // the bass boat: 500 bucks
		Buy();
		Assert.Equal(0, PlayerInfo.SwampBucks);
		Assert.True(GameObject.Find("0-2").transform.Find("Owned").gameObject.active);      // the carousel shows it owned
		Reload();
		Assert.Equal((0, "0,0,0,0,0", 2), (PlayerInfo.SwampBucks, PlayerInfo.PlayerOwnedItems["00000000-0000-0000-0000-000000000002"], PlayerInfo.CurrentBoatIndex));
	}

	// Each tab's effect, as a later launch loads it: the building shown in camp, the trap put in a free slot, the gun
	// equipped, the clothes owned, the character's config wearing the new hat; the price taken in bucks or coins.
	[Theory]
	[InlineData(1, 7, "camp=House:1|Shop:0|Dock:0|")]
	[InlineData(2, 6, ";0,5,-1,-1,-1,-1;")]
	[InlineData(3, 0, ";0,-1,-1,-1,-1,-1;3;")]
	[InlineData(4, 1, "")]
	[InlineData(5, 4, "|swamppeople|male|skinwhite|cap_camo|jeans_blue|tank_black|head1")]
	public void BuyingSavesTheTabsEffect(int tab, int item, string saved)
	{
		Launch(9, 100, 5000);
		Open(tab, item);
		Buy();
		var si = PlayerInfo.StoreItems[tab][item];
		Reload();
		DATA.GET("Camp_Buildings", out string camp);
		// Camp, equipped items and character are joined into one string so each row can name its
		// own part. Tab 4's empty string is always contained, so that row checks only the money
		// and the quantity.
		Assert.Contains(saved, "camp=" + camp + " equipped=" + string.Join(";", PlayerInfo.PlayerEquippedItems) + " character=" + PlayerInfo.PlayerOwnedCharacters[0]);
		// The expected money is the launch amount less the item's own costs.
		Assert.Equal((100 - si.CajunCoin_Cost, 5000 - si.SwampBuck_Cost), (PlayerInfo.CajunCoins, PlayerInfo.SwampBucks));
		Assert.Equal(si.Quantity.ToString(), PlayerInfo.PlayerOwnedItems[si.ToolID]);
	}

	/// <summary>
	/// Each row is one short of the price: level 3 against 4, 19 coins for 20, 499 bucks for 500,
	/// and 9 coins for 10. Pressing the popup's button closes it, and the money is unchanged even
	/// after reload.
	/// </summary>
	[Theory]
	[InlineData(0, 0, 3, 50, 0, "NotEnoughLevels")]                                        // airboat: level 4, 20 coins
	[InlineData(0, 0, 4, 19, 0, "NotEnoughCoins")]
	[InlineData(0, 2, 9, 0, 499, "NotEnoughBucks")]                                        // bass boat: 500 bucks
	[InlineData(6, 4, 9, 9, 0, "NotEnoughCoins")]                                          // 1000 bucks for 10 coins
	public void ARefusalShowsItsPopupAndLeavesTheMoneyAlone(int tab, int item, int level, int coins, int bucks, string popup)
	{
		Launch(level, coins, bucks);
		Open(tab, item);
		Buy();
		// The row's popup name picks its Popup_ field.
		var shown = (Transform)typeof(Store_Carousel).GetField("Popup_" + popup).GetValue(store);
		Assert.True(Shown(shown));
		Assert.Equal((coins, bucks), (PlayerInfo.CajunCoins, PlayerInfo.SwampBucks));
		Assert.DoesNotContain(PlayerInfo.StoreItems[tab][item].ToolID, PlayerInfo.PlayerOwnedItems.Keys);
		Press(popup.ToLower());
		Assert.False(Shown(shown) || store.POPUP);
		Reload();
		Assert.Equal((coins, bucks), (PlayerInfo.CajunCoins, PlayerInfo.SwampBucks));
	}

	[Fact]
	public void TrapsStackUpTo99()
	{
		// The first pack gives 90 + 5 = 95 and 10 - 3 = 7 coins. A second pack would make 100,
		// which is over 99, so NotEnoughRoom shows and nothing changes.
		Launch(9, 10, 0);
		PlayerInfo.PlayerOwnedItems["00000002-0000-0000-0000-000000000007"] = "90";
		Open(2, 7);                                                                           // beef traps: 5 for 3 coins
		Buy();
		Assert.Equal(("95", 7), (PlayerInfo.PlayerOwnedItems["00000002-0000-0000-0000-000000000007"], PlayerInfo.CajunCoins));
		Buy();
		Assert.True(Shown(store.Popup_NotEnoughRoom));
		Assert.Equal(("95", 7), (PlayerInfo.PlayerOwnedItems["00000002-0000-0000-0000-000000000007"], PlayerInfo.CajunCoins));
	}

	[Fact]
	public void CoinsTradeForBucks()
	{
		// 15 - 10 = 5 coins and 20 + 1000 = 1020 bucks.
		Launch(1, 15, 20);
		Open(6, 4);                                                                           // bundle of bucks: 1000 for 10 coins
		Buy();
		Reload();
		Assert.Equal((5, 1020), (PlayerInfo.CajunCoins, PlayerInfo.SwampBucks));
	}

	/// <summary>
	/// The first billing attempt fails and grants nothing. A purchase-succeeded event raised later
	/// grants 110 coins and logs one transaction, and a restore grants the pack again, for 220.
	/// </summary>
	[Fact]
	public void UnpaidPurchaseFailsThenAPaidOneGrantsThePackOnceAndRestoreGrantsItAgain()
	{
		Launch(1, 0, 0);
		Open(6, 1);                                                                           // bag of coins: 110 coins
		Buy();
		Assert.True(Shown(store.Popup_Failed) && !Shown(store.Popup_Processing));
		Assert.Equal(0, PlayerInfo.CajunCoins);
		Press("failure");
		Assert.False(Shown(store.Popup_Failed) || store.POPUP);
		IABAndroidManager.TestRaisePurchaseSucceeded("f8dcbb5b_3ba7_46ff_ad40_e702a6e78a2b");
		Host.Frame();
		Assert.True(Shown(store.Popup_Success));
		Press("success");
		Reload();
		DATA.GET("transactions", out string log);
		Assert.Equal((110, "|1:f8dcbb5b-3ba7-46ff-ad40-e702a6e78a2b,1"), (PlayerInfo.CajunCoins, log));
		// A fresh listener after the reload, given a frame before the restore.
		new GameObject("StoreKitListener").AddComponent<StoreKitListener>();
		Host.Frame();
		StoreKitListener.m.RestoreTransactions();
		Assert.Equal(220, PlayerInfo.CajunCoins);
	}

	[Fact]
	public void AnUnansweredPurchaseShowsTheTimeoutAfter60Seconds()
	{
		Launch(1, 0, 0);
		// Billing then never answers: at 58 s no timeout shows, and at 60 s the timeout replaces
		// the processing popup.
		Host.BillingWaits = true;
		Open(6, 0);
		Buy();
		Assert.True(Shown(store.Popup_Processing));
		Host.Run(58, 0.5f);
		Assert.False(Shown(store.Popup_Timeout));
		Host.Run(2, 0.5f);
		Assert.True(Shown(store.Popup_Timeout) && !Shown(store.Popup_Processing));
		Press("timeout");
		Assert.False(Shown(store.Popup_Timeout) || store.POPUP);
		Assert.Equal(0, PlayerInfo.CajunCoins);
	}

	[Fact]
	public void PremiumPopupOpensTheStoreOnItsItem()
	{
		Launch(1, 0, 500);
		// the camp's promotion slides in; its Premium button reports to Premium_Popup
		cam = new GameObject("Camp Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		cam.orthographic = true; cam.transform.position = new Vector3(0, 0, -100);
		new GameObject("INPUT").AddComponent<INPUT>();
		var promo = Obj("Premium_Popup", null, Vector3.zero);
		promo.active = false;
		var premium = promo.AddComponent<Premium_Popup>();
		// The popup starts at y -8 and moves toward Destination at y -3; Run(3) gives it time to
		// arrive before Premium is pressed.
		premium.Popup = Obj("Popup", promo.transform, new Vector3(0, -8, 0)).transform;
		premium.Destination = Obj("Destination", promo.transform, new Vector3(0, -3, 0)).transform;
		Button("Premium", premium.Popup, 0);
		promo.active = true;
		LoadingScreen.m.LoadingFinished();                                                    // the camp is ready
		Host.Run(3);
		Press("Premium");
		Host.Frames(30);
		Assert.Equal("Store", Application.loadedLevelName);
		Assert.Contains("Airboat", Host.GUIDrawn);                                            // the first boat not owned with a coin price
	}
}
