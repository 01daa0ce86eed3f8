/*
 * Drives the landing pull-down, the exit popup, master reset, the music and sound checkboxes and
 * the options through scripted Game.Run calls, then checks the printed text. Each `show` prints
 * the visible UI first and then its "state: " line, so after splitting on "state: " segment 0
 * holds the first show's UI and each later segment starts with one show's state followed by the
 * next show's UI. Prefs come from Game.SavedPrefs and are passed back to later runs, so a choice
 * made in one run can be checked in a second run or in the prefs file.
 */
using System.IO;
using Xunit;

// J3, J4, J28, J29: the landing pull-down, quitting, master reset, music/sound and the options.
public class OptionsTests
{
	[Fact]
	public void PulldownOpensAndItsBackButtonClosesItAndBackAsksToQuit()
	{
		string output = Game.Run("wait 2; click pulldown button; wait 1; show; click main menu back; wait 1; key Escape; wait 0.5; show; key Escape; wait 0.5; show; key Escape; wait 0.5; click exit yes; wait 1; show");

		string[] shows = output.Split("state: ");
		// Segment 0 is the first show's UI, taken while the pull-down is open.
		Assert.Contains("pulldown menu/master reset/Label: reset progress", shows[0]);
		// Segment 1 holds the second show's UI: back has closed the pull-down and the first Escape
		// has opened the exit popup.
		Assert.DoesNotContain("pulldown menu", shows[1]);
		Assert.Contains("exit popup/exit question: quit the game?", shows[1]);
		// The second Escape closes the popup; the third opens it again so the yes click can quit.
		Assert.DoesNotContain("exit popup", shows[2]);
		Assert.EndsWith("quit", output.TrimEnd());
		// There are four shows but only three state lines, because the show after quitting adds
		// none.
		Assert.Equal(4, shows.Length);
	}

	[Fact]
	public void MasterResetMakesANewPlayer()
	{
		// The player has coins and a high score saved before the reset.
		string prefs = Game.SavedPrefs("i totalCoins 500", "i highScore 300");
		string output = Game.Run("wait 2; show; click pulldown button; wait 1; click master reset; wait 2; show; click start trigger; wait 5; show", prefs);

		string[] states = output.Split("state: ");
		// Before the reset, the 500 saved coins are reported as total gems.
		Assert.Equal(500, Game.Value("state: " + states[1], "total gems"));
		// After the reset the game is on Landing with no gems, the next start runs the tutorial,
		// and the high score key is gone from the prefs file.
		Assert.StartsWith("Landing", states[2]);
		Assert.Equal(0, Game.Value("state: " + states[2], "total gems"));
		Assert.Contains("tutorial message:", states[2]);
		Assert.DoesNotContain("highScore", File.ReadAllText(prefs));
	}

	[Fact]
	public void MusicAndSoundChoicesMuteAndSurviveARestart()
	{
		string prefs = Game.SavedPrefs();
		// The first run turns both music and sound off; the second run starts from the same prefs
		// file and clicks music back on.
		string first = Game.Run("wait 2; click pulldown button; wait 1; click music checkbox; click sound checkbox; wait 2; show", prefs);
		string second = Game.Run("wait 2; show; click pulldown button; wait 1; click music checkbox; wait 2; show", prefs);

		Assert.Equal(0, Game.Value(Game.LastState(first), "music"));
		Assert.Equal(0, Game.Value(Game.LastState(first), "sound"));
		string[] states = second.Split("state: ");
		// The second run's first state still has both at 0, so the choices were saved; its second
		// state has music back at 1 after one click.
		Assert.Equal(0, Game.Value("state: " + states[1], "music"));
		Assert.Equal(0, Game.Value("state: " + states[1], "sound"));
		Assert.Equal(1, Game.Value("state: " + states[2], "music"));
	}

	[Fact]
	public void MusicPlaysAtFullVolumeFromTheStart()
	{
		// Fresh prefs: music is at full volume a tenth of a second after launch.
		Assert.Equal(1, Game.Value(Game.LastState(Game.Run("wait 0.1; show")), "music"));
	}

	[Fact]
	public void SoundOffSilencesEffectsAndMusicOffLastsThroughAReload()
	{
		// Both options are saved off before the scene loads, and play again then reloads the
		// scene, so the checks below see the state after a reload.
		InProcess.Play(Game.SavedPrefs("i musicEnabled 0", "i soundEnabled 0"));
		InProcess.Do("click start trigger; wait 6; click pause button; click play again; wait 6");

		// Only one BGM object is left after the reload, and it is silent.
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BGM)));
		Assert.Equal(0, BGM.instance.audio.volume, 3);
		// Every audio source on the sound table is silent as well.
		Assert.All(SoundTable.instance.GetComponents<UnityEngine.AudioSource>(), s => Assert.Equal(0, s.volume, 3));
		Assert.Equal(0, BotController.instance.audio.volume, 3); // the motor
	}

	[Fact]
	public void OptionsAreSavedAndHelpersAndTutorialFollowThem()
	{
		string prefs = Game.SavedPrefs();
		// This run only turns helpers on and leaves that choice in the prefs for the next run.
		Game.Run("wait 2; click pulldown button; wait 1; click helpers on", prefs);
		// The second run plays, goes back to the menu through Escape, turns the tutorial on and
		// starts again.
		string output = Game.Run("wait 2; click start trigger; wait 5.2; show; key Escape; click menu; wait 1; click pulldown button; wait 1; click tutorial on; click pulldown button; wait 1; click start trigger; wait 5; show", prefs);

		string[] states = output.Split("state: ");
		Assert.Contains("helpers: shown", states[1]);
		// The first start shows no tutorial message; the restart after turning the tutorial on
		// does.
		Assert.DoesNotContain("tutorial message:", states[0]);
		Assert.Contains("tutorial message:", states[1]);
		// The prefs file stores the key and its value separated by a tab.
		Assert.Contains("tutorialEnabled\t1", File.ReadAllText(prefs));
	}
}
