// Stand-in for UnityEngine.Input: no keyboard, mouse, touch or sensor device; the host presses keys, sets axes and puts
// fingers on the screen through StandIn.Keys (a press or release shows in GetKeyDown/GetKeyUp until the end of the next frame). An axis not set follows
// the held keys as Unity's default axes do: Horizontal the left/right arrows and A/D, Vertical the up/down arrows and W/S.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, R = 114, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, LeftControl = 306, LeftAlt = 308, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
		JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337,
		JoystickButton11 = 341, JoystickButton12 = 342, Joystick1Button0 = 350, Joystick1Button1 = 351
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Keys.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Keys.Recent(Keys.pressedAt, key); }
		public static bool GetKeyUp(KeyCode key) { return Keys.Recent(Keys.releasedAt, key); }
		public static float GetAxis(string axisName)
		{
			if (Keys.Axes.TryGetValue(axisName, out var v))
				return v;
			if (axisName == "Horizontal")
				return Held(KeyCode.RightArrow, KeyCode.D) - Held(KeyCode.LeftArrow, KeyCode.A);
			if (axisName == "Vertical")
				return Held(KeyCode.UpArrow, KeyCode.W) - Held(KeyCode.DownArrow, KeyCode.S);
			return 0f;
		}
		static float Held(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool anyKeyDown { get { foreach (var k in Keys.pressedAt.Keys) if (GetKeyDown(k)) return true; return false; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return Keys.Touches.Count; } }
		public static Touch[] touches { get { return Keys.Touches.ToArray(); } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= Keys.Touches.Count) throw new System.ArgumentException("No finger " + index + " is on the screen");
			return Keys.Touches[index];
		}
	}
}

namespace UnityEngine.StandIn
{
	public static class Keys
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>(), releasedAt = new Dictionary<KeyCode, int>();
		public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
		// The fingers on the screen, the first one first.
		public static readonly List<Touch> Touches = new List<Touch>();

		public static void Press(KeyCode key) { held.Add(key); pressedAt[key] = Time.frameCount; }
		public static void Release(KeyCode key) { held.Remove(key); releasedAt[key] = Time.frameCount; }
		public static void Clear() { held.Clear(); pressedAt.Clear(); releasedAt.Clear(); Axes.Clear(); Touches.Clear(); }
		internal static bool Recent(Dictionary<KeyCode, int> d, KeyCode key) { return d.TryGetValue(key, out var f) && f <= Time.frameCount && Time.frameCount <= f + 1; }
	}
}
