// The host's commands (shared/DESIGN.md): frames at 30 a second, input, the MOGA device, app pause,
// screen size, and `show`.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Host
{
	/// <summary>
	/// Parses with the invariant culture, so "0.5" reads the same whatever the machine's locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Execute(string line)
	{
		// Null separators split on any whitespace, and empty entries are dropped, so repeated
		// spaces make no empty arguments; a blank line does nothing.
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return;
		// A missing argument, an unparsable number or an unknown key or MOGA name is reported as
		// bad arguments and the host carries on; other exceptions are not caught here.
		try
		{
			switch (a[0])
			{
			case "wait": Engine.Run(F(a[1])); return;
			case "key": Input.PressKey(Key(a[1])); Engine.Step(); Engine.Step(); return;
			case "hold": Input.SetKey(Key(a[1]), true); Engine.Step(); return;
			case "release": Input.SetKey(Key(a[1]), false); Engine.Step(); return;
			// The remaining words are joined back, so "click Play Button" looks for an object
			// named "Play Button"; runs of spaces inside the name become one.
			case "click": Click(string.Join(" ", a.Skip(1))); return;
			case "tap": Tap(new Vector2(F(a[1]), F(a[2]))); return;
			case "drag": Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), F(a[5])); return;
			case "moga": Moga(a); return;
			case "app": Engine.ApplicationPause(a[1] == "pause"); Engine.Step(); return;
			case "screen": Screen.SetResolution(int.Parse(a[1]), int.Parse(a[2]), true); Engine.Step(); return;
			case "show": Show(); return;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Engine.Print("bad arguments: " + line);
			return;
		}
		// Reached only when no case matched, since every case returns.
		Engine.Print("unknown command: " + line);
	}

	static KeyCode Key(string name)
	{
		KeyCode k;
		// Case is ignored, so "space" and "Space" give the same KeyCode.
		if (Enum.TryParse(name, true, out k)) return k;
		// Execute catches this and prints bad arguments.
		throw new ArgumentException(name);
	}

	/// <summary>
	/// OrderBy puts false before true, so objects under a UICamera sort first; it is stable, so
	/// ties keep Engine.Objects' order.
	/// </summary>
	static void Click(string name)
	{
		// A UI object of that name comes first (a decoration on the bot may share it).
		GameObject go = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy)
			.OrderBy(o => NGUITools.FindInParents<UICamera>(o) == null).FirstOrDefault();
		if (go == null)
		{
			Engine.Print("no object named: " + name);
			return;
		}
		UICamera.Tap(go);
		Engine.Step();
		Engine.Step();
	}

	static void Tap(Vector2 p)
	{
		// The touch begins on one frame and ends on the next; clearing afterwards leaves no touch
		// behind for later commands.
		Input.SetTouch(0, p, TouchPhase.Began);
		Engine.Step();
		Input.SetTouch(0, p, TouchPhase.Ended);
		Engine.Step();
		Input.ClearTouches();
	}

	static void Drag(Vector2 from, Vector2 to, float seconds)
	{
		Input.SetTouch(0, from, TouchPhase.Began);
		Engine.Step();
		// At least one move frame, even for zero seconds; if FrameTime were 1/30, a 0.5 s drag
		// would give 15 moves, the last exactly on the end point.
		int frames = Math.Max(1, (int)(seconds / Engine.FrameTime));
		for (int i = 1; i <= frames; i++)
		{
			Input.SetTouch(0, Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
			Engine.Step();
		}
		Input.SetTouch(0, to, TouchPhase.Ended);
		Engine.Step();
		Input.ClearTouches();
	}

	static void Moga(string[] a)
	{
		switch (a[1])
		{
		// "pro" selects 1, any other word 0.
		case "connect": MogaDevice.Connect(a[2] == "pro" ? 1 : 0); break;
		case "button":
			// A short name such as "a" becomes "KEYCODE_BUTTON_A", while a full KEYCODE_ name is
			// used as given; "down" presses and any other word releases.
			MogaDevice.SetButton((int)Enum.Parse(typeof(MOGAController.MOGAButtons), a[2].StartsWith("KEYCODE_") ? a[2] : "KEYCODE_BUTTON_" + a[2].ToUpperInvariant(), true), a[3] == "down");
			break;
		case "axis": MogaDevice.SetAxis(int.Parse(a[2]), F(a[3])); break;
		// Execute turns this into bad arguments.
		default: throw new ArgumentException(a[1]);
		}
		Engine.Step();
	}

	static string Path(Transform t)
	{
		// The names from the scene root down, joined by slashes.
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	public static void Show()
	{
		foreach (GameObject go in Engine.Objects)
		{
			UILabel label = go.GetComponent<UILabel>();
			// Only labels shown, non-empty and on screen are listed, and the state line follows
			// them.
			if (label != null && label.isShown && !string.IsNullOrEmpty(label.text) && OnScreen(go))
				Engine.Print("label " + Path(go.transform) + ": " + label.text);
		}
		Engine.Print(State());
	}

	// Whether the widget's position falls inside the screen as its UI camera sees it.
	static bool OnScreen(GameObject go)
	{
		Camera cam = NGUITools.FindCameraForLayer(go.layer);
		// With no UI camera for the layer the widget counts as on screen.
		if (cam == null) return true;
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		// A widget shrunk below a pixel is as good as hidden.
		float size = Mathf.Abs(cam.WorldToScreenPoint(go.transform.position + go.transform.lossyScale.x * Vector3.right).x - p.x);
		// Screen points start at the bottom-left; size is the pixel width of the object's x scale,
		// so a widget under one pixel fails.
		return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height && size >= 1;
	}

	public static string State()
	{
		BotController bot = BotController.instance;
		// Invariant culture keeps decimals printed with a dot.
		string s = "state: " + GlobalController.gameState + " timeScale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture);
		// The bot's figures appear only while a BotController exists.
		if (bot)
		{
			BotAnatomy an = bot.GetComponent<BotAnatomy>();
			s += string.Format(CultureInfo.InvariantCulture, " distance: {0:0.0} speed: {1:0.00} lives: {2} jumps: {3} gems: {4}",
				bot.distance, bot.speed, bot.lives, bot.jumps, bot.scrapMetal);
			s += string.Format(CultureInfo.InvariantCulture, " wheels: {0:0.##} {1:0.##} {2:0.##}",
				an.leftLeg.referencePoint.position.x, an.middleLeg.referencePoint.position.x, an.rightLeg.referencePoint.position.x);
			Camera cam = Camera.main;
			if (cam)
			{
				Vector3 p = cam.WorldToScreenPoint(bot.transform.position);
				s += string.Format(CultureInfo.InvariantCulture, " bot on screen: {0:0} {1:0} y: {2:0.00} camera height: {3:0.00}", p.x, p.y, bot.transform.position.y, cam.transform.position.y);
			}
		}
		s += " total gems: " + PlayerInventory.totalCoins + " level: " + PlayerInventory.currentLevel + " boxes: " + PlayerInventory.magicBoxes;
		if (PlayerInventory.currentMissions != null)
			s += " missions: " + string.Join(",", PlayerInventory.currentMissions);
		if (TileGenerator.instance)
		{
			s += " tileset: " + TileGenerator.instance.currentTileset;
			if (TileGenerator.instance.currentSection) s += " section: " + TileGenerator.instance.currentSection.sectionId;
		}
		s += " objects: " + Engine.Objects.Count();
		// Reads -1 when no tutorial runs.
		s += " tutorial: " + PlayerInventory.tutorialStage;
		if (UICamera.selectedObject) s += " selected: " + UICamera.selectedObject.name;
		if (BGM.instance) s += " music: " + BGM.instance.audio.volume.ToString("0.##", CultureInfo.InvariantCulture);
		s += " sound: " + NGUITools.soundVolume.ToString("0.##", CultureInfo.InvariantCulture);
		Object[] helpers = Object.FindObjectsOfType(typeof(MovementHelper));
		// Only the first MovementHelper found decides shown or hidden.
		if (helpers.Length > 0) s += " helpers: " + (((MovementHelper)helpers[0]).renderer.enabled ? "shown" : "hidden");
		return s;
	}
}
