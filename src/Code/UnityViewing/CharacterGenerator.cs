/*
 * Builds characters from lines of the CharacterElements text asset, each
 * "conditions;slot;elements" with '|' lists. Slots listed under @fields are fields, chosen in
 * order from rules whose conditions the earlier choices meet; other slots without @ are
 * categories, chosen after all fields. PrepareConfig makes the choices from a config string,
 * ChangeField and ChangeElement step through them, GetConfig writes them back, and Generate builds
 * a GameObject tree from them. ReadyToUse must return true before an instance is made.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterGenerator
{
	public static List<string> fieldNames;
	static List<string[]> rules;

	public List<string> currentFieldValues = new List<string>();
	Dictionary<string, string> elements = new Dictionary<string, string>();
	string prefix, defaultConfig;

	public static bool ReadyToUse
	{
		get
		{
			// Rules load once; a missing asset returns false and leaves rules null, so the next
			// read tries again.
			if (rules == null)
			{
				TextAsset data = Resources.Load("CharacterElements") as TextAsset;
				if (data == null)
					return false;
				rules = new List<string[]>();
				foreach (string line in data.text.Split('\n'))
				{
					string[] r = line.Trim().Split(';');
					if (r.Length == 3 && !r[0].StartsWith("#"))
						rules.Add(r);
				}
				// Met gets null values here, so @fields rules need an empty conditions part.
				fieldNames = new List<string>(Collect(null, "@fields", false).Keys);
			}
			return true;
		}
	}

	public static CharacterGenerator CreateWithConfig(string prefix, string config, string defaultConfig)
	{
		CharacterGenerator g = new CharacterGenerator();
		g.prefix = prefix;
		g.defaultConfig = defaultConfig;
		g.PrepareConfig(config);
		return g;
	}

	/// <summary>
	/// Every element of the met rules for this slot, once each, in rule order or ordinal order;
	/// each maps to the slot name. Example: "male;hair;a|b" and ";hair;b|c" with values [male] give
	/// a, b, c.
	/// </summary>
	static Dictionary<string, object> Collect(List<string> values, string slot, bool sort)
	{
		List<string> found = new List<string>();
		foreach (string[] r in rules)
			if (r[1] == slot && Met(r[0], values))
				foreach (string e in r[2].Split('|'))
					if (!found.Contains(e))
						found.Add(e);
		if (sort)
			found.Sort(System.StringComparer.Ordinal);
		Dictionary<string, object> d = new Dictionary<string, object>();
		foreach (string e in found)
			d[e] = slot;
		return d;
	}

	/// <summary>
	/// Every non-empty '|' part must be in values, so "male|tall" needs both and an empty part
	/// needs nothing.
	/// </summary>
	static bool Met(string conditions, List<string> values)
	{
		foreach (string c in conditions.Split('|'))
			if (c != string.Empty && !values.Contains(c))
				return false;
		return true;
	}

	public static Dictionary<string, object> GetSortedElements(List<string> values, int index)
	{
		return Collect(values, fieldNames[index], true);
	}

	public static Dictionary<string, object> GetSortedItems(List<string> values, string category)
	{
		return Collect(values, category, true);
	}

	public static Dictionary<string, object> GetSortedCategories(List<string> values)
	{
		List<string> found = new List<string>();
		foreach (string[] r in rules)
			if (!r[1].StartsWith("@") && !fieldNames.Contains(r[1]) && !found.Contains(r[1]) && Met(r[0], values))
				found.Add(r[1]);
		found.Sort(System.StringComparer.Ordinal);
		Dictionary<string, object> d = new Dictionary<string, object>();
		foreach (string c in found)
			d[c] = GetSortedItems(values, c);
		return d;
	}

	public bool ConfigReady { get { return true; } }

	public float CurrentConfigProgress { get { return 1f; } }

	public void PrepareConfig(string config)
	{
		string[] entries = config.Split('|');
		List<string> v = new List<string>();
		// Field i sees only the choices made before it, since v grows as the loop runs.
		for (int i = 0; i < fieldNames.Count; i++)
			v.Add(Pick(GetSortedElements(v, i), entries, fieldNames[i], i < currentFieldValues.Count ? currentFieldValues[i] : null));
		Dictionary<string, string> e = new Dictionary<string, string>();
		foreach (string c in GetSortedCategories(v).Keys)
			e[c] = Pick(GetSortedItems(v, c), entries, c, GetElementName(c));
		// Both are replaced only now, so every Pick above saw the old choices as current.
		currentFieldValues = v;
		elements = e;
	}

	/// <summary>
	/// Preference: the first config entry on offer; null if nothing is offered; a random option if
	/// the config names the slot itself; the current value if still offered; the first
	/// defaultConfig entry on offer; else the first sorted option.
	/// </summary>
	string Pick(Dictionary<string, object> options, string[] entries, string slot, string current)
	{
		foreach (string s in entries)
			if (options.ContainsKey(s))
				return s;
		if (options.Count == 0)
			return null;
		List<string> keys = new List<string>(options.Keys);
		if (System.Array.IndexOf(entries, slot) >= 0)
			return keys[Random.Range(0, keys.Count)];
		if (current != null && options.ContainsKey(current))
			return current;
		foreach (string s in defaultConfig.Split('|'))
			if (options.ContainsKey(s))
				return s;
		return keys[0];
	}

	public string GetElementName(string category)
	{
		string e;
		return elements.TryGetValue(category, out e) ? e : null;
	}

	/// <summary>
	/// Adds each slot's choice once, in rule order, skipping slots without one; the string starts
	/// with '|', e.g. "|male|a".
	/// </summary>
	public string GetConfig()
	{
		string config = string.Empty;
		List<string> done = new List<string>();
		foreach (string[] r in rules)
		{
			int i = fieldNames.IndexOf(r[1]);
			string e = i >= 0 ? currentFieldValues[i] : GetElementName(r[1]);
			if (e != null && !done.Contains(r[1]))
			{
				done.Add(r[1]);
				config += "|" + e;
			}
		}
		return config;
	}

	static string Step(Dictionary<string, object> options, string current, bool next)
	{
		List<string> keys = new List<string>(options.Keys);
		int n = keys.Count;
		// Wraps around: with keys a, b, c, next from c gives a and previous from a gives c; a
		// value not among them counts as index -1, so next gives a and previous gives b; no keys
		// keeps current.
		return n == 0 ? current : keys[((keys.IndexOf(current) + (next ? 1 : -1)) % n + n) % n];
	}

	public void ChangeField(string field, bool next)
	{
		int i = fieldNames.IndexOf(field);
		// The field must be in fieldNames; preparing with an empty config then keeps the other
		// choices still offered under the new value and refills the rest.
		currentFieldValues[i] = Step(GetSortedElements(currentFieldValues, i), currentFieldValues[i], next);
		PrepareConfig(string.Empty);
	}

	public void ChangeElement(string category, bool next)
	{
		elements[category] = Step(GetSortedItems(currentFieldValues, category), GetElementName(category), next);
	}

	public GameObject Generate()
	{
		return Generate(null);
	}

	/// <summary>
	/// Keeps root while its name matches the first two fields, else builds one with a nine-deep
	/// bone chain, a MeshFilter and an Animation; the body children are rebuilt on every call.
	/// </summary>
	public GameObject Generate(GameObject root)
	{
		string name = currentFieldValues[0] + "_" + currentFieldValues[1];
		if (root != null && root.name != name)
		{
			Object.Destroy(root);
			root = null;
		}
		if (root == null)
		{
			root = new GameObject(name);
			Transform bone = root.transform;
			foreach (string b in "Bip01|Bip01 Pelvis|Bip01 Spine|Bip01 Neck|Bip01 R Clavicle|Bip01 R UpperArm|Bip01 R Forearm|Bip01 R Hand|Bip01 R Finger0".Split('|'))
				bone = Child(b, bone);
			root.AddComponent<MeshFilter>();
			Animation animation = root.AddComponent<Animation>();
			foreach (string s in Collect(currentFieldValues, "@clips", false).Keys)
			{
				AnimationClip clip = Resources.Load("clips/" + s) as AnimationClip;
				// A missing clip is replaced by an empty one-second clip of the same name.
				if (clip == null)
				{
					clip = new AnimationClip();
					clip.name = s;
					clip.SetCurve(string.Empty, typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, 1, 0));
				}
				animation.AddClip(clip, s);
			}
		}
		Transform body = root.transform.Find("body");
		// The old body goes at once, so it does not remain beside the new body of the same name.
		if (body != null)
			Object.DestroyImmediate(body.gameObject);
		body = Child("body", root.transform);
		foreach (string e in GetConfig().Split('|'))
			if (e != string.Empty)
				Child(prefix + e, body);
		return root;
	}

	static Transform Child(string name, Transform parent)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		return t;
	}

	public void Unload()
	{
	}
}
