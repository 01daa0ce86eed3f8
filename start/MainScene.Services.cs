// The main scene's services: screen fitting and platform hiding, controllers, hints, effects and
// the developer helpers.
using System.Collections.Generic;
using UnityEngine;

public partial class MainScene
{
	const int CoverLayer = 11; // the pillarbox covers' own UI layer, drawn by their own camera
	Transform landingPrompts;

	void BuildServices()
	{
		BuildScreenFitting();
		BuildControllerPrompts();
		BuildHints();
		BuildEffects();
		BuildDeveloperHelpers();
	}

	// Aspect caps, stretching and anchors of the UI; the gameplay camera's position per aspect.
	void BuildScreenFitting()
	{
		// The UI keeps 1280 units across up to 16:9; wider screens get a centred viewport and covers.
		GameObject root = NGUITools.FindInParents<UIRoot>(ui.gameObject).gameObject;
		UIAdaptToAspect adapt = root.AddComponent<UIAdaptToAspect>();
		adapt.referenceWidth = 1280;
		adapt.maxAspectRatio = 16f / 9f;
		GameObject coverRoot = Scenes.Obj("Covers UI Root", null, 2000);
		coverRoot.layer = CoverLayer;
		coverRoot.AddComponent<UIRoot>().automatic = false;
		coverRoot.AddComponent<CopyGUIHeight>().guiToWatch = root.GetComponent<UIRoot>();
		Camera coverCam = Scenes.Obj("Camera", coverRoot.transform).AddComponent<Camera>();
		coverCam.orthographic = true;
		coverCam.orthographicSize = 1;
		coverCam.depth = uiCamera.depth - 1;
		coverCam.cullingMask = 1 << CoverLayer;
		coverCam.nearClipPlane = -10;
		coverCam.farClipPlane = 10;
		adapt.leftCover = Cover("left cover", coverCam);
		adapt.rightCover = Cover("right cover", coverCam);

		foreach (GameObject full in new[] { session.endGame.flash, session.endGame.globalBg.GetComponent<UIButtonTween>().tweenTarget })
		{
			UIStretch_devoid s = full.AddComponent<UIStretch_devoid>();
			s.uiCamera = uiCamera;
			s.style = UIStretch_devoid.Style.Both;
		}
		// The pull-down hangs from the top edge (its menu hidden above it), the pause button sits in the
		// top right corner, whatever the screen's height.
		Anchor(pulldownStuff, UIAnchor.Side.Top, 0, -360, false);
		Anchor(session.pausing.pauseButton, UIAnchor.Side.TopRight, -80, -40, true);

		CameraAdaptToAspect cam = gameplayCamera.gameObject.AddComponent<CameraAdaptToAspect>();
		cam.mappings = new[] {
			new CameraAdaptToAspect.CameraAspectMapping { aspectRatio = 16f / 9f, position = new Vector3(3, 7, -5) },
			new CameraAdaptToAspect.CameraAspectMapping { aspectRatio = 4f / 3f, position = new Vector3(3, 8, -6) },
			new CameraAdaptToAspect.CameraAspectMapping { aspectRatio = 9f / 16f, position = new Vector3(3, 11, -9) },
		};

		// The landing's laptop screen shows the laptop camera's picture at a resolution that follows the frame rate.
		UITexture screen = Scenes.Obj("laptop screen", landing.transform, -400, 0, 5).AddComponent<UITexture>();
		screen.transform.localScale = new Vector3(320, 180, 1);
		screen.mainTexture = new RenderTexture(1024, 1024, 16);
		DynamicScreenResolution dyn = laptopScreenCamera.gameObject.AddComponent<DynamicScreenResolution>();
		dyn.targetTexture = screen;
		dyn.autoAdjust = true;
		dyn.targetFrameRate = 30;
		dyn.currentSize = dyn.maxScreenSize = 1024;
		dyn.minScreenSize = 256;
		laptopScreenCamera.gameObject.AddComponent<CameraRenderSettings>().ambientLight = new Color(0.4f, 0.4f, 0.5f, 1);

		// The old GUITexture vignette, kept for its editor resolution.
		GameObject vignette = Scenes.Obj("vignette");
		vignette.AddComponent<GUITexture>();
		vignette.AddComponent<GUIAdaptToAspect>().editorResolution = new Vector2(1280, 720);
	}

	// Keeps go at (x, y) UI units from a side of the screen.
	void Anchor(GameObject go, UIAnchor.Side side, float x, float y, bool anchorX)
	{
		GameObject edge = Scenes.Obj(go.name + " anchor", ui);
		UIAnchor a = edge.AddComponent<UIAnchor>();
		a.uiCamera = uiCamera;
		a.side = side;
		AnchorToOther follow = go.AddComponent<AnchorToOther>();
		follow.target = Scenes.Obj("offset", edge.transform, x, y).transform;
		follow.anchorX = anchorX;
		follow.anchorY = true;
	}

	UIFilledSprite Cover(string name, Camera cam)
	{
		GameObject go = Scenes.Obj(name, cam.transform);
		UIFilledSprite s = go.AddComponent<UIFilledSprite>();
		s.spriteName = "wallpaper";
		s.fillAmount = 0;
		go.AddComponent<UIStretch>().style = UIStretch.Style.Both;
		return s;
	}

	// The manager follows the screen's orientation and the controller; MOGA-only prompts stay only with
	// their model connected at start, the touch prompt hides when a controller is in use.
	void BuildControllerPrompts()
	{
		// The landing's prompts sit at the bottom edge and go with the pull-down when the run starts.
		landingPrompts = Scenes.Obj("landing prompts", pulldownStuff.transform).transform;
		Anchor(landingPrompts.gameObject, UIAnchor.Side.Bottom, 0, 0, false);
		UILabel touch = Scenes.Label("touch prompt", landingPrompts, "drag a wheel to steer", 0, 100);
		ComponentBlink blink = touch.gameObject.AddComponent<ComponentBlink>();
		blink.componentToBlink = touch;
		PlatformDisable manager = Scenes.Obj("PlatformDisable manager").AddComponent<PlatformDisable>();
		manager.isManager = true;
		manager.disableIfUsingController = true;
		manager.targetBehaviours = new List<Behaviour> { blink, touch };

		Scenes.Label("moga pocket controls", landingPrompts, "[MOGA_L1] [MOGA_R1] move", 0, 100)
			.gameObject.AddComponent<PlatformDisable>().onlyForMogaPocket = true;
		Scenes.Label("moga pro controls", landingPrompts, "[MOGA_L2] [MOGA_R2] move  [MOGA_L1] [MOGA_R1] legs", 0, 100)
			.gameObject.AddComponent<PlatformDisable>().onlyForMogaPro = true;
	}

	void BuildHints()
	{
		RandomHint hints = Scenes.Obj("Hints").AddComponent<RandomHint>();
		hints.screenHints = new[] {
			new RandomHint.ScreenHint { screen = RandomHint.GameScreen.Any, hints = new[] {
				"Open your legs to pass under bars.", "Close your legs to squeeze between obstacles.",
				"Two wheels over a hole cost a life.", "Double tap the bot to open or close its legs.",
				"Run over critters to squish them.", "Magic boxes hold prizes: open them at the end of a run." } },
			new RandomHint.ScreenHint { screen = RandomHint.GameScreen.EndGame, hints = new[] {
				"Spend your gems in the garage.", "Armor gives you extra lives.",
				"Complete missions to level up and win gems.", "A repair kit lets you keep going where you crashed." } },
		};
		Hint("landing hint", landingPrompts, RandomHint.GameScreen.Any, 40);
		Hint("pause hint", pauseMenu.transform, RandomHint.GameScreen.Any, -290);
		Hint("end hint", endMenu.transform, RandomHint.GameScreen.EndGame, -320);
	}

	// A tappable hint label: a new hint each time its screen shows, and on every tap.
	void Hint(string name, Transform screen, RandomHint.GameScreen which, float y)
	{
		GameObject b = Scenes.Button(name, screen, 0, y);
		b.GetComponent<BoxCollider>().size = new Vector3(800, 40, 1);
		UIRandomHint h = b.AddComponent<UIRandomHint>();
		h.target = Scenes.Label("Label", b.transform, "");
		h.screen = which;
		h.insta = true;
	}

	// Effects on the pick-ups, the bot and the screens (the others live with their objects' builders).
	void BuildEffects()
	{
		AnimationCurve pulse = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		AnimationCurve wave = new AnimationCurve(new Keyframe(0, -1), new Keyframe(0.5f, 1), new Keyframe(1, -1));

		// The magic box pick-up glows: its halo swells and its colour pulses.
		GameObject glow = Model("box glow", tileGen.magicBoxPickup.Find("box"), 0, 1);
		ScaleGlow sg = glow.AddComponent<ScaleGlow>();
		sg.minScale = new Vector3(0.9f, 0.9f, 0.9f);
		sg.maxScale = new Vector3(1.3f, 1.3f, 1.3f);
		sg.curve = pulse;
		MaterialColorGlow mg = glow.AddComponent<MaterialColorGlow>();
		mg.minColor = new Color(1, 0.8f, 0.2f, 0.3f);
		mg.maxColor = new Color(1, 1, 0.6f, 1);
		mg.curve = wave;

		// The near-miss signs bob over the wheels; the bot's body is weighted low.
		foreach (NearMissDetector d in bot.GetComponentsInChildren<NearMissDetector>(true))
		{
			AutoHover h = d.exclamationPlane.gameObject.AddComponent<AutoHover>();
			h.amplitude = 0.2f;
			h.period = 1;
			h.curve = pulse;
		}
		bot.gameObject.AddComponent<CenterOfMass>().localCenterOfMass = new Vector3(0, 0.3f, 0);

		// End screen: the "new best" ribbon glows and wiggles; the line under the gems follows their icon.
		UIWidget best = session.endGame.stuffToShowIfHighScore[0];
		NGUIColorGlow ng = best.gameObject.AddComponent<NGUIColorGlow>();
		ng.minColor = Color.white;
		ng.maxColor = new Color(1, 0.85f, 0.2f, 1);
		ng.curve = pulse;
		RibbonWiggle rw = best.gameObject.AddComponent<RibbonWiggle>();
		rw.minZ = -5;
		rw.maxZ = 5;
		rw.period = 2;
		UISprite line = Scenes.Sprite("gems line", endMenu.transform, "line", 400, 4, 0, 50);
		line.gameObject.AddComponent<UICopyColorFromMostOpaque>().spritesToConsider = new[] { session.endGame.gemIconTop.GetComponent<UISprite>() };

		// The flash turns itself off once faded; the dark background once its tween has hidden it.
		session.endGame.flash.AddComponent<DisableIfTransparent>();
		UIButtonTween bg = session.endGame.globalBg.GetComponent<UIButtonTween>();
		bg.tweenTarget.AddComponent<DisableSelf>();
		bg.eventReceiver = bg.tweenTarget;
		bg.callWhenFinished = "DisableSelfIfTransparent";
	}

	// HUD buttons for testing, on tablets and desktops only: 2x speed and a log line (R restarts and P
	// pauses through SessionController).
	void BuildDeveloperHelpers()
	{
		GameObject fast = Scenes.Button("2x speed", hud.transform, -560, 250, "2x");
		fast.AddComponent<UISetTimeScale>();
		GameObject debug = Scenes.Button("debug button", hud.transform, -560, 190, "debug");
		debug.AddComponent<UIDebugLogOnClick>().message = "debug button pressed";
		foreach (GameObject go in new[] { fast, debug })
		{
			PlatformDisable p = go.AddComponent<PlatformDisable>();
			p.disableOnIPhone = p.disableOnIPad = p.disableOnAndroidPhone = true;
		}
	}
}
