// Stand-in for the Unity engine (UnityEngine): Debug, whose lines go through Engine.Print as
// "log: ...", "warning: ..." and "error: ...".
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.Print("log: " + Text(message)); }
		public static void LogWarning(object message) { Engine.Print("warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Print("error: " + Text(message)); }

		public static void LogException(Exception exception) { Engine.Print("error: " + exception); }
	}
}
