using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// A race level as its Unity scene holds it: cameras, water, the dual sticks, the score display, the
// "Colliders" with the checkpoint gates (0, 1, 2, then the finish line), four spawn points behind the
// finish, a pickup trigger, and the hunt manager set for racing with its prefabs and sounds.
// The results scene holds Results_SetPlace with its four place signs.
public static class RaceScene
{
	// The course: a square loop; the gates' centres, the finish last.
	public static readonly Vector3[] Gates = { new Vector3(0, 0, 20), new Vector3(20, 0, 20), new Vector3(20, 0, 0), new Vector3(0, 0, 0) };
	public static readonly Vector3 PickupAt = new Vector3(5, 0, 20);
	/// <summary>
	/// The manager is looked up by name on every call, so this always finds the one in the
	/// currently loaded level.
	/// </summary>
	public static GatorHunting_Controller Hunt { get { return GameObject.Find("gatorHuntManager").GetComponent<GatorHunting_Controller>(); } }
	public static ScoreDisplay Score;
	public static tk2dTextMesh TimeText;
	public static Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

	// Registers the race level and the results scene; the caller loads the level.
	// With oldStats the boats use the old stat system (an AI boat takes the player's boat's stats).
	public static void Register(string level, int laps = 2, bool oldStats = false)
	{
		// Clips and held are static and would otherwise carry the clips and boat positions of an
		// earlier race in the same run.
		Clips.Clear(); held.Clear();
		// Build runs only when the host loads the level; laps and oldStats are captured for it
		// until then.
		Host.Scene(level, () => Build(laps, oldStats));
		Host.Scene("ConfigureCharacter_Results", BuildResults);
	}

	static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3), string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.parent = parent;
		g.transform.localPosition = pos;
		return g;
	}
	static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }
	static tk2dTextMesh Text(string name, Transform parent) { return Add<tk2dTextMesh>(Obj(name, parent)); }
	static AudioClip Clip(string name) { return Clips[name] = Host.NewAudioClip(name, 1); }
	static BoxCollider Box(GameObject g, Vector3 size, bool trigger) { var b = Add<BoxCollider>(g); b.size = size; b.isTrigger = trigger; return b; }

	static void Build(int laps, bool oldStats)
	{
		var cam = Obj("Main Camera", null, new Vector3(-7, 10, -7), "MainCamera");
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(7, -10, 7));
		Add<Camera>(cam);
		var gui = Add<Camera>(Obj("GUI Camera", null, new Vector3(0, 0, -500)));
		gui.orthographic = true;

		var water = Obj("Water", null, Vector3.zero, "SwampWater");
		var hi = Obj("hiDetail", water.transform); Add<MeshFilter>(hi); Add<MeshRenderer>(hi);
		var lo = Obj("loDetail", water.transform); Add<MeshFilter>(lo); Add<MeshRenderer>(lo);
		var wave = Add<MeshWave>(water);
		wave.hiDetailWater = hi; wave.loDetailWater = lo;
		wave.wave_amp = wave.wave_freq = wave.wave_len = new float[0]; wave.wave_speedDir = new Vector2[0];
		wave.sound_splashes = new AudioClip[0];

		var sticks = Add<GUIControls_DualStick>(Obj("DualStick_Prefab"));
		var bar = Obj("Health", sticks.transform); Add<MeshFilter>(bar);
		sticks.Scale_Health = Add<ScaleHealth>(bar);
		sticks.Time_Text = TimeText = Text("Time", sticks.transform);

		var sd = Obj("ScoreDisplay");
		// The display is built inactive so that ScoreDisplay wakes only once all its fields are
		// set, as it would in a scene load.
		sd.active = false;
		Score = Add<ScoreDisplay>(sd);
		Score.Name_Text = Text("Name", sd.transform);
		Score.Score_Text = Enumerable.Range(0, 4).Select(i => Text("Score" + i, sd.transform)).ToArray();
		Score.Backgrounds = Enumerable.Range(0, 4).Select(i => Obj("Back" + i, sd.transform, new Vector3(0, -i, 0)).transform).ToArray();
		Score.places = Enumerable.Range(0, 4).Select(i => Obj("Place" + (i + 1), sd.transform, new Vector3(-1, -i, 0))).ToArray();
		Score.m_Background = Obj("MyBack", sd.transform).transform;
		sd.active = true;

		var colliders = Obj("Colliders");
		for (int i = 0; i < 4; i++)
		{
			var gate = Obj(i == 3 ? "Finish" : "CheckPoint" + i, colliders.transform, Gates[i]);
			// Each gate lies across the leg that leads into it. Gates 0 and 2 are reached along z,
			// so they are 8 wide in x and thin in z; gate 1 and the finish are reached along x, so
			// they are the other way round.
			Box(gate, i % 2 == 0 ? new Vector3(8, 10, 2) : new Vector3(2, 10, 8), true);
			// The finish line takes checkpoint ID 0, the same as the first gate; gates 1 and 2
			// keep their index.
			Add<checkPoint>(gate).checkPointID = i == 3 ? 0 : i;
		}
		// Four spawn points at x = -4.5, -1.5, 1.5 and 4.5, on z = -4, just behind the finish at
		// the origin.
		for (int i = 0; i < 4; i++) Obj("SpawnPoint", null, new Vector3(-4.5f + 3 * i, 0, -4), "SpawnPoint");
		Obj("PickupTrigger", null, PickupAt, "PickupTrigger");

		var hc = Add<GatorHunting_Controller>(Obj("gatorHuntManager"));
		hc.RACING = true;
		hc.tweakRACE_laps = laps;
		hc.prefabBoat = BoatPrefab(oldStats);
		hc.prefabNavBot = Host.Prefab(new GameObject("NavBot")); Add<NavMeshAgent>(hc.prefabNavBot);
		var gun = new GameObject("Gun"); Obj("muzzle", gun.transform); Host.Prefab(gun); Add<gunScript>(gun);
		hc.prefabGuns = new[] { gun };
		var pickup = Host.Prefab(new GameObject("Pickup_Speedup"));
		Add<SphereCollider>(pickup).isTrigger = true;
		Add<pickupScript>(pickup).pickupType = pickupTypes.speedup;
		hc.prefabRacePickups = new[] { pickup };
		hc.prefabHuntPickups = new GameObject[0];
		hc.prefabGators = new GameObject[0];
		hc.prefabTextRaceOver = Host.Prefab(new GameObject("RaceOverText")); Add<tk2dTextMesh>(hc.prefabTextRaceOver).text = "RACE OVER";
		hc.prefabTextTrapSprung = Host.Prefab(new GameObject("SlideText")); Add<tk2dTextMesh>(hc.prefabTextTrapSprung); Add<slideOffScreen>(hc.prefabTextTrapSprung);
		hc.sound_raceReady = Clip("raceReady"); hc.sound_raceStart = Clip("raceStart"); hc.sound_raceEnd = Clip("raceEnd");
		hc.sound_raceCrowdWin = Clip("crowdWin"); hc.sound_pickup = Clip("pickup");
		hc.sound_motor_idle = Clip("motorIdle"); hc.sound_motor_roar = Clip("motorRoar");
		hc.sound_boatHitBoat = Clip("hitBoat"); hc.sound_boatHitWood = Clip("hitWood"); hc.sound_boatHitLand = Clip("hitLand");
		hc.sound_reloadGun = Clip("reload");
	}

	static GameObject BoatPrefab(bool oldStats)
	{
		var fx = Host.Prefab(new GameObject("FX")); Add<ParticleEmitter>(fx); Add<ParticleAnimator>(fx);
		var boat = new GameObject("Boat");
		Add<Rigidbody>(boat);
		Box(boat, new Vector3(1, 1, 2), false);
		Add<MeshRenderer>(Obj("boat", boat.transform));
		Obj("motor", boat.transform, new Vector3(0, 0, -1));
		// weight1 is non-zero here so that the test expecting the weights cleared has something to
		// clear.
		foreach (var node in new[] { "driver node", "shooter node" })      // each seat's mesh with its bone weights
			Add<MeshFilter>(Obj("seat", Obj(node, boat.transform).transform)).sharedMesh = new Mesh { boneWeights = new[] { new BoneWeight { weight1 = 0.4f }, new BoneWeight { weight1 = 0.6f } } };
		Host.Prefab(boat);
		var bc = Add<Boat_Controller>(boat);
		bc.FXprefabMotorJet = bc.FXprefabWake = fx;
		bc.OLD_STAT_SYSTEM = oldStats;
		return boat;
	}

	static void BuildResults()
	{
		var g = Obj("Places");
		g.active = false;
		var set = Add<Results_SetPlace>(g);
		set.places = Enumerable.Range(1, 4).Select(i => Obj("Place" + i, g.transform)).ToArray();
		foreach (var p in set.places) p.active = false;
		g.active = true;
	}

	// Runs frames until the countdown is over and the race is on.
	public static void UntilStart()
	{
		Host.Frame();
		// This gives up after 100 steps of 0.1 s (ten simulated seconds) without failing; the
		// test's own asserts then catch a race that never started.
		for (int i = 0; i < 100 && Hunt.m_GameState != GameState.race_racing; i++) Host.Frame(0.1f);
	}

	// Where each boat is: the test drives the boats by setting where they are (the engine stand-in's
	// rigidbodies are too plain to steer a boat round a course), each boat held where it was last put.
	static Dictionary<Boat_Controller, Vector3> held = new Dictionary<Boat_Controller, Vector3>();
	public static void Sail(Boat_Controller boat, Vector3 to) { held[boat] = to; Hold(); }
	public static void Hold(float seconds = 1f / 30)
	{
		foreach (var b in Hunt.boats)
		{
			// A boat that has not been sailed yet is held at the place where it is first seen.
			if (!held.ContainsKey(b)) held[b] = b.transform.position;
			b.transform.position = held[b];
			// Velocities are zeroed so that physics cannot carry the boat off its held spot during
			// the frame.
			b.rigidbody.velocity = b.rigidbody.angularVelocity = Vector3.zero;
		}
		Host.Frame(seconds);
	}
	// Time passes with every boat held where it is.
	public static void Wait(float seconds) { for (int i = 0; i < seconds * 10; i++) Hold(0.1f); }
	// A boat goes through the gates in the order given.
	public static void Through(Boat_Controller boat, params int[] gates)
	{
		// After each gate the boat is put halfway to the next one, so it leaves that gate's
		// trigger before it reaches another.
		foreach (int g in gates) { Sail(boat, Gates[g]); Sail(boat, Between(g)); }
	}
	// A point on the water past gate g, on the way to the next one.
	public static Vector3 Between(int g) { return (Gates[g] + Gates[(g + 1) % 4]) * 0.5f; }
}
