// Stand-in for the Unity engine's Input: nothing is pressed unless the host says so through EngineHost (keys, mouse, touches).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		static readonly bool[] s_mouseHeld = new bool[3], s_mouseDown = new bool[3], s_mouseUp = new bool[3];
		internal static readonly List<Touch> s_touches = new List<Touch>();

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_mouseUp[button]; }
		public static Vector3 mousePosition { get; internal set; }

		public static int touchCount { get { return s_touches.Count; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static bool multiTouchEnabled { get; set; } = true;

		/// <summary>
		/// Every axis reads 0 here, even a name that is not set up, which Unity rejects with an
		/// ArgumentException.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
		/// <summary>
		/// Always zero here; Unity reports the device's accelerometer.
		/// </summary>
		public static Vector3 acceleration { get { return Vector3.zero; } }

		internal static void SetKey(KeyCode key, bool held)
		{
			if (held && s_held.Add(key))
				s_down.Add(key);
			else if (!held && s_held.Remove(key))
				s_up.Add(key);
		}

		internal static void SetMouseButton(int button, bool held)
		{
			if (held && !s_mouseHeld[button])
				s_mouseDown[button] = true;
			else if (!held && s_mouseHeld[button])
				s_mouseUp[button] = true;
			s_mouseHeld[button] = held;
		}

		// After a frame: the down/up edges are over, ended touches go, new ones become stationary.
		internal static void EndFrame()
		{
			s_down.Clear();
			s_up.Clear();
			for (int i = 0; i < 3; i++)
				s_mouseDown[i] = s_mouseUp[i] = false;
			s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_touches.Count; i++)
			{
				Touch t = s_touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				s_touches[i] = t;
			}
		}

		internal static void Reset()
		{
			s_held.Clear();
			for (int i = 0; i < 3; i++)
				s_mouseHeld[i] = false;
			s_touches.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325
	}

	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
	}
}
