// Stand-in for Input: touches, mouse and keys as the host sets them; Down/Up compare with the previous frame.
// As on Android, the first touch also works the mouse (button 0 and mousePosition).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { Escape = 27, C = 99, D = 100, S = 115, X = 120, Z = 122, Mouse0 = 323 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] s_aTouches = new Touch[0];
		static Vector3 s_v3Mouse;
		static HashSet<KeyCode> s_hKeys = new HashSet<KeyCode>(), s_hFrame = new HashSet<KeyCode>(), s_hPrevious = new HashSet<KeyCode>();

		public static void SetTouches(params Touch[] touches) { s_aTouches = touches; }
		public static void SetMouse(Vector3 position, bool leftDown) { s_v3Mouse = position; SetKey(KeyCode.Mouse0, leftDown); }
		public static void SetKey(KeyCode key, bool down) { if (down) s_hKeys.Add(key); else s_hKeys.Remove(key); }
		internal static void NextFrame()
		{
			s_hPrevious = s_hFrame;
			s_hFrame = new HashSet<KeyCode>(s_hKeys);
			if (s_aTouches.Length > 0 && s_aTouches[0].phase < TouchPhase.Ended) s_hFrame.Add(KeyCode.Mouse0);
		}
		internal static void Reset()
		{
			s_aTouches = new Touch[0];
			s_v3Mouse = Vector3.zero;
			s_hKeys.Clear(); s_hFrame.Clear(); s_hPrevious.Clear();
		}

		public static Touch[] touches { get { return (Touch[])s_aTouches.Clone(); } }
		public static int touchCount { get { return s_aTouches.Length; } }
		public static Touch GetTouch(int index) { return s_aTouches[index]; }
		public static Vector3 mousePosition { get { return s_aTouches.Length > 0 ? (Vector3)s_aTouches[0].position : s_v3Mouse; } }

		public static bool GetKey(KeyCode key) { return s_hFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_hFrame.Contains(key) && !s_hPrevious.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_hFrame.Contains(key) && s_hPrevious.Contains(key); }
		static KeyCode Key(string name) { return name.StartsWith("mouse ") ? KeyCode.Mouse0 + int.Parse(name.Substring(6)) : (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Key(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Only the name "Fire1" is known here, and it reads the left mouse button alone. Any other
		/// name gives false, where Unity throws for a button that is not set up.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetKeyDown(KeyCode.Mouse0); }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && GetKeyUp(KeyCode.Mouse0); }
	}
}
