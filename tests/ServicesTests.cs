/*
 * Checks MOGA controller input, screen-shape fitting, PlatformDisable hiding, landing hints, start
 * effects, the laptop camera's ambient light and the developer helpers. Scripted runs go through
 * Game.Run. States keeps only the state lines, and Shows splits the output on those lines so that
 * each entry is the UI printed by one show. Wheels and BotScreenX each read one field from a state
 * line. The in-process tests load the scene with InProcess.Play, then add probe components or
 * objects to watch events and rendering directly.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J33–J37: the MOGA controller, screen fitting and hiding, hints, effects, developer helpers.
public class ServicesTests
{
	/// <summary>
	/// Starts the run with the controller's A button, then waits five seconds.
	/// </summary>
	const string Begin = "moga button A down; moga button A up; wait 5; ";

	static string[] States(string output)
	{
		// Only whole lines beginning with "state: ", so entry i is the i-th show's state.
		return output.Split('\n').Where(l => l.StartsWith("state: ")).ToArray();
	}

	static string Wheels(string state)
	{
		// The three tokens after "wheels: "; \S+ also accepts decimal positions, which the stick
		// test parses as a float.
		return Regex.Match(state, @"wheels: (\S+ \S+ \S+)").Groups[1].Value;
	}

	static int BotScreenX(string state)
	{
		// The signed pixel x after "bot on screen: "; if the field is missing, int.Parse throws.
		return int.Parse(Regex.Match(state, @"bot on screen: (-?\d+)").Groups[1].Value);
	}

	// The output of each `show`, in order.
	static string[] Shows(string output)
	{
		// Splits on whole state lines with multiline anchors, so entry i is the UI printed before
		// the i-th state line and the last entry is whatever follows the final one.
		return Regex.Split(output, @"^state: .*$", RegexOptions.Multiline);
	}

	[Fact]
	public void MogaPocketBeginsStepsAndPauses()
	{
		// Pocket: the landing prompt names A, L1 moves the wheels to 0 2 4, and START pauses.
		string output = Game.Run("moga connect pocket; wait 2.5; show; " + Begin +
			"moga button L1 down; moga button L1 up; wait 0.4; show; moga button START down; moga button START up; show", Game.SavedPrefs());

		Assert.Contains("tap to begin: [MOGA_A] to begin", output);
		Assert.Contains("moga pocket controls: [MOGA_L1] [MOGA_R1] move", output);
		Assert.DoesNotContain("moga pro controls", output);
		Assert.DoesNotContain("touch prompt", output);
		string[] states = States(output);
		Assert.Equal("0 2 4", Wheels(states[1]));
		Assert.StartsWith("state: Paused", states[2]);
	}

	[Fact]
	public void MogaProOpensMenuTogglesLegWithL1AndStepsWithPadAndStick()
	{
		// Pro: Y opens the pull-down and closes it again, L1 gives 2 3 5, D-pad left gives 1 2 4,
		// and a short full push on axis 0 moves the middle wheel past 2.
		string output = Game.Run("moga connect pro; wait 2.5; moga button Y down; moga button Y up; wait 0.4; show; " +
			"moga button Y down; moga button Y up; wait 0.4; " + Begin +
			"moga button L1 down; moga button L1 up; wait 0.4; show; " +
			"moga button KEYCODE_DPAD_LEFT down; moga button KEYCODE_DPAD_LEFT up; wait 0.4; show; " +
			"moga axis 0 1; wait 0.3; moga axis 0 0; wait 0.6; show", Game.SavedPrefs());

		Assert.Contains("moga pull label: [MOGA_Y] to close", output);
		Assert.Contains("moga pro controls: ", output);
		Assert.DoesNotContain("moga pocket controls", output);
		string[] states = States(output);
		Assert.Equal("2 3 5", Wheels(states[1]));
		Assert.Equal("1 2 4", Wheels(states[2]));
		Assert.True(float.Parse(Wheels(states[3]).Split(' ')[1]) > 2);
	}

	[Fact]
	public void ScreenShapeFitsUiAndCameraAndHidesPerPlatform()
	{
		// Portrait 720 by 1280 on landing and during the run, then landscape 1280 by 720, then
		// 1024 by 768.
		string output = Game.Run("screen 720 1280; wait 2.5; show; click start trigger; wait 6; show; " +
			"screen 1280 720; wait 0.5; show; screen 1024 768; wait 0.5; show", Game.SavedPrefs());

		string[] shows = Shows(output);
		string[] states = States(output);
		// Portrait: the UI shrinks to keep its width, the pull-down's menu stays above the top edge.
		Assert.Contains("pulldown button/Label: options", shows[0]);
		Assert.DoesNotContain("pulldown menu/", shows[0]);
		Assert.Contains("HUD/distance: ", shows[1]);
		Assert.Equal(11, Game.Value(states[1], "height"));
		// Started on a portrait-natural device (a phone): no developer buttons.
		Assert.DoesNotContain("2x speed", output);
		Assert.Equal(7, Game.Value(states[2], "height"));
		Assert.Equal(8, Game.Value(states[3], "height"));
	}

	[Fact]
	public void ConnectingAControllerHidesTheTouchPrompt()
	{
		// Two shows on each side of connecting, because the prompt blinks and may be off in any
		// single show.
		string output = Game.Run("wait 2.5; show; wait 0.5; show; moga connect pocket; wait 1; show; wait 0.5; show");

		string[] shows = Shows(output);
		Assert.Contains("touch prompt: drag a wheel to steer", shows[0] + shows[1]);
		Assert.DoesNotContain("touch prompt", shows[2] + shows[3]);
		Assert.Contains("moga pull label: [MOGA_Y] to open", shows[2]);
	}

	[Fact]
	public void MogaStickSteersAlikeUnderACommaDecimalCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German culture writes decimals with a comma; the previous culture is put back in finally
		// so later tests run under it.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			InProcess.Play(Game.SavedPrefs());
			// Half a push on axis 0 held for a tenth of a second; the middle leg's x must end
			// between 3.05 and 3.5.
			InProcess.Do("moga connect pocket; click start trigger; wait 5; moga axis 0 0.5; wait 0.1");
			// Half a push moves the bot a little to the right, not to the road's edge.
			Assert.InRange(BotController.instance.GetComponent<BotAnatomy>().middleLeg.referencePoint.position.x, 3.05f, 3.5f);
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	// Counts the MOGA events it gets.
	class MogaProbe : UnityEngine.MonoBehaviour, MOGAController.IButtonEventReceiver, MOGAController.IAxisEventReceiver
	{
		public int events;
		public void ButtonMoved(MOGAController.MOGAButtons button, int action) { events++; }
		public void AxisMoved(int axis, float value) { events++; }
	}

	[Fact]
	public void DestroyedMogaListenerGetsNoMoreEvents()
	{
		InProcess.Play(Game.SavedPrefs());
		MogaProbe probe = new UnityEngine.GameObject("probe").AddComponent<MogaProbe>();
		MOGAController.AddButtonListener(probe);
		MOGAController.AddAxisListener(probe);
		// Only the X press and the 0.2 axis move reach the probe before Destroy, giving the
		// expected count of 2.
		InProcess.Do("moga connect pocket; moga button X down; moga axis 0 0.2");
		// Destroy takes effect at the end of the frame, so the next script's wait lets it complete
		// before more events are sent.
		UnityEngine.Object.Destroy(probe.gameObject);
		InProcess.Do("wait 0.1; moga button X up; moga axis 0 0");

		Assert.Equal(2, probe.events);
	}

	// A tablet-only object that a controller keeps: it goes without a controller, stays with one.
	[Fact]
	public void PlatformDisableKeepsItsObjectWhileAControllerIsInUse()
	{
		InProcess.Play(Game.SavedPrefs());
		// The first object is made with no controller connected and is gone a frame later; the
		// second is made after connecting and stays.
		PlatformDisable touchOnly = TabletHiddenUnlessController();
		InProcess.Do("wait 0.1; moga connect pocket; wait 0.1");
		PlatformDisable withController = TabletHiddenUnlessController();
		InProcess.Do("wait 0.1");

		Assert.True(touchOnly == null);
		Assert.True(withController != null);
	}

	static PlatformDisable TabletHiddenUnlessController()
	{
		PlatformDisable p = new UnityEngine.GameObject("controller hint").AddComponent<PlatformDisable>();
		p.disableOnAndroidTablet = p.keepEnabledIfUsingController = true;
		return p;
	}

	[Fact]
	public void HintChangesOnTap()
	{
		// Nine shows: one before any click and one after each of the eight clicks on the hint.
		string output = Game.Run("wait 2.5; show" + string.Concat(Enumerable.Repeat("; click landing hint; show", 8)));

		List<string> hints = Regex.Matches(output, @"landing hint/Label: (.+)").Select(m => m.Groups[1].Value).ToList();
		Assert.Equal(9, hints.Count);
		Assert.True(hints.Distinct().Count() > 1);
	}

	[Fact]
	public void PromptBlinksAndStartShakesSettle()
	{
		// Seventy shows, 0.1 seconds apart, cover seven seconds after the start click.
		string output = Game.Run("wait 2.5; show; wait 0.5; show; click start trigger" +
			string.Concat(Enumerable.Repeat("; wait 0.1; show", 70)), Game.SavedPrefs());

		string[] shows = Shows(output);
		// The touch prompt is present in only one of two shows half a second apart, which is the
		// blink.
		Assert.NotEqual(shows[0].Contains("touch prompt"), shows[1].Contains("touch prompt"));
		// Skipping the two landing states leaves the 70 taken after the start; the bot's screen x
		// leaves 640 during them and is back at 640 from the 61st on.
		string[] states = States(output).Skip(2).ToArray();
		Assert.Contains(states, s => BotScreenX(s) != 640);
		Assert.All(states.Skip(60), s => Assert.Equal(640, BotScreenX(s)));
		Assert.Equal(7, Game.Value(states.Last(), "height"));
	}

	// Notes the ambient light in force as its camera renders.
	class RenderProbe : UnityEngine.MonoBehaviour
	{
		public List<UnityEngine.Color> seen = new List<UnityEngine.Color>();

		void OnPreRender() { seen.Add(UnityEngine.RenderSettings.ambientLight); }
	}

	[Fact]
	public void LaptopCameraRendersWithItsOwnAmbientLightUntilTheRunTurnsItOff()
	{
		InProcess.Play(Game.SavedPrefs());
		// The laptop camera is the one held by the CameraRenderSettings component.
		UnityEngine.Camera laptop = ((CameraRenderSettings)UnityEngine.Object.FindObjectOfType(typeof(CameraRenderSettings))).camera;
		UnityEngine.Color scene = UnityEngine.RenderSettings.ambientLight;
		RenderProbe probe = laptop.gameObject.AddComponent<RenderProbe>();
		// One frame: during the laptop camera's render the ambient light is the camera's own, and
		// afterwards the scene's value is back.
		UnityEngine.Engine.Step();

		Assert.Equal(new[] { new UnityEngine.Color(0.4f, 0.4f, 0.5f, 1) }, probe.seen);
		Assert.Equal(scene, UnityEngine.RenderSettings.ambientLight);
		// Once the run begins the game turns the laptop camera off: it renders no more.
		InProcess.Do("click start trigger; wait 6");
		// The render count taken after the run starts must not grow over another second.
		int frames = probe.seen.Count;
		InProcess.Do("wait 1");
		Assert.Equal(frames, probe.seen.Count);
	}

	[Fact]
	public void DeveloperHelpersDoubleSpeedLogPauseAndRestart()
	{
		// 2x speed clicked twice gives timeScale 2 and then 1; the debug button logs, P pauses,
		// and R restarts after resuming.
		string output = Game.Run("wait 2; click start trigger; wait 6; click 2x speed; show; click 2x speed; show; " +
			"click debug button; key P; show; click resume; wait 1; show; key R; wait 0.5; show", Game.SavedPrefs());

		string[] states = States(output);
		Assert.Equal(2, Game.Value(states[0], "timeScale"));
		Assert.Equal(1, Game.Value(states[1], "timeScale"));
		Assert.Contains("log: debug button pressed", output);
		Assert.StartsWith("state: Paused", states[2]);
		Assert.StartsWith("state: Gameplay", states[4]);
		// R restarts the run, so the distance after it is below the distance before it.
		Assert.True(Game.Value(states[4], "distance") < Game.Value(states[3], "distance"));
	}
}
