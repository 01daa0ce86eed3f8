// Stand-in for the MOGA game controller and its Android SDK (not a Unity API): the host connects it and
// moves its buttons and axes. The SDK's Controller (reached through the Android bridge) answers from this
// state, and its listener's events reach the game as the MOGA Unity plug-in's UnitySendMessage would: a
// message to the GameObject named "Example" ("onStateEvent", "onKeyEvent", "onMotionEvent" with the
// string "<id> <value>"), sent during the next engine frame. Before Connect it reports disconnected.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class MogaDevice
	{
		// Values of the MOGA SDK (as in MOGAController's constants).
		const int ActionDown = 0, ActionUp = 1, ActionFalse = 0;
		const int ActionDisconnected = 0, ActionConnected = 1;
		const int StateConnection = 1, StatePowerLow = 2, StateSupportedVersion = 3, StateCurrentVersion = 4;
		const int InfoKnownDeviceCount = 1, InfoActiveDeviceCount = 2;

		static bool s_Connected;
		static bool s_EverConnected;
		static int s_Model;
		static Dictionary<int, bool> s_Buttons = new Dictionary<int, bool>();
		static Dictionary<int, float> s_Axes = new Dictionary<int, float>();
		static List<KeyValuePair<string, string>> s_Events = new List<KeyValuePair<string, string>>();
		internal static bool s_Listening;   // the SDK's Controller has a listener (MOGAController is set up)
		internal static bool s_Paused;      // the Controller is paused (the app is in the background)

		// 0 = MOGA Pocket, 1 = MOGA Pro.
		public static void Connect(int model)
		{
			s_Connected = true;
			s_EverConnected = true;
			s_Model = model;
			Post("onStateEvent", StateCurrentVersion + " " + model);
			Post("onStateEvent", StateConnection + " " + ActionConnected);
		}

		// keyCode: an Android key code as in MOGAController.MOGAButtons.
		public static void SetButton(int keyCode, bool down)
		{
			if (!s_Connected) return;
			s_Buttons[keyCode] = down;
			Post("onKeyEvent", keyCode + " " + (down ? ActionDown : ActionUp));
		}

		// axis: MOGAController.AXIS_X, AXIS_Y, AXIS_Z, AXIS_RZ, AXIS_LTRIGGER or AXIS_RTRIGGER.
		public static void SetAxis(int axis, float value)
		{
			if (!s_Connected) return;
			s_Axes[axis] = value;
			Post("onMotionEvent", axis + " " + value.ToString(CultureInfo.InvariantCulture));
		}

		static void Post(string method, string message)
		{
			if (s_Listening && !s_Paused) s_Events.Add(new KeyValuePair<string, string>(method, message));
		}

		// Called by the frame loop at the start of each frame.
		internal static void Deliver()
		{
			if (s_Events.Count == 0) return;
			KeyValuePair<string, string>[] events = s_Events.ToArray();
			s_Events.Clear();
			GameObject target = GameObject.Find("Example");
			if (target == null) return;
			foreach (KeyValuePair<string, string> e in events) target.SendMessage(e.Key, e.Value, SendMessageOptions.DontRequireReceiver);
		}

		internal static int KeyCodeOf(int keyCode)
		{
			bool down;
			return s_Connected && s_Buttons.TryGetValue(keyCode, out down) && down ? ActionDown : ActionUp;
		}

		internal static float AxisOf(int axis)
		{
			float v;
			return s_Connected && s_Axes.TryGetValue(axis, out v) ? v : 0f;
		}

		internal static int StateOf(int state)
		{
			switch (state)
			{
				case StateConnection: return s_Connected ? ActionConnected : ActionDisconnected;
				case StatePowerLow: return ActionFalse;
				case StateSupportedVersion:
				case StateCurrentVersion: return s_Model;
			}
			return 0;
		}

		internal static int InfoOf(int info)
		{
			switch (info)
			{
				case InfoKnownDeviceCount: return s_EverConnected ? 1 : 0;
				case InfoActiveDeviceCount: return s_Connected ? 1 : 0;
			}
			return 0;
		}

		internal static void Reset()
		{
			s_Connected = s_EverConnected = s_Listening = s_Paused = false;
			s_Model = 0;
			s_Buttons.Clear();
			s_Axes.Clear();
			s_Events.Clear();
		}
	}
}
