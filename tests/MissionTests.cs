/*
 * Checks missions from the saved prefs through a run to the end screens: progress counted and
 * toasted during a run, the mission complete screen with its experience and level up, mission
 * lists on the landing, pause and end menus, selling every mission, and buying one in the garage.
 * Progress is seeded with entries such as _mission1_totalDistance so that a short run crosses a
 * target. Results are read from labels printed by show, from state lines and from the saved prefs
 * file.
 */
using System.IO;
using Xunit;

// J18–J22: mission progress and toast, cash-in and level up, mission lists, selling all missions,
// buying a mission's completion.
public class MissionTests
{
	/// <summary>
	/// Pressed to move past each mission complete screen.
	/// </summary>
	const string Continue = "click missions_continue_button_BUTTONKEYS; ";
	const string Garage = "wait 3; click pulldown button; wait 1; click _dropdown_Button_GARAGE_BUTTONKEYS; wait 1; ";

	[Fact]
	public void MissionsCountDuringTheRunToastWhenDoneAndAreKept()
	{
		// 295 of a 300m total-distance mission is saved, so about 5m of running completes it.
		string prefs = Game.SavedPrefs("s currentMissions 1|2|8", "f _mission1_totalDistance 295");
		InProcess.Play(prefs);
		InProcess.Do("click start trigger");
		InProcess.Place(TileGenerator.instance.desertTiles.scrapFormations[0], 3, 12, 1);
		// the mission completes some 5m into the run; its toast stays 1.5 seconds
		string run = InProcess.Do("wait 3.5; show; wait 0.5; show; wait 0.5; show; wait 0.5; show; wait 0.5; show; wait 0.5; show; wait 0.5; show; wait 0.5; show");
		Assert.Contains("sound: mission complete toast", run);
		Assert.Contains("mission toast panel/mission toast label: Run 300m in total", run);
		InProcess.Crash(0);
		// Waits through the end screens and continues so that progress is saved before the second
		// process reads the file.
		InProcess.Do("wait 15; " + Continue + "wait 3");

		string restarted = Game.Run("wait 2; click pulldown button; wait 1; show", prefs);
		// 5 / 50: the 5 gems from the scrap formation at z 12 were counted toward mission 2 and
		// saved.
		Assert.Contains("landing missions/mission 2/description: Get 50 gems in total\nProgress: 5 / 50", restarted);
	}

	[Fact]
	public void HoleBestIsKeptAndOnlyNearMissesCount()
	{
		// a saved best above this run's count stays
		string prefs = Game.SavedPrefs("s currentMissions 6|13|8", "i _mission6_totalHoles 3", "i _mission6_bestHoles 7", "s ownedDecorations Armor_Light", "s equippedDecorations 5=Armor_Light");
		InProcess.Play(prefs);
		InProcess.Do("click start trigger; wait 4.5");
		BotController bot = BotController.instance;
		TileGenerator track = TileGenerator.instance;
		// a hit, then a rock passed beside the left wheel while blinking, gems there after it, then a near miss
		InProcess.Place(track.desertTiles.obstacleProps[0], 3, 20);
		InProcess.Place(track.desertTiles.obstacleProps[0], 0, 22);
		InProcess.Place(track.desertTiles.scrapFormations[0], 0, 30, 1);
		InProcess.Place(track.desertTiles.obstacleProps[0], 0, 40);
		while (bot.transform.position.z < 42) UnityEngine.Engine.Step();
		Assert.Equal("Progress: 1 / 10", PlayerInventory.missionsById[13].GetProgressString());
		// A rock at z 46 ends the run after the counted rocks.
		InProcess.Crash(0, 46);
		InProcess.Do("wait 3");
		// The prefs file stores key and value separated by a tab, so the check looks for the tab.
		Assert.Contains("_mission6_bestHoles\t7", File.ReadAllText(prefs));
	}

	[Fact]
	public void CompletedMissionFillsTheBarLevelsUpAndIsReplaced()
	{
		// 299 of 300m and 4 experience points are seeded, so the crash run completes mission 1 and
		// levels up to 2; since mission 3 is already cleared, the asserts expect 4 to replace it.
		string prefs = Game.SavedPrefs("s currentMissions 1|2|8", "s clearedMissions 3", "f _mission1_totalDistance 299", "i currentExp 4");
		InProcess.Play(prefs);
		InProcess.Do("click start trigger");
		InProcess.Crash(0);
		string[] shows = InProcess.Do("wait 12; show; " + Continue + "wait 6; show; " + Continue + "wait 2; show").Split("state: ");

		Assert.Contains("mission complete top/completed mission/description: Run 300m in total", shows[0]);
		Assert.Matches("level panel/level: .* lv. 2", shows[0]);
		Assert.Contains("level panel/you got: you got: 250", shows[0]);
		Assert.Contains("missions_continue_button_BUTTONKEYS/Label: continue", shows[0]);
		// The 250-gem level reward is the whole total, because the prefs seed no gems.
		Assert.Equal(250, Game.Value("state: " + shows[1], "total gems"));
		// the next mission needs level 2
		Assert.Contains("current missions panel/slot 1/mission/description: Squish 3 critters", shows[1]);
		Assert.Contains("end menu/end missions/mission 1/description: Squish 3 critters", shows[2]);
		// The split removed "state: ", so shows[3] starts with the state text itself.
		Assert.StartsWith("EndGame", shows[3]);
		Assert.Contains("level: 2", shows[3]);
		Assert.Contains("missions: 4,2,8", shows[3]);
		string saved = File.ReadAllText(prefs);
		Assert.Contains("currentMissions\t4|2|8", saved);
		Assert.Contains("currentLevel\t2", saved);
	}

	[Fact]
	public void LandingPauseAndEndScreensListTheMissions()
	{
		InProcess.Play(Game.SavedPrefs("s currentMissions 1|2|8", "f _mission1_totalDistance 120"));
		string[] shows = InProcess.Do("click pulldown button; wait 1; show; click pulldown button; wait 1; click start trigger; wait 6; " +
			"click pause button; wait 0.5; click __pause_missions_BUTTONKEYS; wait 0.5; show; click missions back; click resume; wait 1").Split("state: ");
		InProcess.Crash(0);
		string end = InProcess.Do("wait 3; show");

		Assert.Contains("landing missions/mission 1/description: Run 300m in total\nProgress: 120 / 300", shows[0]);
		Assert.Contains("landing missions/mission 2/description: Get 50 gems in total\nProgress: 0 / 50", shows[0]);
		Assert.Contains("landing missions/mission 3/description: Blast the container 3 times\nProgress: 0 / 3", shows[0]);
		// The pattern allows 120 to 149m during the run, on top of the seeded 120.
		Assert.Matches(@"pause missions/mission 1/description: Run 300m in total\nProgress: 1[2-4]\d / 300", shows[1]);
		// At the end the pattern allows 140 to 149m.
		Assert.Matches(@"end missions/mission 1/description: Run 300m in total\nProgress: 14\d / 300", end);
		Assert.Contains("end missions/mission 3/description: Blast the container 3 times\nProgress: 1 / 3", end);
		// one ball per experience point
		MissionFiller slot = UnityEngine.GameObject.Find("end missions").transform.Find("mission 1").GetComponent<MissionFiller>();
		// Three balls, and only the first is enabled.
		Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(slot.missionBalls, b => b.enabled));
	}

	[Fact]
	public void SellingAllMissionsShowsTheTotalAndGives5000GemsAndANewSet()
	{
		// Mission 99 in every slot with missions 1 to 13 cleared leaves none to play, and that is
		// when selling is offered.
		string prefs = Game.SavedPrefs("i totalCoins 100", "s currentMissions 99|99|99", "s clearedMissions 1|2|3|4|5|6|7|8|9|10|11|12|13");
		string[] shows = Game.Run("wait 2; click pulldown button; wait 1; click main menu sell missions; wait 1; show; click sell missions no; wait 1; show; " +
			"click main menu sell missions; wait 1; click sell missions yes; wait 5; " + Continue + "wait 3; show", prefs).Split("state: ");

		Assert.Contains("sell missions question: No more missions!", shows[0]);
		Assert.Contains("sell missions gems label: 100", shows[0]);
		Assert.DoesNotContain("sell missions question", shows[1]);
		Assert.Contains("main menu sell missions/Label: sell missions", shows[1]);
		// shows[2] pairs the second show's state line, with missions still 99, with the third
		// show's labels, where the new set already lists mission 1 and the sell button is gone.
		Assert.Contains("missions: 99,99,99", shows[2]);
		Assert.DoesNotContain("main menu sell missions", shows[2]);
		Assert.Contains("landing missions/mission 1/description: Run 300m in total", shows[2]);
		// The 100 seeded gems plus 5000 for selling.
		Assert.Equal(5100, Game.Value("state: " + shows[3], "total gems"));
		Assert.Contains("missions: 1,2,3", shows[3]);
		Assert.Contains("currentMissions\t1|2|3", File.ReadAllText(prefs));
	}

	[Fact]
	public void TheSellPopupKeepsTapsFromTheSellButtonBehindIt()
	{
		InProcess.Play(Game.SavedPrefs("s currentMissions 99|99|99", "s clearedMissions 1|2|3|4|5|6|7|8|9|10|11|12|13"));
		InProcess.Do("wait 1; click pulldown button; wait 1; click main menu sell missions; wait 1");
		// The tap on the sell button behind the popup must do nothing; only the yes tap sells, so
		// the total is 5000 once and not twice.
		InProcess.TapOn("main menu sell missions");
		InProcess.TapOn("sell missions yes");
		InProcess.Do("wait 5; " + Continue + "wait 3; show");

		Assert.Equal(5000, Game.Value(Game.LastState(InProcess.Output), "total gems"));
	}

	[Fact]
	public void BuyingAMissionInTheGarageCashesItIn()
	{
		// The first mission's item (the fifth utility) costs 250 per experience point: 500 for mission 5.
		string[] shows = Game.Run(Garage + "click __garage_utilities_BUTTONKEYS; wait 1; click preview_button_BUTTONKEYS; " +
			"key DownArrow; key DownArrow; key DownArrow; key DownArrow; key DownArrow; key Return; wait 1; show; click buy_button; wait 15; show; " + Continue + "wait 3; show",
			Game.SavedPrefs("i totalCoins 1000", "s currentMissions 5|2|8")).Split("state: ");

		Assert.Contains("__item_30/description/description_text: Complete it now: Run 500m in a single game", shows[0]);
		Assert.Contains("__item_30/price_text: 500", shows[0]);
		Assert.Contains("level panel/exp label: 3      for next level", shows[1]);
		Assert.Contains("current missions panel/slot 1/mission/description: Run 300m in total", shows[1]);
		Assert.Contains("missions: 1,2,8", shows[2]);
		// 1000 minus the 500 price.
		Assert.Equal(500, Game.Value("state: " + shows[3], "total gems"));
		// shows[2] holds the third show's labels, back in the garage, where the item now offers
		// the replacement mission.
		Assert.Contains("__item_30/description/description_text: Complete it now: Run 300m in total", shows[2]);
	}
}
