// Stand-in for UnityEngine's immediate-mode GUI: GUI, GUILayout, GUIContent, GUIStyle, GUISkin, GUILayoutOption,
// ScaleMode. Nothing is drawn: each frame's labels, buttons, boxes and textures are recorded in GUI.drawn, and a
// button returns true in the frame after the host called GUI.Click with its text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	public class GUISkin : Object { }

	public sealed class GUILayoutOption { }

	public class GUI
	{
		public class DrawnItem
		{
			public string kind, text;
			public Rect rect;
			public override string ToString() { return kind + " \"" + text + "\" " + rect; }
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
			GUILayout.Reset();
		}
		public static void Internal_EndFrame() { drawn = current; clicks.Clear(); }

		internal static void Record(string kind, string text, Rect r) { current.Add(new DrawnItem { kind = kind, text = text ?? "", rect = r }); }
		internal static bool DoButton(Rect r, string text)
		{
			text = text ?? "";
			Record("button", text, r);
			int i = clicks.IndexOf(text);
			if (i < 0) i = clicks.FindIndex(c => string.Equals(c.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase));
			if (i < 0) return false;
			clicks.RemoveAt(i);
			return true;
		}

		public static void Label(Rect r, string text) { Record("label", text, r); }
		public static void Label(Rect r, GUIContent c) { Record("label", c.text, r); }
		public static bool Button(Rect r, string text) { return DoButton(r, text); }
		public static bool Button(Rect r, GUIContent c) { return DoButton(r, c.text); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) { return DoButton(r, c.text); }
		public static void DrawTexture(Rect r, Texture t) { Record("texture", t != null ? t.name : "", r); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend) { DrawTexture(r, t); }
	}

	// a plain layout: areas hold vertical runs of items one line high
	public class GUILayout
	{
		const float LineHeight = 20f;
		class Group { public Rect area; public float y; }
		static readonly Stack<Group> groups = new Stack<Group>();

		internal static void Reset() { groups.Clear(); }
		static Rect Next()
		{
			if (groups.Count == 0) BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			Group g = groups.Peek();
			Rect r = new Rect(g.area.x, g.y, g.area.width, LineHeight);
			g.y += LineHeight;
			return r;
		}
		static void Begin()
		{
			Rect r = Next();
			r.height = 0;
			groups.Push(new Group { area = r, y = r.y });
		}
		static void End()
		{
			if (groups.Count == 0) return;
			Group g = groups.Pop();
			if (groups.Count > 0) groups.Peek().y = Math.Max(groups.Peek().y, g.y);
		}

		public static void Label(string text, params GUILayoutOption[] o) { GUI.Record("label", text, Next()); }
		public static void Box(GUIContent c, GUIStyle style, params GUILayoutOption[] o) { GUI.Record("box", c.text, Next()); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.DoButton(Next(), text); }
		public static void BeginArea(Rect r) { groups.Push(new Group { area = r, y = r.y }); }
		public static void EndArea() { if (groups.Count > 0) groups.Pop(); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { Begin(); }
		public static void EndVertical() { End(); }
		public static Vector2 BeginScrollView(Vector2 scroll, params GUILayoutOption[] o) { Begin(); return scroll; }
		public static void EndScrollView() { End(); }
	}
}
