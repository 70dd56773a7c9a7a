/*
 * Tests for the generic screen helpers: input routing, scroll text, scroll areas, resolution
 * layout, viewport fitting and edge alignment. GuiScene's Obj records every object it makes. Add
 * attaches a component and sets its fields straight away, and Wake then activates all recorded
 * objects in creation order. Later helpers place the GUI camera, INPUT, buttons, scroll text and
 * the camp HUD on top of that. At, Tap and Drag turn scene objects and offsets into screen touches
 * fed through Host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Scenes for the camp, boats, map and screen-helper tests: objects are built inactive with their inspector
// fields set, then woken together, as a Unity scene loads. The GUI camera is orthographic (size 1) at z -10.
public abstract class GuiScene : Fresh
{
	/// <summary>
	/// Objects waiting for Wake. It is cleared on each Wake, so a later Wake only activates objects
	/// built after it.
	/// </summary>
	readonly List<GameObject> built = new List<GameObject>();
	protected Camera gui;

	protected GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		var g = new GameObject(name);
		// Kept inactive so components added later do not start before their fields are set.
		g.active = false;
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 0);
		built.Add(g);
		return g;
	}
	protected T Add<T>(GameObject g, Action<T> set = null) where T : Component { var c = g.AddComponent<T>(); set?.Invoke(c); return c; }
	/// <summary>
	/// Copies the list before clearing it, then activates in the order the objects were built.
	/// </summary>
	protected void Wake() { var l = built.ToList(); built.Clear(); foreach (var g in l) g.active = true; }

	// The boot scene's objects; the GUI skin asset holds the custom styles ScrollText draws with.
	protected GameObject BootGame() { var g = Boot(); PlayerInfo.m.m_Skin.customStyles = new GUIStyle[6]; return g; }
	protected void Loading() { Add<LoadingScreen>(Obj("LoadingScreen")); }
	protected Camera GuiCamera(GameObject parent = null)
	{
		var g = Obj("GUI Camera", parent);
		g.transform.localPosition = new Vector3(0, 0, -10);
		// Size 1 makes the view 2 units tall. On a 640-pixel-high screen that is 320 pixels per
		// unit, and the ScrollText test's box sizes follow from it.
		return gui = Add<Camera>(g, c => { c.orthographic = true; c.orthographicSize = 1; });
	}
	protected void Input() { Add<INPUT>(Obj("INPUT"), i => i.m_Camera = gui); }
	// A button's touch area on the GUI layer (10), reporting its taps to its screen unless told.
	protected GameObject Btn(string name, GameObject parent, float x, float y, bool report = true)
	{
		var g = Obj(name, parent, x, y);
		g.layer = 10;
		Add<BoxCollider>(g, b => b.size = new Vector3(0.2f, 0.2f, 1));
		if (report) Add<Report_Button>(g);
		return g;
	}
	protected tk2dTextMesh Text(string name, GameObject parent, string text = "") { return Add<tk2dTextMesh>(Obj(name, parent), t => t.text = text); }
	protected ScrollText Scroll(string name, GameObject parent, bool scrollable = false)
	{
		var g = Obj(name, parent);
		var tl = Obj("topleft", g, -0.5f, 0.3f); var br = Obj("bottomright", g, 0.5f, -0.3f);
		return Add<ScrollText>(g, s => { s.mainCamera = gui; s.m_Sphere_topleft = tl.transform; s.m_Sphere_bottomright = br.transform; s.SCROLLABLE = scrollable; });
	}
	protected HelpPopup Help(GameObject parent, string text)
	{
		var g = Obj("HelpPopup", parent, 500, 0);
		var t = Scroll("HelpText", g);
		return Add<HelpPopup>(g, h => { h.m_Text = text; h.m_ScrollText = t; });
	}
	/// <summary>
	/// Screen pixels of the object through the GUI camera, which Tap and the input test feed to
	/// Host.
	/// </summary>
	protected Vector3 At(GameObject g) { return gui.WorldToScreenPoint(g.transform.position); }
	protected void Tap(GameObject g) { var p = At(g); Host.Tap(p.x, p.y); }
	/// <summary>
	/// Began, a half-way move, the full move and ended, each followed by a frame, so scrolling code
	/// sees two moves before the release.
	/// </summary>
	protected void Drag(float x, float y, float dx, float dy)
	{
		Host.Touch(x, y, TouchPhase.Began); Host.Frame();
		Host.Touch(x + dx / 2, y + dy / 2, TouchPhase.Moved); Host.Frame();
		Host.Touch(x + dx, y + dy, TouchPhase.Moved); Host.Frame();
		Host.Touch(x + dx, y + dy, TouchPhase.Ended); Host.Frame();
	}

	// A main camera, the swamp water the boats float on, and a boat prefab for each boat at boats/<Prefab>.
	protected void Swamp()
	{
		// Tagged so code that looks up the main camera by tag finds this one.
		Add<Camera>(Obj("Main Camera")).gameObject.tag = "MainCamera";
		var w = Obj("Water"); w.tag = "SwampWater";
		var hi = Obj("hi", w); Add<MeshFilter>(hi); Add<MeshRenderer>(hi);
		var lo = Obj("lo", w); Add<MeshFilter>(lo); Add<MeshRenderer>(lo);
		Add<MeshWave>(w, m => { m.hiDetailWater = hi; m.loDetailWater = lo; });
		// One shared effect prefab serves as both the motor jet and the wake of every boat.
		var fx = Host.Prefab(new GameObject("fx")); fx.AddComponent<ParticleEmitter>(); fx.AddComponent<ParticleAnimator>();
		// One prefab per boat in store tab 0, registered as a resource under its Prefab stat name.
		foreach (var item in PlayerInfo.StoreItems[0])
		{
			var b = new GameObject(item.stats["Prefab"]);
			foreach (var n in new[] { "motor", "shooter node", "driver node" }) new GameObject(n).transform.parent = b.transform;
			Host.Resource("boats/" + b.name, b);
			b.AddComponent<Rigidbody>();
			var bc = b.AddComponent<Boat_Controller>(); bc.FXprefabMotorJet = bc.FXprefabWake = fx;
		}
	}

	// The camp HUD (PlayerStats) laid out by ResolutionManager from CampHUD_<ratio> in Resources.
	protected PlayerStats CampHud()
	{
		var hud = Obj("CampHUD");
		var bar = Obj("Experience_Bar", hud); Add<MeshFilter>(bar);
		var s = Add<PlayerStats>(hud, p =>
		{
			p.Experience_Bar = Add<ScaleHealth>(bar);
			p.Cajun_Coins = Text("Cajun_Coins", hud); p.Swamp_Bucks = Text("Swamp_Bucks", hud); p.Level_Number = Text("Level_Number", hud);
		});
		// Added after PlayerStats has its fields, on the same HUD object, to place its children
		// for the screen ratio.
		Add<ResolutionManager>(hud);
		return s;
	}
}

public class ScreenTests : GuiScene
{
	[Fact]
	public void InputTurnsTouchesIntoCursorMessagesForButtons()
	{
		BootGame(); Loading(); GuiCamera(); Input();
		var root = Obj("ConfigureCamp"); Add<ConfigureCamp>(root);
		var exit = Btn("exit", root, 1.2f, 0.8f);
		var look = exit.GetComponent<Report_Button>(); look.on = Obj("on", exit); look.off = Obj("off", exit);
		var water = Obj("water"); water.transform.position = new Vector3(0, 0, -1);   // a scene object in front, off the GUI layer
		Add<BoxCollider>(water, b => b.size = new Vector3(5, 5, 0.1f));
		Wake(); Host.Frames(4);

		var p = At(exit);
		Host.Touch(p.x, p.y, TouchPhase.Began); Host.Frame();
		// Pressing on the button shows its on look. Moving off shows off, and ending the touch
		// there loads nothing, so only a full tap counts.
		Assert.True(look.on.active && !look.off.active);
		Host.Touch(100, 100, TouchPhase.Moved); Host.Frame();
		Assert.True(!look.on.active && look.off.active);
		Host.Touch(100, 100, TouchPhase.Ended); Host.Frames(2);
		Assert.DoesNotContain("YourCamp", Host.LoadedScenes);

		Tap(exit); Host.Frame();
		Assert.Equal("YourCamp", Application.loadedLevelName);
	}

	[Fact]
	public void ScrollTextLaysOutItsBoxAndScrollsByTheFingerDrag()
	{
		BootGame(); GuiCamera(); Input();
		var text = Scroll("Info", null, scrollable: true);
		Wake();
		text.Setup("Gators bite.");
		Host.Frame();
		var r = Host.GUIAreas.Single();
		// Worked numbers: the box spans 1 by 0.6 units, which is 320 by 192 pixels. Its left edge
		// is 480 - 160 = 320, and its top is 320 - 0.3 × 320 = 224 from the top of the screen.
		Assert.Equal((320, 224, 320, 192), ((int)Math.Round(r.x), (int)Math.Round(r.y), (int)Math.Round(r.width), (int)Math.Round(r.height)));
		Assert.Contains("Gators bite.", Host.GUIDrawn);

		Drag(480, 10, 0, 60);            // outside the box: no scroll
		Assert.Equal(0f, Host.GUIScrolls.Single().y);
		Drag(480, 320, 0, 40);
		// A 40-pixel drag inside the box scrolls the text by 40.
		Assert.Equal(40f, Host.GUIScrolls.Single().y);

		text.Close(); Host.Frame();
		Assert.Empty(Host.GUIDrawn);
	}

	[Fact]
	public void ScrollAreaMovesItsContentWhenDraggedInside()
	{
		GuiCamera();
		var area = Add<ScrollArea>(Obj("List"), a => { a.GUI_Camera = gui; a.ScrollRect = new Rect(0, 0, 1, 1); });
		Wake();
		Drag(480, 320, 0, 100);
		Assert.Equal(-0.5f, area.transform.position.y, 3);
		Drag(100, 600, 0, 60);           // a later drag outside the box: no scroll
		Assert.Equal(-0.5f, area.transform.position.y, 3);
	}

	[Theory]
	[InlineData(960, 640, -1.2f, 1.3f)]
	[InlineData(1280, 720, -1.5f, 1.6f)]
	public void ResolutionManagerPlacesChildrenFromTheLayoutForTheScreenAspect(int w, int h, float coinsX, float levelX)
	{
		Host.Screen(w, h);
		BootGame(); Loading(); GuiCamera();
		var hud = CampHud();
		Wake(); Host.Frame();
		// 960×640 has ratio 1.5 and 1280×720 about 1.78, so each row reads a different CampHUD
		// layout.
		Assert.Equal(new Vector3(coinsX, 0.9f, 0), hud.Cajun_Coins.transform.position);
		Assert.Equal(new Vector3(levelX, 0.9f, 0), hud.Level_Number.transform.position);
		Assert.Equal(new Vector3(0.6f, 1, 0.1f), hud.Experience_Bar.transform.localScale);
		// The loading screen is expected to be switched off once the HUD is laid out.
		Assert.False(LoadingScreen.ENABLED);
	}

	[Theory]
	[InlineData(960, 640, 0f, 1f)]
	[InlineData(1280, 720, 0.08f, 0.84f)]
	public void ViewportCalculatorFitsTheCameraToTheClosestAspect(int w, int h, float x, float width)
	{
		Host.Screen(w, h);
		var cam = Obj("Camera"); Add<Camera>(cam);
		Add<ViewportCalculator>(cam, v => v.values = new[] {
			new ViewportValues { name = "3:2", ratio = 1.5f, X_Value = 0, W_Value = 1 },
			new ViewportValues { name = "16:9", ratio = 1.78f, X_Value = 0.08f, W_Value = 0.84f } });
		Wake();
		// 960/640 = 1.5 matches the 3:2 entry exactly. 1280/720 ≈ 1.778 is closest to 1.78, giving
		// the 16:9 rect.
		Assert.Equal(new Rect(x, 0, width, 1), cam.GetComponent<Camera>().rect);
	}

	[Theory]
	[InlineData(AlignVertical.None, AlignHorizontal.None, 64, -64, -1.6f, 0.8222f)]   // top left
	[InlineData(AlignVertical.Bottom, AlignHorizontal.Right, -64, 64, 1.6f, -0.8222f)] // bottom right
	public void AlignAnchorsToTheScreenEdges(AlignVertical v, AlignHorizontal hz, float xOff, float yOff, float x, float y)
	{
		Host.Screen(1280, 720);
		GuiCamera();
		var a = Obj("Coins", null, 0, 0); a.transform.localPosition = new Vector3(0, 0, 2);
		Add<Align>(a, al => { al.Vertical = v; al.Horizontal = hz; al.HorizontalOffset = xOff; al.VerticalOffset = yOff; });
		Wake(); Host.Frame();
		// Worked numbers: at 1280×720 the 2-unit-tall view is about 3.556 units wide, and 64
		// pixels is 64/360 ≈ 0.178 units. The left edge -1.778 + 0.178 gives -1.6, and the top 1 -
		// 0.178 gives 0.8222.
		Assert.Equal(x, a.transform.position.x, 3);
		Assert.Equal(y, a.transform.position.y, 3);
		// Alignment moves only x and y; the z of 2 is kept.
		Assert.Equal(2, a.transform.position.z);
	}
}
