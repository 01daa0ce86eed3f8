// The main scene (the one FadingSplash loads by name): the objects the engine scene held, created in code with the game's own
// components wired as their inspector fields and the code's lookups expect. The parts live in
// MainScene.*.cs: the bot (Bot), the track and its tile sets (Track), the user interface (UI).
using UnityEngine;

public partial class MainScene
{
	// Core objects (this file).
	public GameObject game;
	public Camera startCamera, gameplayCamera, laptopScreenCamera, killCam;
	public SoundTable sounds;
	public PlayerInventory inventory;
	public SessionController session;
	public StartScript startScript;

	public void Build()
	{
		BuildCore();
		BuildBot();
		BuildTrack();
		BuildMissions();
		BuildUI();
	}

	void BuildCore()
	{
		game = Scenes.Obj("Game");
		game.AddComponent<GlobalController>();

		GameObject soundTable = Scenes.Obj("SoundTable");
		sounds = soundTable.AddComponent<SoundTable>();
		string[] keys = { "alarm", "boost", "critter kill", "explosion", "get gem", "get magic box", "magic box dequeue",
			"magic box door close", "magic box jack", "magic box pick", "magic box prize", "mission complete toast",
			"motor start", "obstacle hit", "one-hole bump", "repair", "shop buy", "shop equip", "shop unequip",
			"tutorial PEEEM", "tutorial ding ding", "two-or-more-holes bump" };
		sounds.table = new SoundTable._TableItem[keys.Length];
		for (int i = 0; i < keys.Length; i++)
			sounds.table[i] = new SoundTable._TableItem { key = keys[i], sound = Scenes.Clip(keys[i], 0.5f) };
		// The sound option reaches the pooled sources that SoundTable adds beside this one; the first
		// source is there before the pool, for a mute that comes first.
		soundTable.AddComponent<AudioSource>();
		soundTable.AddComponent<VolumeControl>().soundType = VolumeControl.SoundType.Sound;

		// Cameras: the landing camera looking at the bot from the front-side, the gameplay camera
		// behind and above the road, the laptop screen camera, and the end-of-run kill camera.
		startCamera = MakeCamera("StartCamera", new Vector3(3, 2.5f, -4), new Vector3(20, 0, 0), "MainCamera");
		gameplayCamera = MakeCamera("GameplayCamera", new Vector3(3, 7, -5), new Vector3(45, 0, 0), "MainCamera");
		laptopScreenCamera = MakeCamera("LaptopScreenCamera", new Vector3(-20, 2, 0), Vector3.zero, "Untagged");
		killCam = MakeCamera("KillCam", new Vector3(3, 4, -3), new Vector3(30, 0, 0), "Untagged");
		killCam.enabled = false;
	}

	Camera MakeCamera(string name, Vector3 pos, Vector3 euler, string tag)
	{
		GameObject go = Scenes.Obj(name);
		go.tag = tag;
		go.transform.position = pos;
		go.transform.rotation = Quaternion.Euler(euler);
		Camera c = go.AddComponent<Camera>();
		c.fieldOfView = 60;
		c.cullingMask = ~(1 << Scenes.GuiLayer);
		return c;
	}
}
