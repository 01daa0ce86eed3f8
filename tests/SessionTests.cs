/*
 * Covers start-of-run utilities, pause, play again and the return to the menu through Game.Run
 * scripts. Each test reads the states from the output split on "state: " and puts the prefix back
 * before Game.Value reads a field. The prefs file is read directly to check what was saved.
 */
using Xunit;

// J12–J14: start-of-run utilities, pause, play again and back to the menu.
public class SessionTests
{
	const string Start = "wait 2; click start trigger; wait 5.2; ";

	[Fact]
	public void OwnedBoostIsOfferedAtStartAndSpentWhenClicked()
	{
		// Two boosts are owned: the panel shows x2, one click spends one, speed passes 20, and the
		// file keeps Boost_300m=1.
		string prefs = Game.SavedPrefs("s ownedUtilities Boost_300m=2");
		string output = Game.Run(Start + "show; click Boost_300m; wait 1; show", prefs);

		Assert.Contains("utility buttons start panel/Boost_300m/count: x2", output);
		Assert.Contains("sound: boost", output);
		Assert.True(Game.Value(Game.LastState(output), "speed") > 20);
		Assert.Contains("Boost_300m=1", System.IO.File.ReadAllText(prefs));
	}

	[Fact]
	public void NoUtilityPanelWithoutOwnedUtilities()
	{
		string output = Game.Run(Start + "show", Game.SavedPrefs());

		Assert.DoesNotContain("utility buttons start panel", output);
	}

	[Fact]
	public void PauseFreezesAndResumeContinues()
	{
		// LeftArrow is pressed while paused so that the next state can show that the wheels did
		// not move.
		string output = Game.Run(Start + "key Escape; wait 1; show; key LeftArrow; click resume; wait 1; show; app pause; app resume; show; " +
			"click resume; app pause; app resume; click resume; wait 1; show", Game.SavedPrefs());

		string[] states = output.Split("state: ");
		Assert.StartsWith("Paused timeScale: 0", states[1]);
		Assert.Contains("pause menu/paused: paused", output);
		Assert.StartsWith("Gameplay timeScale: 1", states[2]);
		// An app pause and resume during play leaves the game on the pause menu rather than back
		// in play.
		Assert.StartsWith("Paused timeScale: 0", states[3]);
		Assert.StartsWith("Gameplay timeScale: 1", states[4]); // paused again while the resume waited
		Assert.True(Game.Value("state: " + states[2], "distance") > Game.Value("state: " + states[1], "distance"));
		Assert.Equal(Game.Value("state: " + states[1], "wheels"), Game.Value("state: " + states[2], "wheels")); // no steering while paused
	}

	[Fact]
	public void PlayAgainEarlyReloadsWithoutLandingAndMenuReturnsToLanding()
	{
		// Play again right after the start reloads straight into Gameplay near distance 0, with no
		// landing prompt; P and then menu go back to Landing.
		string output = Game.Run(Start + "click pause button; click play again; wait 0.5; show; wait 6; show; key P; click menu; wait 1; show", Game.SavedPrefs());

		string[] states = output.Split("state: ");
		Assert.DoesNotContain("tap to begin", states[1]);
		Assert.StartsWith("Gameplay", states[1]);
		Assert.True(Game.Value("state: " + states[1], "distance") < 5);
		Assert.StartsWith("Gameplay", states[2]);
		Assert.StartsWith("Landing", states[3]);
		Assert.Contains("Landing/tap to begin: tap to begin", output);
	}

	[Fact]
	public void RestartKeyRestartsInPlace()
	{
		string output = Game.Run(Start + "wait 3; show; key R; wait 0.5; show", Game.SavedPrefs());

		string[] states = output.Split("state: ");
		Assert.True(Game.Value("state: " + states[1], "distance") > 20);
		Assert.True(Game.Value("state: " + states[2], "distance") < 5);
		// From the first state on, the opening music, radio static and alarm sequence is not
		// printed again after the restart.
		Assert.DoesNotContain("sound: music desert\nsound: radio static\nsound: alarm", output.Substring(output.IndexOf("state: ")));
	}
}
