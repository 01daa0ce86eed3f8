/*
 * Runs the game with a controller connected by a command and works the menus only with keys,
 * checking which button each show reports as selected. Shows cuts the output after each state line
 * into one piece per show, and Selected takes the text between " selected: " and " music: " from
 * that piece's state line. Most tests use Game.Run; the end menu test runs in this process so that
 * InProcess.Crash can end the run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J32: with a controller connected, the arrows move the selection between neighbouring buttons,
// Return presses the selected one and Escape goes back.
public class KeyboardMenuTests
{
	// Each `show`: the labels it printed, its state line last.
	static string[] Shows(string output)
	{
		// The lookbehind cuts right after each state line's newline without removing text, and
		// pieces with no state line, such as text after the last show, are dropped.
		return Regex.Split(output, @"(?<=state: [^\n]*\n)").Where(s => s.Contains("state: ")).ToArray();
	}

	static string Selected(string show)
	{
		Match m = Regex.Match(show, @" selected: (.*?) music: ");
		// Gives null when no selection is printed, so the comparison with a button name fails.
		return m.Success ? m.Groups[1].Value : null;
	}

	[Fact]
	public void LandingMenuAndGarageByKeys()
	{
		// Y opens the pulldown, and Down then Right reach the tutorial toggle checked in shows[0].
		string[] shows = Shows(Game.Run("moga connect pocket; wait 2.5; key Y; wait 0.5; key DownArrow; key RightArrow; show; " +
			"key Escape; wait 0.5; show; key Y; wait 0.5; key Return; wait 1; key DownArrow; show; key Escape; wait 1; show", Game.SavedPrefs()));

		Assert.Equal("tutorial off", Selected(shows[0]));
		// Escape closes the pulldown and prints no error.
		Assert.DoesNotContain("pulldown menu/", shows[1]);
		Assert.DoesNotContain("error", shows[1]);
		Assert.Contains("garage/garage title: garage", shows[2]);
		// Y and Return open the garage, and one down arrow selects the upgrades button.
		Assert.Equal("__garage_upgrades_BUTTONKEYS", Selected(shows[2]));
		Assert.DoesNotContain("garage title", shows[3]);
		Assert.Contains("pulldown menu/", shows[3]);
		// Escape out of the garage goes back to the pulldown with the garage button selected
		// again.
		Assert.Equal("_dropdown_Button_GARAGE_BUTTONKEYS", Selected(shows[3]));
	}

	[Fact]
	public void ClaimedFreeOfferIsSkippedByArrows()
	{
		string[] shows = Shows(Game.Run("moga connect pocket; wait 2.5; key Y; wait 0.5; key Return; wait 1; " +
			"key DownArrow; key DownArrow; key DownArrow; key Return; wait 1; show; key DownArrow; show; key UpArrow; show",
			Game.SavedPrefs("s shouldShowOffers facebook=0")));

		// The saved offers entry marks the free offer as claimed, so the arrows go from the gem
		// pack straight to back and up again to the gem pack.
		Assert.Equal(new[] { "gem pack", "__garage_moreGems_back_BUTTONKEYS", "gem pack" }, shows.Select(Selected));
	}

	[Fact]
	public void BackClosesTheListAfterThePopupGaveWayToMoreGems()
	{
		string[] shows = Shows(Game.Run("wait 3; click pulldown button; wait 1; click _dropdown_Button_GARAGE_BUTTONKEYS; wait 1; click __garage_pimpmybot_BUTTONKEYS; wait 1; " +
			"click preview_button_BUTTONKEYS; wait 1; click buy_button; wait 1; click Button_moreGems_yes_BUTTONKEYS; wait 1; key Escape; wait 1; key Escape; wait 1; show", Game.SavedPrefs()));

		// Two Escapes close the more gems screen and then the item list, leaving the garage itself
		// open.
		Assert.DoesNotContain("more gems/", shows[0]);
		Assert.DoesNotContain("garage list pimpmybot/", shows[0]);
		Assert.Contains("garage/garage title: garage", shows[0]);
	}

	[Fact]
	public void PauseMenuAndMissionsListByKeys()
	{
		string[] shows = Shows(Game.Run("moga connect pocket; wait 2.5; key Return; wait 5.2; key Escape; wait 0.5; key UpArrow; show; " +
			"key DownArrow; key Return; wait 1; show; key Escape; wait 1; show; key Escape; wait 1; show", Game.SavedPrefs()));

		// Return starts the run; 5.2 seconds later Escape pauses it and Up selects the menu
		// button.
		Assert.StartsWith("state: Paused", Game.LastState(shows[0]));
		Assert.Equal("menu", Selected(shows[0]));
		Assert.Contains("missionsMenu_STARTDISABLED/pause missions/mission 1", shows[1]);
		Assert.Equal("missions back", Selected(shows[1]));
		Assert.StartsWith("state: Paused", Game.LastState(shows[2]));
		Assert.DoesNotContain("missionsMenu_STARTDISABLED", shows[2]);
		Assert.Equal("__pause_missions_BUTTONKEYS", Selected(shows[2]));
		// The last Escape leaves the pause menu, and play goes on at a time scale of 1.
		Assert.StartsWith("state: Gameplay timeScale: 1", Game.LastState(shows[3]));
	}

	[Fact]
	public void EndMenuByKeys()
	{
		InProcess.Play(Game.SavedPrefs());
		InProcess.Do("moga connect pocket; click start trigger; wait 1");
		InProcess.Crash(0);
		string[] shows = Shows(InProcess.Do("wait 3; show; key RightArrow; show; key DownArrow; key Return; wait 1; show"));

		Assert.StartsWith("state: EndGame", Game.LastState(shows[0]));
		// Right moves from play again to garage; Down and Return from there end on the landing
		// screen.
		Assert.Equal("end play again", Selected(shows[0]));
		Assert.Equal("end garage", Selected(shows[1]));
		Assert.StartsWith("state: Landing", Game.LastState(shows[2]));
	}
}
