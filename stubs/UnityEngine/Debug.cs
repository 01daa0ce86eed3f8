// Stand-in for the Unity engine (UnityEngine): Debug, whose lines go through Engine.Print as
// "log: ...", "warning: ..." and "error: ...".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.Print("log: " + Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.Print("warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.Print("error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }

		// The exception and the stack frames below the engine's own calling code.
		public static void LogException(Exception exception)
		{
			List<string> lines = new List<string>();
			foreach (string line in exception.ToString().Split('\n'))
			{
				string l = line.TrimEnd('\r');
				if (l.Contains(" System.Reflection.") || l.Contains(" UnityEngine.Messages.") || l.Contains(" UnityEngine.Coroutines.")) continue;
				lines.Add(l);
			}
			Engine.Print("error: " + string.Join("\n", lines));
		}
	}
}
