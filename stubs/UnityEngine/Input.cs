// Stand-in for the Unity engine (UnityEngine): Input, fed by the host. Keys held by the host are down on
// the next frame (edges last one frame); axes read 0; touches keep their phase for one frame, then stay
// Stationary (Ended/Canceled ones go away). The mouse mirrors finger 0, as on a phone: its position,
// button 0 held while the finger is down, edges when it begins and ends.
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
		internal TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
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
		static Vector3 s_MousePosition;
		static string[] s_JoystickNames = new string[0];
		static readonly Dictionary<string, KeyCode> s_KeyNames = new Dictionary<string, KeyCode>();

		static Input()
		{
			for (char c = 'a'; c <= 'z'; c++) s_KeyNames[c.ToString()] = KeyCode.A + (c - 'a');
			string[] named = { "left", "right", "space" };
			KeyCode[] codes = { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Space };
			for (int i = 0; i < named.Length; i++) s_KeyNames[named[i]] = codes[i];
		}

		/// <summary>
		/// Only the single letters a to z, "left", "right" and "space" are known here, so any other
		/// name throws, including names that Unity accepts, such as "return" or "escape".
		/// </summary>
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
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		/// <summary>
		/// An axis name with no stored value reads 0 in this stub, and nothing in this class adds
		/// values to s_Axes, so every axis reads 0; Unity throws an ArgumentException for an axis
		/// that is not set up in its input manager.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static Touch[] touches { get { return s_Touches.ToArray(); } }
		public static int touchCount { get { return s_Touches.Count; } }

		/// <summary>
		/// This is always an empty array in this stub, because s_JoystickNames is only ever set to
		/// a new empty array; Unity lists the names of the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return (string[])s_JoystickNames.Clone(); }

		// ---- the host's side ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_Held.Add(key);
			else s_Held.Remove(key);
		}

		// Down for exactly the next frame, up on the one after.
		public static void PressKey(KeyCode key) { s_PressOnce.Add(key); }

		// Takes effect on the next frame.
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
				next.Add(t);
			}
			foreach (Touch set in s_SetTouches.Values)
			{
				Touch t = set;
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
			s_MousePosition = Vector3.zero;
			s_JoystickNames = new string[0];
		}
	}
}
