/*
 * Builds a hunt level in code for tests and drives the player's boat through simulated touches.
 * Obj creates objects inactive and records them in made. Components and fields can be set before
 * Wake turns them all on at once, which is when the engine calls Awake. Prefab registers a
 * finished object with Host, switches its whole hierarchy on and drops it from made. Start seeds
 * Random and stores the hunt time and pickup kinds in statics that Build reads when Host loads the
 * level. It then boots, registers boat and gun resources, loads the level and steps frames until
 * it is playing. DriveTo and Shoot hold the left stick at (200, 200) or the right stick at (720,
 * 320), turning world directions into stick directions with Stick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A hunt level ("Hunt_Bayou" unless told) as its Unity scene holds it, the prefabs the code loads, and a player's hands on it.
public static class HuntScene
{
	/// <summary>
	/// Sprite id given to the bait prefab in Build.
	/// </summary>
	public const int BaitSpriteId = 40;
	/// <summary>
	/// Set by Start and read by Build, because the scene builder takes no arguments.
	/// </summary>
	static float HuntTime;
	static pickupTypes[] Pickups;
	/// <summary>
	/// Four trap zones; NearestTrap indexes trapTriggers over the same count.
	/// </summary>
	public static Vector3[] TrapPos = { new Vector3(6, 0, 2), new Vector3(-2, 0, 9), new Vector3(-9, 0, -1), new Vector3(1, 0, -9) };
	public static Vector3[] PickupPos = { new Vector3(-7, 0, -7) };
	/// <summary>
	/// Objects waiting for the next Wake.
	/// </summary>
	static List<GameObject> made = new List<GameObject>();

	/// <summary>
	/// Unlike Screens.Obj, the position here is local to the parent.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// Inactive objects get no Awake, so fields set after AddComponent are in place before the
		// component starts.
		g.active = false;
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		made.Add(g);
		return g;
	}
	static T Add<T>(this GameObject g, Action<T> set = null) where T : Component { var c = g.AddComponent<T>(); set?.Invoke(c); return c; }
	/// <summary>
	/// Activates every recorded object, in creation order, and empties the list for the next build.
	/// </summary>
	static void Wake() { foreach (var g in made) g.active = true; made.Clear(); }
	static GameObject Prefab(GameObject g)
	{
		Host.Prefab(g);
		// Includes inactive children and removes them from made, so a later Wake does not touch
		// the prefab.
		foreach (var x in g.GetComponentsInChildren<Transform>(true)) { x.gameObject.active = true; made.Remove(x.gameObject); }
		return g;
	}
	/// <summary>
	/// Every clip lasts half a second.
	/// </summary>
	static AudioClip Clip(string n) { return Host.NewAudioClip(n, 0.5f); }
	static GameObject Sprite(string name, int id, float size)
	{
		var g = Obj(name);
		g.Add<tk2dSprite>(s => s.spriteId = id); g.Add<MeshRenderer>();
		// Size 0 leaves the sprite without a collider; otherwise it gets a trigger cube of that
		// size.
		if (size > 0) g.Add<BoxCollider>(c => { c.size = Vector3.one * size; c.isTrigger = true; });
		return g;
	}
	static GameObject Text(string name, GameObject parent = null) { var g = Obj(name, parent); g.Add<tk2dTextMesh>(); return g; }
	/// <summary>
	/// A mesh of four zero vertices, enough for code that reshapes the aimer's quad.
	/// </summary>
	static Mesh Quad() { var m = new Mesh(); m.vertices = new Vector3[4]; return m; }

	public static GameObject Boat(string name)
	{
		var g = Obj(name);
		g.Add<Rigidbody>(r => { r.drag = 2; r.angularDrag = 3; });
		g.Add<BoxCollider>(c => c.size = new Vector3(1, 0.6f, 2));
		// All children but "boat" sit at y 0.3; motor at z -1, shooter node at z 0.4, and driver
		// node and boat at z -0.5.
		foreach (var n in new[] { "motor", "driver node", "shooter node", "boat" }) Obj(n, g, 0, n == "boat" ? 0 : 0.3f, n == "motor" ? -1 : n == "shooter node" ? 0.4f : -0.5f);
		g.transform.Find("boat").gameObject.Add<MeshRenderer>();
		// Each call makes a new prefab, so motor jet and wake get separate ones.
		Func<GameObject> fx = () => { var f = Obj("fx"); f.Add<ParticleEmitter>(); f.Add<ParticleAnimator>(); return Prefab(f); };
		g.Add<Boat_Controller>(b => { b.FXprefabMotorJet = fx(); b.FXprefabWake = fx(); });
		return Prefab(g);
	}

	public static GameObject Gator(string name, int dollars, int xp)
	{
		var g = Obj(name);
		g.Add<BoxCollider>(c => c.size = new Vector3(1, 1.2f, 2));
		// Jaw collider at the front (z 1.2) and tail at the back (z -1).
		Obj("jaw", g, 0, 0, 1.2f).Add<BoxCollider>(c => c.size = Vector3.one * 0.6f); Obj("tail4", g, 0, 0, -1);
		var a = g.Add<Animation>();
		// Eleven clips of one second each, named as the gator script plays them.
		foreach (var n in "idle1 swim_slow swim_fast thrash tail_attack1 tail_attack2 tail_attack3 bite1 bite2 bite3 gethit".Split(' ')) a.AddClip(Host.NewAnimationClip(n, 1), n);
		// Reward values per kind, set before the prefab is finished.
		g.Add<gatorScript>(s => { s.twk_stat_dollars = dollars; s.twk_stat_xp = xp; });
		return Prefab(g);
	}

	// The game as the player reaches the hunt: boot objects, loading screen, prefabs under Resources, then the level loads.
	public static GatorHunting_Controller Start(Func<GameObject> boot, float huntTime = 90, string level = "Hunt_Bayou", params pickupTypes[] pickups)
	{
		// A fixed seed makes random choices the same on every run.
		UnityEngine.Random.seed = 7;
		// With no kinds passed, the level gets a single cash pickup.
		HuntTime = huntTime; Pickups = pickups.Length > 0 ? pickups : new[] { pickupTypes.cash };
		var pi = boot().GetComponent<PlayerInformation>();
		pi.boat_prefabs = new[] { "boat_airboat", "boat_bass", "boat_jon", "boat_mud" };
		pi.LOADED_BOATS = true;
		// Each boat prefab is registered under "boats/", where Build later finds boat_bass.
		foreach (var n in pi.boat_prefabs) Host.Resource("boats/" + n, Boat(n));
		var gun = Obj("gun_pistol"); Obj("muzzle", gun, 0, 0, 0.3f).Add<MeshRenderer>(); gun.Add<gunScript>();
		Host.Resource("guns/gun_pistol", Prefab(gun));
		Obj("LoadingScreen").Add<LoadingScreen>(); Wake();
		// The level's builder runs when LoadingBegins loads the level.
		Host.Scene(level, Build);
		// An empty results scene, so loading it at the end of a hunt succeeds.
		Host.Scene("ConfigureCharacter_Results", () => { });
		LoadingScreen.m.LoadingBegins(level, true);
		// Steps at most five frames, stopping once the level is loaded and the controller has left
		// the loading state.
		for (int i = 0; i < 5 && (Application.loadedLevelName != level || Ctl.m_GameState == GameState.loading); i++) Host.Frame();
		return Ctl;
	}

	static void Build()
	{
		// Ctl finds the controller by this object name.
		var c = Obj("gatorHuntManager").Add<GatorHunting_Controller>();
		c.totalHuntTime = HuntTime; c.tweakTrapWaitTime = 10; c.tweakTrapCoolDownTime = 5;
		c.sprIDgreen = 1; c.sprIDyellow = 2; c.sprIDred = 3;
		c.Bullet_Prefabs = new[] { Prefab(Obj("bullet").Add<Bullet>().gameObject) };
		c.prefabNavBot = Prefab(Obj("navbot").Add<NavMeshAgent>().gameObject);
		c.prefabTrapModel = Prefab(Obj("trap model"));
		var bait = Sprite("bait", BaitSpriteId, 0.3f); bait.layer = 10; /* the bait menu's tap layer */ Text("type", bait); Text("count", bait);
		c.prefabBaitSprite = Prefab(bait);
		var aim = Obj("aimer arc"); aim.Add<MeshFilter>(f => f.sharedMesh = Quad()); aim.Add<MeshRenderer>();
		c.prefabAimerArc = Prefab(aim);
		var timer = Obj("pickup timer"); var ts = Sprite("icon", 0, 0); ts.transform.parent = timer.transform; var tt = Text("time", timer);
		timer.Add<PickupTimerScript>(p => { p.spr = ts.GetComponent<tk2dSprite>(); p.tex = tt.GetComponent<tk2dTextMesh>(); });
		c.prefabPickupTimer = Prefab(timer);
		c.prefabHuntPickups = Pickups.Select(t => { var p = Obj("pickup " + t); p.Add<SphereCollider>(s => { s.isTrigger = true; s.radius = 1; }); p.Add<pickupScript>(s => s.pickupType = t); return Prefab(p); }).ToArray();
		// Seven gator kinds with rising rewards, e.g. small gives 60 dollars and 10 xp, giant 250
		// and 60.
		c.prefabGators = new[] { Gator("small", 60, 10), Gator("normal", 100, 25), Gator("sneaky", 120, 30), Gator("fast", 140, 35), Gator("giant", 250, 60), Gator("thrasher", 180, 45), Gator("aggressive", 200, 50) };
		// Reads back the resources Start registered, so Build only works after Start.
		c.prefabGuns = new[] { Host.ResourceObjects["guns/gun_pistol"] as GameObject };
		c.prefabBoat = Host.ResourceObjects["boats/boat_bass"] as GameObject;
		c.prefabTrapSprite = Prefab(Sprite("trap sprite", 2, 1)); c.prefabTrapSprite.layer = 14; // the hunt's tap layer
		var arrow = Sprite("arrow", 14, 1); arrow.layer = 14; arrow.Add<gui3d>(g => { g.bounceY = true; g.bounceScaleUp = 0.1f; g.bounceFreq = 1; });
		c.prefabArrowSprite = Prefab(arrow);
		c.prefabPointerSprite = Prefab(Sprite("pointer", 14, 0));
		var slide = Text("slide text"); slide.Add<slideOffScreen>();
		c.prefabTextTrapSprung = Prefab(slide);
		c.prefabTextHuntOver = Prefab(Text("hunt over"));
		c.sound_motor_idle = Clip("idle"); c.sound_motor_roar = Clip("roar"); c.sound_kaChing = Clip("kaching"); c.sound_pickup = Clip("pickup");
		c.sound_menuClick = Clip("click"); c.sound_menuClank = Clip("clank"); c.sound_raceReady = Clip("ready"); c.sound_raceStart = Clip("start");
		c.sound_raceEnd = Clip("end"); c.sound_reloadGun = Clip("reload"); c.sound_gator_shot = Clip("gator shot");
		c.sound_shootGun = new[] { Clip("bang") }; c.sound_gator_voice = new[] { Clip("growl1"), Clip("growl2") }; c.sound_placeTrap = new[] { Clip("plop") };

		// The GUI camera at y 100 sits apart from the world camera.
		var gui = Obj("GUI Camera", null, 0, 100, 0).Add<Camera>(k => { k.orthographic = true; k.orthographicSize = 1; });
		// Tagged so Camera.main finds it; from (-7, 10, -7) it looks along (7, -10, 7), straight
		// at the origin.
		var main = Obj("Main Camera", null, -7, 10, -7); main.tag = "MainCamera"; main.Add<Camera>();
		main.transform.rotation = Quaternion.LookRotation(new Vector3(7, -10, 7));
		// Stick and HUD are children of the GUI camera, five units in front of it.
		var stick = Obj("DualStick_Prefab", gui.gameObject, 0, 0, 5);
		var health = Obj("health", stick); health.Add<MeshFilter>(); var bar = health.Add<ScaleHealth>();
		stick.Add<GUIControls_DualStick>(d => { d.Scale_Health = bar; d.Time_Text = Text("clock", stick).GetComponent<tk2dTextMesh>(); });
		// Four score rows, with backgrounds stepping 0.1 down per place.
		var hud = Obj("scores", gui.gameObject, 1, 0.8f, 5);
		hud.Add<ScoreDisplay>(s =>
		{
			s.Name_Text = Text("name", hud).GetComponent<tk2dTextMesh>();
			s.Score_Text = Enumerable.Range(0, 4).Select(i => Text("score" + i, hud).GetComponent<tk2dTextMesh>()).ToArray();
			s.Backgrounds = Enumerable.Range(0, 4).Select(i => Obj("bg" + i, hud, 0, -0.1f * i).transform).ToArray();
			s.places = Enumerable.Range(0, 4).Select(i => Obj("place" + i, hud)).ToArray();
			s.m_Background = Obj("my bg", hud).transform;
		});

		var water = Obj("Water"); water.tag = "SwampWater";
		// The high-detail water is a 20 by 20 square centred on the origin, covering every spawn,
		// trap and pickup spot.
		var hi = Obj("hi", water); hi.Add<MeshFilter>(f => { var m = new Mesh(); m.vertices = new[] { new Vector3(-10, 0, -10), new Vector3(10, 0, -10), new Vector3(-10, 0, 10), new Vector3(10, 0, 10) }; f.sharedMesh = m; }); hi.Add<MeshRenderer>();
		var lo = Obj("lo", water); lo.Add<MeshFilter>(); lo.Add<MeshRenderer>();
		water.Add<MeshWave>(w =>
		{
			w.hiDetailWater = hi; w.loDetailWater = lo; w.numWaves = 1;
			w.wave_amp = new[] { 0.05f }; w.wave_freq = new[] { 1f }; w.wave_len = new[] { 4f }; w.wave_speedDir = new[] { new Vector2(1, 0.5f) };
			w.sound_splashes = new[] { Clip("splash") };
			w.fxPlop_small = w.fxRipl_small = Prefab(Obj("ripple"));
		});
		var spawns = new[] { new Vector3(0, 0, 0), new Vector3(-4, 0, 4), new Vector3(4, 0, -4), new Vector3(-4, 0, -4) };
		foreach (var p in spawns) Obj("SpawnPoint", null, p.x, p.y, p.z).tag = "SpawnPoint";
		foreach (var p in TrapPos)
		{
			var t = Obj("TrapZone", null, p.x, p.y, p.z); t.tag = "TrapTrigger";
			// Each zone has a 60/30/5 percent mix of normal, small and giant gators.
			t.Add<GizmoDisplay>(z => { z.percentGatorNormal = 60; z.percentGatorSmall = 30; z.percentGatorGiant = 5; });
		}
		foreach (var p in PickupPos) Obj("PickupTrigger", null, p.x, p.y, p.z).tag = "PickupTrigger";
		Obj("lilies", null, 1, 0, 1).Add<floater>(f => f.thinScum = true);
		Obj("log", null, -3, 0.5f, 1).Add<floater>(f => { f.bobAngle = true; f.randRotate = 1; });
		Obj("cypress reflection", null, 5, 0, 5).Add<fakeReflection>();
		Obj("falling branch", null, 2, 2, -2).Add<debrisObject>();
		// Wakes all of the level at once, so components start after every reference is set.
		Wake();
	}

	/// <summary>
	/// Looked up on every call, so it follows the controller into each newly loaded level.
	/// </summary>
	public static GatorHunting_Controller Ctl { get { return GameObject.Find("gatorHuntManager").GetComponent<GatorHunting_Controller>(); } }
	public static Boat_Controller Me { get { return Ctl.playerBoat; } }
	/// <summary>
	/// Turns a world xz direction into a screen direction to match the camera's diagonal view: (1,
	/// 0, 1) gives (0, 2), normalized to (0, 1), straight up. A zero vector stays zero.
	/// </summary>
	static Vector2 Stick(Vector3 world) { var v = new Vector3(world.x - world.z, world.x + world.z, 0); return v.normalized; }

	// Holds the left stick toward a place until the boat is within reach of it; true if it got there.
	public static bool DriveTo(Vector3 target, float within, float seconds = 40)
	{
		bool held = false;
		// Steps at 30 frames per second, so 40 seconds allow at most 1200 frames.
		for (float t = 0; t < seconds; t += 1 / 30f)
		{
			Vector3 d = target - Me.transform.position; d.y = 0;
			if (d.magnitude < within) break;
			// The push grows with distance, 20 + 20d pixels and at most 80: 2 units away gives 60,
			// 3 or more gives 80.
			Vector2 s = new Vector2(200, 200) + Stick(d) * Mathf.Min(80, 20 + d.magnitude * 20);
			// The first frame only puts the finger down at the stick's centre; later frames move
			// it.
			if (!held) Host.Touch(200, 200, TouchPhase.Began); else Host.Touch(s.x, s.y, TouchPhase.Moved);
			held = true;
			Host.Frame();
		}
		// Lifts the finger and gives one frame before measuring the final distance.
		Host.Touch(200, 200, TouchPhase.Ended); Host.Frame();
		Vector3 e = target - Me.transform.position; e.y = 0;
		return e.magnitude < within;
	}

	// Holds the right stick toward a target for some seconds (or until told to stop).
	public static void Shoot(Func<Vector3> target, float seconds, Func<bool> done = null)
	{
		// Uses touch id 1, so it can run alongside a touch on the left stick.
		Host.Touch(720, 320, TouchPhase.Began, 1); Host.Frame();
		// done is checked before each frame, and the target is read again every frame so a moving
		// gator is tracked.
		for (float t = 0; t < seconds && (done == null || !done()); t += 1 / 30f)
		{
			Vector2 s = new Vector2(720, 320) + Stick(target() - Me.transform.position) * 80;
			Host.Touch(s.x, s.y, TouchPhase.Moved, 1); Host.Frame();
		}
		Host.Touch(720, 320, TouchPhase.Ended, 1); Host.Frame();
	}

	/// <summary>
	/// Moves the boat and clears its velocity, so it does not keep drifting.
	/// </summary>
	public static void Put(Vector3 p) { Me.transform.position = p; Me.rigidbody.velocity = Vector3.zero; }
	/// <summary>
	/// World points go through the main camera, HUD points through the controller's GUI camera.
	/// </summary>
	public static void TapWorld(Vector3 p) { var s = Camera.main.WorldToScreenPoint(p); Host.Tap(s.x, s.y); }
	public static void TapGui(Vector3 p) { var s = Ctl.GUI_Camera.WorldToScreenPoint(p); Host.Tap(s.x, s.y); }
	/// <summary>
	/// Index of the trap trigger closest to the point, by squared distance.
	/// </summary>
	public static int NearestTrap(Vector3 from) { return Enumerable.Range(0, TrapPos.Length).OrderBy(i => (Ctl.trapTriggers[i].transform.position - from).sqrMagnitude).First(); }
}
