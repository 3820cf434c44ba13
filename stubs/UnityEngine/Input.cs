// Stand-in for Unity's Input (UnityEngine): touches, keys, axes and joystick names, all fed by the host or a
// test through the press/release/tap members, one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton5 = 335,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton8 = 338,
		JoystickButton9 = 339,
		JoystickButton10 = 340,
		JoystickButton11 = 341,
		JoystickButton12 = 342,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
		JoystickButton15 = 345,
		JoystickButton16 = 346,
		JoystickButton17 = 347,
		JoystickButton18 = 348,
		JoystickButton19 = 349,
	}

	public static class Input
	{
		private static readonly List<Touch> s_touches = new List<Touch>();
		private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		private static string[] s_joysticks = new string[0];

		public static Touch[] touches { get { return s_touches.ToArray(); } }

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

		/// <summary>
		/// An axis that has not been set gives 0 in this stub, unlike Unity, which throws for an
		/// axis that is not defined in the input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static string[] GetJoystickNames() { return (string[])s_joysticks.Clone(); }

		public static void ResetInputAxes()
		{
			s_axes.Clear();
			s_down.Clear();
			s_held.Clear();
		}

		public static void setTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			s_touches.RemoveAll(t => t.fingerId == fingerId);
			Touch touch = new Touch();
			touch.fingerId = fingerId;
			touch.position = position;
			touch.phase = phase;
			s_touches.Add(touch);
		}

		public static void pressKey(KeyCode key)
		{
			s_held.Add(key);
			s_down.Add(key);
		}

		public static void releaseKey(KeyCode key)
		{
			if (s_held.Remove(key))
				s_up.Add(key);
		}

		public static void setJoystickNames(params string[] names) { s_joysticks = names; }

		public static void setAxis(string axisName, float value) { s_axes[axisName] = value; }

		internal static void endFrame()
		{
			s_down.Clear();
			s_up.Clear();
			s_touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_touches.Count; i++)
			{
				Touch t = s_touches[i];
				t.phase = TouchPhase.Stationary;
				s_touches[i] = t;
			}
		}

		internal static void reset()
		{
			s_touches.Clear();
			s_held.Clear();
			s_down.Clear();
			s_up.Clear();
			s_axes.Clear();
			s_joysticks = new string[0];
		}
	}
}
