// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a text file that is rewritten on every
// change, so a restart finds everything. One line per key: type (i, f or s), key and value, tab-separated.
// The file is PlayerPrefs.path (host-set; by default the environment variable PLAYERPREFS_FILE, else
// playerprefs.txt in the current directory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string s_Path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt";
		static Dictionary<string, object> s_Values;

		public static string path
		{
			get { return s_Path; }
			set
			{
				s_Path = value;
				s_Values = null;
			}
		}

		// Forgets what was read, so the next access reads the file again.
		internal static void Reload() { s_Values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null) s_Values = Read();
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save() { Write(); }

		static void Set(string key, object value)
		{
			object old;
			if (Values.TryGetValue(key, out old) && old.Equals(value)) return;
			Values[key] = value;
			Write();
		}

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (!File.Exists(s_Path)) return values;
			foreach (string line in File.ReadAllLines(s_Path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = parts[1], text = parts[2];
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					case "s": values[key] = text; break;
				}
			}
			return values;
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				object v = pair.Value;
				string type = v is int ? "i" : v is float ? "f" : "s";
				string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(pair.Key).Append('\t').Append(text).Append('\n');
			}
			File.WriteAllText(s_Path, sb.ToString(), new UTF8Encoding(false));
		}
	}
}
