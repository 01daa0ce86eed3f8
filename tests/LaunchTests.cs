/*
 * Runs the game as a separate process from launch to check that the splash gives way to the
 * landing screen with music, that a new player's first run is the tutorial, and that a normal run
 * shows the HUD and moves forward faster and faster.
 */
using Xunit;

// J1, J2, J5: the splash, the landing screen, starting a run, running forward.
public class LaunchTests
{
	/// <summary>
	/// A new prefs file leaves the tutorial on, so the pulldown's tutorial off toggle is clicked
	/// before the run starts.
	/// </summary>
	const string TutorialOff = "wait 2; click pulldown button; wait 1; click tutorial off; click pulldown button; wait 1; ";

	[Fact]
	public void LaunchShowsLandingScreenWithMusic()
	{
		string output = Game.Run("wait 3; show");

		Assert.Contains("sound: music desert", output);
		Assert.Contains("Landing/title: game title", output);
		Assert.Contains("Landing/tap to begin: tap to begin", output);
		Assert.DoesNotContain("splash", output);
		Assert.StartsWith("state: Landing", Game.LastState(output));
	}

	[Fact]
	public void NewPlayersFirstRunIsTheTutorial()
	{
		string output = Game.Run("wait 2; click start trigger; wait 5; show");

		Assert.Contains("sound: alarm", output);
		Assert.Contains("sound: motor start", output);
		Assert.Contains("sound: explosion", output);
		Assert.Contains("tutorial message: Touch and drag", output);
		Assert.StartsWith("state: Gameplay", Game.LastState(output));
	}

	[Fact]
	public void NormalRunShowsHudAndRunsForward()
	{
		string output = Game.Run(TutorialOff + "click start trigger; wait 4; show; wait 3; show");

		Assert.Contains("sound: explosion", output);
		Assert.DoesNotContain("tutorial message", output);
		Assert.Matches(@"HUD/distance: \d+m", output);
		Assert.Contains("HUD/gems: ", output);
		// The first state line is the show at 4 seconds and the last the one at 7 seconds;
		// distance and speed must both grow between them.
		int first = output.IndexOf("state: ");
		string before = output.Substring(first).Split('\n')[0];
		string after = Game.LastState(output);
		Assert.StartsWith("state: Gameplay", after);
		Assert.True(Game.Value(after, "distance") > Game.Value(before, "distance"));
		Assert.True(Game.Value(after, "speed") > Game.Value(before, "speed"));
		// The bot's y must equal 0.5 to two decimal places.
		Assert.Equal(0.5f, Game.Value(after, "y"), 2);
	}
}
