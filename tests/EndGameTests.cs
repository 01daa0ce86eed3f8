/*
 * Drives the game in this process to a chosen crash and checks what the end of a run shows and
 * saves: the score and the best distance, gems kept across runs, play again, a repair kit offered
 * on the end panel, and magic boxes that are opened or sold. Each test starts from a new prefs
 * file made by Game.SavedPrefs, so totals and the best distance begin at zero. InProcess.Crash
 * places the rock that ends the run, and InProcess.Do then moves the clock on and prints labels
 * and state with show.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J15–J17: game over, revive, magic boxes.
public class EndGameTests
{
	/// <summary>
	/// Starts the run and waits one second so it is under way before any track object is placed
	/// ahead of the bot.
	/// </summary>
	const string Start = "click start trigger; wait 1";

	[Fact]
	public void GameOverShowsDistanceBestAndGemsWhichAreKept()
	{
		string prefs = Game.SavedPrefs();
		InProcess.Play(prefs);
		InProcess.Do(Start);
		// A scrap formation at lane x 3, row z 12 and height 1, before the crash rock at z 28; the
		// 5 run gems asserted below are expected to come from it.
		InProcess.Place(TileGenerator.instance.desertTiles.scrapFormations[0], 3, 12, 1);
		InProcess.Crash(0);
		string end = InProcess.Do("wait 3; show");
		string state = Game.LastState(end);
		int score = (int)Game.Value(state, "distance");
		Assert.StartsWith("state: EndGame", state);
		Assert.Contains("end menu/score: " + score + "m", end);
		Assert.Contains("end menu/new best: new best!", end);
		Assert.DoesNotContain("end menu/best", end);
		Assert.Contains("end menu/run gems: 5", end);
		Assert.Contains("end menu/total gems: 5", end);

		// A separate process on the same prefs file, so the total of 5 gems must have been saved
		// to disk and read back.
		Assert.Equal(5, Game.Value(Game.LastState(Game.Run("wait 3; show", prefs)), "total gems"));
		InProcess.Play(prefs);
		InProcess.Do(Start);
		// This crash is at z 20, earlier than the default 28, so the distance stays below the
		// first score and the saved best is shown instead of "new best!".
		InProcess.Crash(0, 20);
		string shorter = InProcess.Do("wait 3; show");
		Assert.Contains("end menu/best: " + score + "m", shorter);
		Assert.DoesNotContain("new best", shorter);
	}

	[Fact]
	public void PlayAgainClosesTheEndScreenAndTheNextGameOverShowsItsOwn()
	{
		InProcess.Play(Game.SavedPrefs());
		InProcess.Do(Start);
		InProcess.Crash(0);
		string again = InProcess.Do("wait 3; click end play again; wait 2; show");
		Assert.StartsWith("state: Gameplay", Game.LastState(again));
		// The end menu must be gone after play again; the second crash then checks that it is
		// built again with its own labels.
		Assert.DoesNotContain("end menu", again);

		InProcess.Crash(0);
		string second = InProcess.Do("wait 3; show");
		Assert.Contains("end menu/score: ", second);
		Assert.Contains("end menu/end play again/Label: play again", second);
	}

	[Fact]
	public void RepairKitRevivesTheRunWhereItEnded()
	{
		string prefs = Game.SavedPrefs("s ownedUtilities Repair=1");
		InProcess.Play(prefs);
		InProcess.Do(Start);
		InProcess.Crash(0);
		string panel = InProcess.Do("wait 1; show");
		// The countdown clock on the session-end utility buttons must be running, which means it
		// is enabled and only partly filled, while the kit is offered.
		UIFilledSprite clock = UtilityButtons.instances[Utility._MomentToUse.SessionEnd].clocks[0];
		Assert.Contains("utility buttons end panel/Repair/count: x1", panel);
		Assert.True(clock.enabled && clock.fillAmount > 0 && clock.fillAmount < 1);

		string revived = InProcess.Do("click Repair; wait 1.5; show");
		Assert.Contains("sound: repair", revived);
		Assert.StartsWith("state: Gameplay", Game.LastState(revived));
		// Distance grows after the revive, so the run went on from where it ended instead of
		// starting again at zero.
		Assert.True(Game.Value(Game.LastState(revived), "distance") > Game.Value(Game.LastState(panel), "distance"));
		Assert.DoesNotContain("end menu", revived);
		// Using the kit writes its count back to the prefs file as 0.
		Assert.Contains("Repair=0", File.ReadAllText(prefs));
	}

	[Fact]
	public void UnusedRepairKitGivesWayToTheEndMenuWhenItsClocksEnd()
	{
		string prefs = Game.SavedPrefs("s ownedUtilities Repair=1");
		InProcess.Play(prefs);
		InProcess.Do(Start);
		InProcess.Crash(0);
		// Splitting on "state: " puts the first show's labels in shows[0], and the rest of its
		// state line plus the second show's labels in shows[1].
		string[] shows = InProcess.Do("wait 3; show; wait 2; show").Split("state: ");
		Assert.Contains("Repair/count: x1", shows[0]);
		Assert.DoesNotContain("end menu", shows[0]);
		Assert.Contains("end menu/score: ", shows[1]);
		Assert.DoesNotContain("Repair/count", shows[1]);
		// Letting the clock run out uses nothing, so the saved count is still 1.
		Assert.Contains("Repair=1", File.ReadAllText(prefs));
	}

	[Fact]
	public void EachBoxIsShownThenOpenedForNothingOrAPrizeOrSold()
	{
		InProcess.Play(Game.SavedPrefs("s currentMissions 1|2|8"));
		InProcess.Do(Start);
		// Three boxes go at z 10, 14 and 18, from 10 + 4 * i for i = 0, 1, 2, all before the crash
		// at z 28.
		InProcess.Crash(3);
		SessionController._EndGame e = SessionController.instance.endGame;
		string queued = InProcess.Do("wait 2; show");
		// Each collected box waits as a child of the queue head, so three pickups give three
		// children.
		Assert.Equal(3, e.magicBoxQueueHead.childCount);
		Assert.Contains("magic box sell/sell box/Label: sell for 50", queued);
		Assert.Equal(3, Game.Value(Game.LastState(queued), "boxes"));

		// The door under the screen's centre; the first box holds nothing, the second 250 gems.
		e.magicBoxPrizeChance = 0;
		string first = InProcess.Do("tap 640 360; wait 7.5; show");
		Assert.Contains("sound: magic box pick", first);
		Assert.Contains("prize/prize label: no prize", first);
		InProcess.Do("wait 3");
		e.magicBoxPrizeChance = 1;
		// Only the gem prize is left in the list, so with a prize chance of 1 the second box must
		// give it.
		e.magicBoxPrizes = new[] { System.Array.Find(e.magicBoxPrizes, p => p.prize is GiveGems) };
		string second = InProcess.Do("tap 640 360; wait 7.5; show");
		Assert.Contains("sound: magic box prize", second);
		Assert.Contains("prize/prize label: 250 gems", second);
		InProcess.Do("wait 4");
		string sold = InProcess.Do("click sell box; wait 3; show");
		string state = Game.LastState(sold);
		Assert.Contains("end menu/score", sold);
		Assert.Equal(0, Game.Value(state, "boxes"));
		// The run's gems plus the 250-gem prize plus 50 for selling the third box must equal the
		// total.
		Assert.Equal(Game.Value(state, "gems") + 250 + 50, Game.Value(state, "total gems"));
	}

	[Fact]
	public void ABoostWonInABoxIsUsedAtTheNextStart()
	{
		InProcess.Play(Game.SavedPrefs("s currentMissions 1|2|8"));
		InProcess.Do(Start);
		InProcess.Crash(1);
		SessionController._EndGame e = SessionController.instance.endGame;
		e.magicBoxPrizeChance = 1;
		// Keeps only the prize that is used at the next session, so the box yields the boost whose
		// label is checked.
		e.magicBoxPrizes = new[] { System.Array.Find(e.magicBoxPrizes, p => p.prize.momentToUse == Utility._MomentToUse.NextSession) };
		string won = InProcess.Do("wait 2; tap 640 360; wait 8; show; wait 5");
		Assert.Contains("prize/prize label: 300m boost next run", won);
		// The boost is not used in the run that won it; its sound plays only once play again
		// starts the next run.
		Assert.DoesNotContain("sound: boost", won);
		Assert.Contains("sound: boost", InProcess.Do("click end play again; wait 5"));
	}
}
