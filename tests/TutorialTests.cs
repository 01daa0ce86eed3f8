using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J31: a new player's first run is the tutorial. Each stage's map is fixed (src/Tutorial.cs), so
// the steering below is certain: `show` just before each stage's button sees its message with time
// stopped. Wheels start at x 1 3 5; sections are 30 rows long.
public class TutorialTests
{
	const string ToStage40 =
		// 0: drag the body right.
		"wait 2; click start trigger; wait 5; show; click tutorial button; drag 640 260 800 260 0.5; " +
		// 10: drag the right wheel, then the left one (now at x 2).
		"wait 5; show; click tutorial button; wait 0.5; drag 793 250 960 250 0.3; drag 563 250 400 250 0.3; " +
		// 20: rocks at lanes 1,5,1 then 6,4+6,0,0+2: wheels 0 2 4, then 1 3 5.
		"wait 3; show; click tutorial button; key A; wait 9; key RightArrow; " +
		// 30: one hole a row; wheels two lanes apart never meet two at once.
		"wait 8; show; click tutorial button; " +
		"wait 13; show; click tutorial button; ";

	static readonly Regex Stop = new Regex(@"tutorial message: ([^\n]*)\n(?:label[^\n]*\n)*state: Gameplay timeScale: 0 [^\n]* tutorial: (\d+) ");

	[Fact]
	public void TutorialWalksEveryStageToNormalPlayOnce()
	{
		string prefs = Game.NewPrefs();
		string output = Game.Run(ToStage40 +
			// 40: hole pairs at lanes 0+1, 5+6, 2+3, 2..5, 4..6: wheels 1 2 4, then 0 1 3.
			"key LeftArrow; key S; wait 6; key LeftArrow; " +
			// 50: a double tap on the bot opens the legs (0 2 4), which pass under stage 60's bars.
			"wait 6; show; click tutorial button; wait 0.5; tap 640 279; tap 640 279; " +
			"wait 8; show; click tutorial button; wait 20; show; click tutorial button; " +
			"wait 20; show; click tutorial button; wait 20; show; click tutorial button; wait 12; show", prefs);

		MatchCollection stops = Stop.Matches(output);
		Assert.Equal(Enumerable.Range(0, 10).Select(i => (i * 10).ToString()), stops.Select(m => m.Groups[2].Value));
		string[] words = { "body", "wheels", "obstacles", "single wheel", "two or more", "Double tap", "overhead", "gems", "magic boxes", "That's it" };
		for (int i = 0; i < words.Length; i++)
			Assert.Contains(words[i], stops[i].Groups[1].Value);
		Assert.DoesNotContain("tutorial PEEEM", output);
		Assert.Contains("get ready: get ready!", output);
		string state = Game.LastState(output);
		Assert.Contains("tutorial: -1", state);
		Assert.Matches(@"HUD/distance: \d+m", output.Substring(output.LastIndexOf("tutorial: 90")));

		string again = Game.Run("wait 2; click start trigger; wait 6; show", prefs);
		Assert.DoesNotContain("tutorial message", again);
		Assert.Matches(@"HUD/distance: \d+m", again);
	}

	[Fact]
	public void CrashOnTwoHolesAtStage40GoesBackToStage30()
	{
		// Wheels 0 1 3 meet the first pair of holes (lanes 0 and 1).
		string output = Game.Run(ToStage40 + "key LeftArrow; wait 0.5; key LeftArrow; wait 16; show");

		Assert.Contains("sound: two-or-more-holes bump\nsound: tutorial PEEEM", output);
		Match last = Stop.Matches(output).Last();
		Assert.Equal("30", last.Groups[2].Value);
		Assert.Contains("single wheel", last.Groups[1].Value);
	}
}
