// Stand-in for UnityEngine's immediate-mode GUI: GUI, GUILayout, GUIContent, GUIStyle, GUISkin, GUILayoutOption,
// ScaleMode. Nothing is drawn or laid out: each frame's labels, buttons, boxes and textures are recorded (kind and
// text) in GUI.drawn, and a button returns true in the frame after the host called GUI.Click with its text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { ScaleToFit = 2 }

	public class GUIContent
	{
		public string text = "";
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; }
	}

	[Serializable]
	public class GUIStyle
	{
		public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
	}

	public class GUISkin : Object { }

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public class DrawnItem
		{
			public string kind, text;
		}
		// host API: what the last frame drew
		public static List<DrawnItem> drawn = new List<DrawnItem>();
		static List<DrawnItem> current = new List<DrawnItem>();
		static readonly List<string> pendingClicks = new List<string>();
		static List<string> clicks = new List<string>();

		// host API: the button with this text returns true in the next frame
		public static void Click(string label) { pendingClicks.Add(label ?? ""); }

		public static void Internal_BeginFrame()
		{
			current = new List<DrawnItem>();
			clicks = new List<string>(pendingClicks);
			pendingClicks.Clear();
		}
		public static void Internal_EndFrame() { drawn = current; clicks.Clear(); }

		internal static void Record(string kind, string text) { current.Add(new DrawnItem { kind = kind, text = text ?? "" }); }
		internal static bool DoButton(string text)
		{
			text = text ?? "";
			Record("button", text);
			int i = clicks.IndexOf(text);
			if (i < 0) i = clicks.FindIndex(c => string.Equals(c.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase));
			if (i < 0) return false;
			clicks.RemoveAt(i);
			return true;
		}

		public static void Label(Rect r, string text) { Record("label", text); }
		public static void Label(Rect r, GUIContent c) { Record("label", c.text); }
		public static bool Button(Rect r, string text) { return DoButton(text); }
		public static bool Button(Rect r, GUIContent c) { return DoButton(c.text); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { return DoButton(c.text); }
		public static void DrawTexture(Rect r, Texture t) { Record("texture", t != null ? t.name : ""); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend) { DrawTexture(r, t); }
	}

	// the layout calls would place items on a screen that is not drawn: areas, vertical groups and scroll views change nothing
	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Record("label", text); }
		public static void Box(GUIContent c, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("box", c.text); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.DoButton(text); }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scroll, params GUILayoutOption[] o) { return scroll; }
		public static void EndScrollView() { }
	}
}
