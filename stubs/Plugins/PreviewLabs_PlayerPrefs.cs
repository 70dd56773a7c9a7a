// Stand-in for PreviewLabs' PlayerPrefs: a key/value store loaded on first use from a file under Application.persistentDataPath and written there by Flush.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PreviewLabs_PlayerPrefs
{
	static Dictionary<string, object> d;
	static string File { get { return Path.Combine(Application.persistentDataPath, "PreviewLabs_PlayerPrefs.bin"); } }
	static PreviewLabs_PlayerPrefs() { Host.ResetParts += () => d = null; }
	static Dictionary<string, object> D
	{
		get
		{
			if (d != null) return d;
			d = new Dictionary<string, object>();
			if (System.IO.File.Exists(File))
				using (var r = new BinaryReader(System.IO.File.OpenRead(File)))
					for (int n = r.ReadInt32(); n > 0; n--)
					{
						string k = r.ReadString();
						switch (r.ReadByte()) { case 1: d[k] = r.ReadInt32(); break; case 2: d[k] = r.ReadSingle(); break; default: d[k] = r.ReadString(); break; }
					}
			return d;
		}
	}
	public static void Flush()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		using (var w = new BinaryWriter(System.IO.File.Create(File)))
		{
			w.Write(D.Count);
			foreach (var kv in D)
			{
				w.Write(kv.Key);
				if (kv.Value is int i) { w.Write((byte)1); w.Write(i); }
				else if (kv.Value is float f) { w.Write((byte)2); w.Write(f); }
				else { w.Write((byte)0); w.Write((string)kv.Value ?? ""); }
			}
		}
	}
	public static void SetString(string key, string value) { D[key] = value; }
	public static void SetInt(string key, int value) { D[key] = value; }
	public static void SetFloat(string key, float value) { D[key] = value; }
	static T Get<T>(string key, T def) { return D.TryGetValue(key, out object v) && v is T t ? t : def; }
	public static string GetString(string key) { return Get(key, ""); }
	public static int GetInt(string key) { return Get(key, 0); }
	public static float GetFloat(string key) { return Get(key, 0f); }
	public static void DeleteAll() { D.Clear(); }
}
