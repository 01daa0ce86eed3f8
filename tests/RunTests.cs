/*
 * Checks steering, jumping, holes, obstacles, pick-ups and the endless track. Some tests are
 * Game.Run scripts read back from `show` text. Others run in-process: InProcess.Play loads the
 * scene with the given prefs, and Engine.Step advances one frame. The in-process tests begin with
 * Play, place prefabs with InProcess.Place at a lane and z ahead of the bot, and use DriveTo to
 * step until the bot reaches them. They then check the sounds in InProcess.Output and the fields
 * on BotController, SectionController and TileGenerator.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J6–J11: steering, jumping, holes, obstacles, pick-ups and the endless track. J6 and J7 run the
// start program within the first seconds after landing, which the track always leaves free of
// holes and obstacles (z < 45). J8–J10 run the scene in-process and put the track's own prefabs on
// the start section in front of the bot; J11 runs it in-process with an invulnerable bot.
public class RunTests
{
	/// <summary>
	/// Shared prefix: two seconds on landing, the start click, then five seconds so the run is
	/// under way before the commands that follow.
	/// </summary>
	const string Start = "wait 2; click start trigger; wait 5; ";

	static string Wheels(string state)
	{
		// Takes the text between "wheels: " and " bot" as long as it has no lowercase letters, so
		// "wheels: 2 3 4 bot" gives "2 3 4"; with no match the group value is an empty string.
		return Regex.Match(state, "wheels: ([^a-z]*) bot").Groups[1].Value;
	}

	[Fact]
	public void KeysAndTouchSteerTheWheelsWithinTheRoad()
	{
		// Each step lets 0.3 seconds pass and prints one state, so each key press or pair has its
		// own entry in the wheels array.
		const string step = "wait 0.3; show; ";
		string keys = Game.Run(Start + "key S; key K; " + step + "key A; key L; " + step + "key Z; key X; " + step + "key D; " + step + "key D; " + step +
			"key LeftArrow; " + step + "key LeftArrow; " + step + "key LeftArrow; " + step + "key RightArrow; " + step, Game.SavedPrefs());
		string touch = Game.Run(Start + "drag 640 279 700 279 0.3; wait 0.5; show; tap 640 279; tap 640 279; " + step, Game.SavedPrefs());

		string[] wheels = keys.Split("state: ").Skip(1).Select(Wheels).ToArray();
		// Traced: S and K give 2 3 4, A and L give 1 3 5, Z and X give 2 3 4, and each D swaps
		// between those two layouts. Each LeftArrow shifts all three wheels one lane left until
		// the leftmost is at 0, so the third press changes nothing. RightArrow shifts them back to
		// 1 2 3.
		Assert.Equal(new[] { "2 3 4", "1 3 5", "2 3 4", "1 3 5", "2 3 4", "1 2 3", "0 1 2", "0 1 2", "1 2 3" }, wheels);
		Assert.StartsWith("state: Gameplay", Game.LastState(keys));
		// Dragging from x 640 to 700 spreads the wheels to 2 4 6; the double tap then gives 3 4 5.
		Assert.Equal(new[] { "2 4 6", "3 4 5" }, touch.Split("state: ").Skip(1).Select(Wheels).ToArray());
	}

	[Fact]
	public void SnapGoesToTheNearestCellOfAWiderGrid()
	{
		// With a 2-unit step on x, 1.4 is nearer 2 than 0, so the target x is 2.
		GridSnap snap = new GameObject("leg").AddComponent<GridSnap>();
		snap.snapStep = new Vector3(2, 0, 0);
		snap.transform.position = new Vector3(1.4f, 0, 0);
		Assert.Equal(2f, snap.GetSnapTarget().x);
	}

	[Fact]
	public void SpaceJumpsWithFuelOnly()
	{
		// Jump and FuelTank are both owned and equipped in the first run; the second run has only
		// Jump.
		string fuel = Game.Run(Start + "key Space; wait 0.5; show; wait 1; show", Game.SavedPrefs("s ownedDecorations Jump|FuelTank", "s equippedDecorations 3=Jump|4=FuelTank"));
		string noFuel = Game.Run(Start + "key Space; wait 0.5; show", Game.SavedPrefs("s ownedDecorations Jump", "s equippedDecorations 3=Jump"));

		string[] states = fuel.Split("state: ");
		Assert.Contains("sound: jump", fuel);
		// Half a second in, the bot is above y 2 with jumps at 2; a second later it is back at
		// ground height 0.5 with jumps at 1.
		Assert.True(Game.Value("state: " + states[1], "y") > 2);
		Assert.Equal(2, Game.Value("state: " + states[1], "jumps"));
		Assert.Equal(0.5f, Game.Value("state: " + states[2], "y"), 2);
		Assert.Equal(1, Game.Value("state: " + states[2], "jumps"));
		Assert.DoesNotContain("sound: jump", noFuel);
		Assert.Equal(0.5f, Game.Value(Game.LastState(noFuel), "y"), 2);
	}

	// ---- in-process: the main scene through start's own code ----

	// A returning player's run (tutorial off) just landed, with the saved state given.
	static BotController Play(params string[] prefs)
	{
		// The prefs strings take the same form as in Game.SavedPrefs, so tests can own and equip
		// decorations before the scene loads.
		InProcess.Play(Game.SavedPrefs(prefs));
		InProcess.Do("click start trigger; wait 4.5");
		return BotController.instance;
	}

	/// <summary>
	/// Steps whole frames, stopping at the first frame where the bot's z is at or past the target.
	/// </summary>
	static void DriveTo(BotController bot, float z)
	{
		while (bot.transform.position.z < z) Engine.Step();
	}

	[Fact]
	public void OneWheelOverAHoleBumpsTwoCostALife()
	{
		BotController bot = Play("s ownedDecorations Armor_Light", "s equippedDecorations 5=Armor_Light");
		Transform hole = TileGenerator.instance.desertTiles.holeTiles[0];
		// Wheels start on lanes 1 3 5, so the hole on lane 1 meets one wheel and the pair at z 26
		// on lanes 3 and 5 meets two.
		InProcess.Place(hole, 1, 20);
		InProcess.Place(hole, 3, 26);
		InProcess.Place(hole, 5, 26);

		DriveTo(bot, 21);
		Assert.Contains("sound: one-hole bump", InProcess.Output);
		// The single hole only bumps; the pair takes the last life, yet the run stays in Gameplay.
		Assert.Equal(1, bot.lives);
		DriveTo(bot, 27);
		Assert.Contains("sound: two-or-more-holes bump", InProcess.Output);
		Assert.Equal(0, bot.lives);
		Assert.Equal(GlobalController.GameState.Gameplay, GlobalController.gameState);
	}

	[Fact]
	public void ObstacleHitCostsALifeAndArmourThenEndsTheRun()
	{
		BotController bot = Play("s ownedDecorations Armor_Light", "s equippedDecorations 5=Armor_Light");
		Transform rock = TileGenerator.instance.desertTiles.obstacleProps[0];
		Renderer plate = bot.GetComponentsInChildren<Renderer>().First(r => r.name == "armor plate");
		Renderer head = bot.GetComponent<BotAnatomy>().head.renderer;
		// All three rocks are in the middle wheel's lane. The rock at z 22 comes while the bot is
		// invulnerable after the first hit, so it adds no hit. The rock at z 35 comes after that
		// time has ended.
		InProcess.Place(rock, 3, 20);
		InProcess.Place(rock, 3, 22);
		InProcess.Place(rock, 3, 35);
		Assert.True(plate.enabled);
		DriveTo(bot, 19);
		// Speed just before the hit, compared with the speed right after it and after the
		// recovery.
		float speed = bot.speed;

		DriveTo(bot, 20);
		Assert.Contains("sound: obstacle hit", InProcess.Output);
		Assert.Equal(0, bot.lives);
		Assert.False(plate.enabled);
		Assert.True(bot.speed < speed);
		Assert.True(bot.invulnerable);
		bool blinked = false;
		while (bot.transform.position.z < 23)
		{
			Engine.Step();
			// A frame with the head renderer off counts as a blink.
			blinked |= !head.enabled;
		}
		Assert.True(blinked);
		Assert.Single(Regex.Matches(InProcess.Output, "obstacle hit"));
		DriveTo(bot, 30);
		Assert.False(bot.invulnerable);
		Assert.True(bot.speed > speed);
		// One more second of play reaches the rock at z 35; a hit with no lives left ends the
		// game.
		Host.Execute("wait 1");
		Assert.Equal(2, Regex.Matches(InProcess.Output, "obstacle hit").Count);
		Assert.Equal(GlobalController.GameState.EndGame, GlobalController.gameState);
	}

	[Fact]
	public void GemsBoxesAndCrittersArePickedUp()
	{
		BotController bot = Play();
		TileGenerator track = TileGenerator.instance;
		int boxes = PlayerInventory.magicBoxes;
		InProcess.Place(track.desertTiles.scrapFormations[0], 3, 15, 1);
		InProcess.Place(track.magicBoxPickup, 0, 22);
		DriveTo(bot, 25);
		// The critter is placed only once the bot is past z 25, three units ahead, and the bot
		// reaches it by z 28.6.
		CritterController critter = InProcess.Place(track.desertTiles.critter, 5, 28).GetComponent<CritterController>();
		DriveTo(bot, 28.6f);
		bot.AddOneScrap(); // a gem given without a collider

		string text = InProcess.Output;
		// Six gem sounds and six scrap: the formation's gems plus the one from AddOneScrap.
		Assert.Equal(6, Regex.Matches(text, "sound: get gem").Count);
		Assert.Equal(6, bot.scrapMetal);
		Assert.Contains("sound: get magic box", text);
		Assert.Equal(boxes + 1, PlayerInventory.magicBoxes);
		Assert.Contains("sound: critter kill", text);
		Assert.True(critter.dead);
		Assert.Equal(1, bot.crittersKilled);
	}

	[Fact]
	public void TrackKeepsComingFreesOldSectionsChangesBiomeAndGetsHarder()
	{
		BotController bot = Play();
		bot.invulnerable = true; // the job is the track, not getting through it
		TileGenerator track = TileGenerator.instance;
		MusicManager music = (MusicManager)UnityEngine.Object.FindObjectOfType(typeof(MusicManager));
		AudioSource noise = music.staticControl.sourcesToConsider[0];
		// Section 1 is kept so that its removal can be checked; Unity's == treats a destroyed
		// object as null.
		SectionController first = Sections().Single(s => s.sectionId == 1);
		var obstacles = new System.Collections.Generic.Dictionary<int, int>();
		var tilesets = new System.Collections.Generic.HashSet<TileGenerator.TileTheme>();
		int mostSections = 0, objectsAt30 = 0, badMaps = 0;
		float loudestStatic = 0;
		// A minute, then on until the music has changed biome (each change has a 1 in 4 chance
		// of picking the same biome).
		for (int frame = 1; frame <= 1800 || (frame <= 9000 && !Regex.IsMatch(InProcess.Output, "sound: music (jungle|metal|concrete)")); frame++)
		{
			Engine.Step();
			tilesets.Add(track.currentTileset);
			loudestStatic = Mathf.Max(loudestStatic, noise.volume);
			// The tileset and the static volume are sampled every frame; sections only every 30th
			// frame.
			if (frame % 30 != 0) continue;
			SectionController[] sections = Sections();
			// Each sample overwrites a section's obstacle count, which is every map character
			// other than X and comma, so the last value seen is the one kept.
			mostSections = Math.Max(mostSections, sections.Length);
			foreach (SectionController s in sections)
				if (!s.transitionSection && s.sectionId > 0)
					obstacles[s.sectionId] = s.sectionMap.Count(c => c != 'X' && c != ',');
			// each section map is its 30 rows of 7 tiles, in the map's own tokens
			badMaps += sections.Count(s => s.sectionId > 0 && (s.sectionMap.Length != 210 || s.sectionMap.Any(c => "X,#.O1234567BCDEFG".IndexOf(c) < 0)));
			// By the loop's own comment, 1800 frames are a minute, so frame 900 is the 30-second
			// mark.
			if (frame == 900) objectsAt30 = Engine.Objects.Count();
		}
		Host.Show();

		string state = Game.LastState(InProcess.Output);
		// Passed section 15, section 1 freed, at most five sections alive at once, and fewer than
		// twice the objects alive at 30 seconds.
		Assert.True(Game.Value(state, "section") >= 15);
		Assert.True(first == null);
		Assert.True(mostSections <= 5);
		Assert.Equal(0, badMaps);
		Assert.True(Game.Value(state, "objects") < 2 * objectsAt30);
		Assert.True(tilesets.Count > 1);
		// The static on the music manager's first considered source rose above 0.9 on some frame.
		Assert.True(loudestStatic > 0.9f);
		// Harder track: sections 15 and up average more obstacles than sections 1 and 2.
		Assert.True(obstacles.Where(p => p.Key >= 15).Average(p => p.Value) > obstacles.Where(p => p.Key <= 2).Average(p => p.Value));
	}

	static SectionController[] Sections()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(SectionController)).Cast<SectionController>().ToArray();
	}
}
