// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode: one finger and keys set by the host between frames;
// the touch also drives mousePosition and mouse button 0, like Unity's touch-as-mouse on devices; the host can also
// press another mouse button (1, the right one) at a position.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { Escape = 27, Home = 278, Menu = 319 }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static bool s_HasTouch;
		static Touch s_Touch;
		static bool s_MouseHeld, s_MouseDown;
		static int s_MouseButton;
		static Vector3 s_MousePos;
		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static Touch[] touches { get { return s_HasTouch ? new Touch[] { s_Touch } : new Touch[0]; } }
		public static int touchCount { get { return s_HasTouch ? 1 : 0; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return s_MousePos; } }
		public static bool GetMouseButton(int button) { return button == s_MouseButton && s_MouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == s_MouseButton && s_MouseDown; }
		public static bool GetKey(KeyCode key) { return s_KeysDown.Contains(key); }
		// a key is held for the one frame it is pressed in, so that frame is also its key-down
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }
		// host: the touch seen by the next frame
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			s_Touch = new Touch
			{
				fingerId = 0, position = position, phase = phase
			};
			s_HasTouch = true;
			s_MouseButton = 0;
			s_MousePos = new Vector3(position.x, position.y, 0f);
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) s_MouseHeld = false;
			else { if (!s_MouseHeld) s_MouseDown = true; s_MouseHeld = true; }
		}
		// host: a mouse button pressed at a position, without a touch, seen by the next frame (ClearTouches releases it)
		public static void PressMouseButton(Vector2 position, int button)
		{
			s_MousePos = new Vector3(position.x, position.y, 0f);
			s_MouseButton = button;
			s_MouseHeld = s_MouseDown = true;
		}
		public static void ClearTouches() { s_HasTouch = false; s_MouseHeld = s_MouseDown = false; }
		public static void PressKey(KeyCode key) { s_KeysDown.Add(key); }

		internal static void EndFrame()
		{
			s_MouseDown = false;
			s_KeysDown.Clear();
			if (!s_HasTouch) return;
			if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled) s_HasTouch = false;
			else { Touch t = s_Touch; t.phase = TouchPhase.Stationary; s_Touch = t; }
		}
		internal static void Reset() { s_KeysDown.Clear(); s_MousePos = Vector3.zero; }
	}
}
