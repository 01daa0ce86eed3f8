// The start program: plays the Unity host's part. It registers the game's two scenes with the
// engine stand-in, loads the splash, and runs frames driven by the commands read from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Step();
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			Host.Execute(line);
		return 0;
	}
}
