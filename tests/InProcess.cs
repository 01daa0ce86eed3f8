using System.Linq;
using System.Text;
using UnityEngine;

// The main scene run in this process through start's own code, so that a run ends where a test
// wants: a returning player (tutorial off) on the start section, which holds nothing but the road
// up to z 30, where the random track begins.
public static class InProcess
{
	static StringBuilder output;

	// The program started with these saved prefs, from the splash to its landing screen.
	public static string Play(string prefs)
	{
		Engine.Reset();
		PlayerPrefs.path = prefs;
		PlayerInventory.loaded = false;
		PlayerInventory.magicBoxes = 0;
		GlobalController.showLandingScreen = true;
		output = new StringBuilder();
		Engine.Print = s => output.AppendLine(s);
		Scenes.Register();
		Application.LoadLevel(0);
		for (int i = 0; i < 90 && Application.loadedLevel != 1; i++) Engine.Step();
		return Do("wait 1");
	}

	// Everything printed since Play.
	public static string Output { get { return output.ToString(); } }

	public static Transform Find(string name)
	{
		return Engine.Objects.First(o => o.name == name).transform;
	}

	// A finger's tap where the named object is on screen, on whatever lies in front of it there.
	public static string TapOn(string name)
	{
		Transform t = Find(name);
		Vector3 p = NGUITools.FindCameraForLayer(t.gameObject.layer).WorldToScreenPoint(t.position);
		return Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	}

	// Runs start-program commands ("; " between them) and returns what they printed.
	public static string Do(string commands)
	{
		int from = output.Length;
		foreach (string c in commands.Split(';')) Host.Execute(c);
		return output.ToString(from, output.Length - from);
	}

	// After the start: boxes on the middle lane, then a rock there that ends the run (no lives) at
	// z 28, or at z if given; returns what was printed until the game is over.
	public static string Crash(int boxes, float z = 28)
	{
		int from = output.Length;
		TileGenerator track = TileGenerator.instance;
		for (int i = 0; i < boxes; i++) Place(track.magicBoxPickup, 0, 10 + 4 * i);
		Place(track.desertTiles.obstacleProps[0], 3, z);
		for (int i = 0; i < 900 && GlobalController.gameState != GlobalController.GameState.EndGame; i++) Engine.Step();
		return output.ToString(from, output.Length - from);
	}

	// A copy of a track prefab on the road as TileGenerator puts it (lane x, row z).
	public static Transform Place(Transform prefab, float x, float z, float y = 0)
	{
		Transform t = TileGenerator.instance.PoolInstantiate(prefab);
		t.position = new Vector3(x, y, z);
		t.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		return t;
	}
}
