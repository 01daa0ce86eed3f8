using System;
using System.Diagnostics;
using System.IO;

// Runs the start program, as a player would, with commands on standard input, and returns what it
// printed. Each run gets its own PlayerPrefs file unless one is given (a restart reuses it).
public static class Game
{
	public static string NewPrefs()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	/// <summary>
	/// A PlayerPrefs file as a returning player's would be: entries "type key value" with type i, f
	/// or s, e.g. "s ownedUtilities Boost_300m=2". The tutorial is off unless an entry says otherwise.
	/// </summary>
	public static string SavedPrefs(params string[] entries)
	{
		string path = NewPrefs();
		System.Text.StringBuilder sb = new System.Text.StringBuilder("i\ttutorialEnabled\t0\n");
		foreach (string e in entries)
		{
			string[] p = e.Split(' ', 3);
			sb.Append(p[0]).Append('\t').Append(p[1]).Append('\t').Append(p[2]).Append('\n');
		}
		File.WriteAllText(path, sb.ToString());
		return path;
	}

	public static string Run(string commands, string prefs = null)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Start.dll") + "\"")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		string file = prefs ?? NewPrefs();
		psi.Environment["PLAYERPREFS_FILE"] = file;
		using (Process p = Process.Start(psi))
		{
			p.StandardInput.Write(commands.Replace("; ", "\n").Replace(";", "\n") + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(300000)) p.Kill();
			if (prefs == null) File.Delete(file);
			return output;
		}
	}

	/// <summary>The state line printed by the last `show`.</summary>
	public static string LastState(string output)
	{
		int i = output.LastIndexOf("state: ", StringComparison.Ordinal);
		return i < 0 ? "" : output.Substring(i).Split('\n')[0];
	}

	/// <summary>A number that follows a name in a state line, e.g. Value(state, "distance").</summary>
	public static float Value(string state, string name)
	{
		int i = state.IndexOf(" " + name + ": ", StringComparison.Ordinal);
		if (i < 0) throw new ArgumentException(name + " not in " + state);
		string rest = state.Substring(i + name.Length + 3);
		return float.Parse(rest.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
	}
}
