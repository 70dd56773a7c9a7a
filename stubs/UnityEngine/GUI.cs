// Stand-in for UnityEngine's GUI: IMGUI (GUI, GUILayout) recording what each frame draws and answering the host's button clicks,
// GUISkin, GUIStyle, GUILayoutOption, GUIText, GUITexture, iPhoneKeyboard (returns what the host types).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static GUISkin skin;
		public static Color color = Color.white;
		public static bool enabled = true;
		public delegate void WindowFunction(int id);
		internal static string click;
		internal static string Draw(string text) { Host.GUIDrawn.Add(text); return text; }
		internal static bool Clicked(string text)
		{
			Draw(text);
			// Only the first button drawn with the clicked label in a frame answers true in this
			// stub; in Unity, the button under the pointer does, whatever its label.
			if (!enabled || click == null || click != text) return false;
			click = null;
			return true;
		}
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static void Label(Rect position, string text) { Draw(text); }
		/// <summary>
		/// The text never changes here, unlike Unity, where the field returns what the user typed.
		/// </summary>
		public static string TextField(Rect position, string text) { return Draw(text); }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static void Box(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { Host.GUIScrolls.Add(scrollPosition); return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginArea(Rect screenRect) { Host.GUIAreas.Add(screenRect); }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { internal GUILayoutOption() { } }
	public class GUIStyle { }
	public sealed class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}
	public sealed class GUITexture : Behaviour { }

	public enum iPhoneKeyboardType { Default }
	public sealed class iPhoneKeyboard
	{
		public string text;
		public bool done { get; internal set; }
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return Host.keyboard = new iPhoneKeyboard { text = text };
		}
	}

	public static partial class Host
	{
		// The texts drawn by OnGUI in the last frame (labels, boxes, buttons, text fields).
		public static List<string> GUIDrawn = new List<string>();
		// The last frame's GUILayout areas and scroll view positions.
		public static List<Rect> GUIAreas = new List<Rect>();
		public static List<Vector2> GUIScrolls = new List<Vector2>();
		internal static string clickNext;
		internal static iPhoneKeyboard keyboard;
		// In the next frame, a GUI button with this label answers true.
		public static void ClickButton(string label) { clickNext = label; }
		// What the player types into the keyboard opened last; done closes it.
		public static void TypeText(string text, bool done = false) { if (keyboard != null) { keyboard.text = text; keyboard.done = done; } }
		internal static void GUI_BeginFrame() { GUIDrawn.Clear(); GUIAreas.Clear(); GUIScrolls.Clear(); GUI.click = clickNext; clickNext = null; }
		internal static void GUI_EndFrame() { GUI.click = null; }
		static readonly bool guiHooked = HookGUI();
		static bool HookGUI()
		{
			FrameGUI += sendOnGUI => { GUI_BeginFrame(); sendOnGUI(); GUI_EndFrame(); };
			ResetParts += () => { GUIDrawn.Clear(); GUIAreas.Clear(); GUIScrolls.Clear(); clickNext = GUI.click = null; keyboard = null; GUI.enabled = true; GUI.skin = null; GUI.color = Color.white; };
			return true;
		}
	}
}
