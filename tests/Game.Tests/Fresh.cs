using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a fresh launch of the game: an empty engine, the game's statics as at start-up,
// and its own persistent data folder.
public abstract class Fresh : IDisposable
{
	/// <summary>
	/// A snapshot of every writable static in the game, Host and tk2d assemblies. It is taken on
	/// the first construction, before any test changes them.
	/// </summary>
	static List<(FieldInfo f, object v)> statics;
	protected readonly string dataDir;

	protected Fresh()
	{
		if (statics == null)
			statics = typeof(PlayerInfo).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes()).Concat(typeof(tk2dTextMesh).Assembly.GetTypes())
				.Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<") && !f.DeclaringType.Name.StartsWith("<"))
				.Select(f => (f, Copy(f.GetValue(null)))).ToList();
		else
			foreach (var (f, v) in statics) f.SetValue(null, Copy(v));
		Host.Reset();
		// Each test gets its own new temporary folder, so saved data never leaks between tests.
		dataDir = Path.Combine(Path.GetTempPath(), "gatortest-" + Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = dataDir;
	}

	static object Copy(object v)
	{
		// Arrays get a shallow clone, and generic lists and dictionaries are rebuilt through their
		// copy constructor. This stops a test from changing the snapshot itself. Other references
		// are shared.
		if (v is Array a) return a.Clone();
		var t = v?.GetType();
		if (t != null && t.IsGenericType && (v is IList || v is IDictionary)) return Activator.CreateInstance(t, v);
		return v;
	}

	// A later launch: the engine and statics start again, the saved data stays.
	protected void Relaunch()
	{
		foreach (var (f, v) in statics) f.SetValue(null, Copy(v));
		Host.Reset();
		Application.persistentDataPath = dataDir;
	}

	// The first scene's data objects as the Unity scene holds them: PlayerInformation with the shipped
	// game and font data, with DATA and Sound under it (kept across scenes). Returns the PlayerInformation object.
	protected GameObject Boot()
	{
		var go = new GameObject("PlayerInformation");
		// Kept inactive while components are added and set, so their Awake runs only on
		// activation, once every field is filled.
		go.active = false;
		new GameObject("DATA").AddComponent<DATA>().transform.parent = go.transform;
		var sound = new GameObject("Sound").AddComponent<Sound>();
		sound.transform.parent = go.transform;
		sound.Sound_Infos = new List<SoundInfo>();
		Sound.m = sound;
		var pi = go.AddComponent<PlayerInformation>();
		pi.GameDataXmlFile = (TextAsset)Resources.Load("GameData");
		pi.FontDataFile = (TextAsset)Resources.Load("FontData");
		pi.m_Skin = new GUISkin();
		go.active = true;
		return go;
	}

	/// <summary>
	/// A folder that cannot be deleted is left behind without failing the test.
	/// </summary>
	public void Dispose() { try { Directory.Delete(dataDir, true); } catch { } }
}
