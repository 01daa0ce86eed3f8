// Stand-in for the Unity engine (UnityEngine): Input, fed by the host. Keys held by the host are down on
// the next frame (edges last one frame); axes are what the host set (0 by default); touches keep their
// phase for one frame, then stay Stationary (Ended/Canceled ones go away). The mouse mirrors finger 0, as on
// a phone: its position, button 0 held while the finger is down, edges when it begins and ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal Vector2 m_PositionDelta;
		internal float m_TimeDelta;
		internal int m_TapCount;
		internal TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_PositionDelta; } }
		public float deltaTime { get { return m_TimeDelta; } }
		public int tapCount { get { return m_TapCount; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public static class Input
	{
		static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PressOnce = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Current = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
		static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static List<Touch> s_Touches = new List<Touch>();
		static SortedDictionary<int, Touch> s_SetTouches = new SortedDictionary<int, Touch>();
		static Dictionary<int, double> s_LastTapTime = new Dictionary<int, double>();
		static Dictionary<int, int> s_LastTapCount = new Dictionary<int, int>();
		static Vector3 s_MousePosition;
		static string[] s_JoystickNames = new string[0];
		static readonly Dictionary<string, KeyCode> s_KeyNames = new Dictionary<string, KeyCode>();

		static Input()
		{
			for (char c = 'a'; c <= 'z'; c++) s_KeyNames[c.ToString()] = KeyCode.A + (c - 'a');
			for (int i = 0; i <= 9; i++)
			{
				s_KeyNames[i.ToString()] = KeyCode.Alpha0 + i;
				s_KeyNames["[" + i + "]"] = KeyCode.Keypad0 + i;
			}
			for (int i = 1; i <= 15; i++) s_KeyNames["f" + i] = KeyCode.F1 + (i - 1);
			for (int i = 0; i < 20; i++)
			{
				s_KeyNames["joystick button " + i] = KeyCode.JoystickButton0 + i;
				for (int j = 1; j <= 4; j++) s_KeyNames["joystick " + j + " button " + i] = KeyCode.Joystick1Button0 + (j - 1) * 20 + i;
			}
			for (int i = 0; i <= 6; i++) s_KeyNames["mouse " + i] = KeyCode.Mouse0 + i;
			string[] named = { "left", "right", "up", "down", "space", "return", "escape", "backspace", "tab", "delete", "insert",
				"home", "end", "page up", "page down", "left shift", "right shift", "left ctrl", "right ctrl", "left alt", "right alt", "enter" };
			KeyCode[] codes = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.Space, KeyCode.Return,
				KeyCode.Escape, KeyCode.Backspace, KeyCode.Tab, KeyCode.Delete, KeyCode.Insert, KeyCode.Home, KeyCode.End, KeyCode.PageUp,
				KeyCode.PageDown, KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftAlt,
				KeyCode.RightAlt, KeyCode.KeypadEnter };
			for (int i = 0; i < named.Length; i++) s_KeyNames[named[i]] = codes[i];
		}

		static KeyCode KeyFromName(string name)
		{
			KeyCode k;
			if (name != null && s_KeyNames.TryGetValue(name, out k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		// ---- the game's side ----

		public static bool GetKey(KeyCode key) { return s_Current.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static int touchCount { get { return s_Touches.Count; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }

		// ---- the host's side ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_Held.Add(key);
			else s_Held.Remove(key);
		}

		// Down for exactly the next frame, up on the one after.
		public static void PressKey(KeyCode key) { s_PressOnce.Add(key); }

		public static void SetAxis(string name, float value) { s_Axes[name] = value; }

		// Takes effect on the next frame; deltaPosition is measured from the finger's previous position.
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch();
			t.m_FingerId = fingerId;
			t.m_Position = position;
			t.m_Phase = phase;
			s_SetTouches[fingerId] = t;
		}

		public static void ClearTouches()
		{
			s_Touches.Clear();
			s_SetTouches.Clear();
		}

		public static void SetJoystickNames(params string[] names) { s_JoystickNames = names ?? new string[0]; }

		// ---- the frame loop's side ----

		internal static void BeginFrame()
		{
			UpdateTouches();
			HashSet<KeyCode> now = new HashSet<KeyCode>(s_Held);
			now.UnionWith(s_PressOnce);
			s_PressOnce.Clear();
			foreach (Touch t in s_Touches)
			{
				if (t.m_FingerId != 0) continue;
				s_MousePosition = new Vector3(t.m_Position.x, t.m_Position.y, 0f);
				if (t.m_Phase != TouchPhase.Ended && t.m_Phase != TouchPhase.Canceled) now.Add(KeyCode.Mouse0);
			}
			s_Down = new HashSet<KeyCode>(now);
			s_Down.ExceptWith(s_Current);
			s_Up = new HashSet<KeyCode>(s_Current);
			s_Up.ExceptWith(now);
			s_Current = now;
		}

		static void UpdateTouches()
		{
			List<Touch> next = new List<Touch>();
			foreach (Touch old in s_Touches)
			{
				if (s_SetTouches.ContainsKey(old.m_FingerId)) continue;
				if (old.m_Phase == TouchPhase.Ended || old.m_Phase == TouchPhase.Canceled) continue;
				Touch t = old;
				t.m_Phase = TouchPhase.Stationary;
				t.m_PositionDelta = Vector2.zero;
				t.m_TimeDelta += Engine.FrameTime;
				next.Add(t);
			}
			foreach (Touch set in s_SetTouches.Values)
			{
				Touch t = set;
				t.m_TimeDelta = Engine.FrameTime;
				t.m_TapCount = 1;
				foreach (Touch old in s_Touches)
				{
					if (old.m_FingerId != t.m_FingerId) continue;
					t.m_PositionDelta = t.m_Position - old.m_Position;
					t.m_TapCount = old.m_TapCount;
				}
				if (t.m_Phase == TouchPhase.Began)
				{
					double last;
					int count;
					bool quick = s_LastTapTime.TryGetValue(t.m_FingerId, out last) && Time.s_RealTime - last < 0.3;
					t.m_TapCount = quick && s_LastTapCount.TryGetValue(t.m_FingerId, out count) ? count + 1 : 1;
					s_LastTapCount[t.m_FingerId] = t.m_TapCount;
				}
				if (t.m_Phase == TouchPhase.Ended) s_LastTapTime[t.m_FingerId] = Time.s_RealTime;
				next.Add(t);
			}
			s_SetTouches.Clear();
			next.Sort((a, b) => a.m_FingerId.CompareTo(b.m_FingerId));
			s_Touches = next;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_PressOnce.Clear();
			s_Current = new HashSet<KeyCode>();
			s_Down = new HashSet<KeyCode>();
			s_Up = new HashSet<KeyCode>();
			s_Axes.Clear();
			s_Touches.Clear();
			s_SetTouches.Clear();
			s_LastTapTime.Clear();
			s_LastTapCount.Clear();
			s_MousePosition = Vector3.zero;
			s_JoystickNames = new string[0];
		}
	}
}
