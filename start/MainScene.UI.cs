// The main scene's user interface: the UI root and camera, the landing screen with its pull-down
// menu and options, the HUD, the pause menu, the end screen, the tutorial's widgets, and the
// game controllers that hold them (StartScript, SessionController, PlayerInventory).
using UnityEngine;

public partial class MainScene
{
	public Camera uiCamera;
	public Transform ui;
	public GameObject hud, landing, pulldownMenu, pauseMenu, endMenu;

	void BuildUI()
	{
		UIPanel panel = Scenes.UiRoot("UI Root", out uiCamera);
		uiCamera.gameObject.AddComponent<UICameraCommands>();
		ui = panel.transform;

		GameObject starter = Scenes.Obj("StartScript");
		startScript = starter.AddComponent<StartScript>();
		GameObject sessionObj = Scenes.Obj("SessionController");
		session = sessionObj.AddComponent<SessionController>();
		session.sellMissions = new SessionController._SellMissions();
		session.gameplay = new SessionController._Gameplay();
		session.pausing = new SessionController._Pausing();
		session.endGame = new SessionController._EndGame();
		session.garage = new SessionController._Garage();
		session.missions = new SessionController._Missions();
		session.landing = new SessionController._Landing();

		BuildLanding(starter);
		BuildHud();
		BuildPause();
		BuildEndGame();
		BuildGarage();
		BuildTutorialUI();
		BuildServices();
		BuildMenuKeys();

		// StartScript: the intro sequence from the landing camera to the run.
		StartScript s = startScript;
		s.startCamera = startCamera;
		s.gameplayCamera = gameplayCamera;
		s.laptopScreenCamera = laptopScreenCamera;
		s.playerFallTime = 2;
		// The fall goes from the start height (curve 1) down to the road (curve 0).
		s.playerFallCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		s.playerSpeedCurve = Scenes.Linear();
		s.cameraRotationCurve = Scenes.Ease();
		s.playerFinalY = 0.5f;
		s.playerStartY = 5.26f;
		s.playerStartSpeed = 8;
		s.playerStartAcceleration = 0.2f;
		s.explosionOrigin = Scenes.Obj("explosion origin", null, 3, 0, 2).transform;
		s.particles = Scenes.Obj("explosion particles");
		s.particles.AddComponent<ParticleSystem>();
		s.particles.SetActive(false);
		Rigidbody debris = Scenes.Obj("garage door debris", null, 3, 1, 3).AddComponent<Rigidbody>();
		debris.isKinematic = true;
		s.bodiesToExplode = new[] { debris };
		s.explosionShake = new Shaker.ShakeParams();
		s.botLandingShake = new Shaker.ShakeParams();
		s.titleHUDtoFade = new UIWidget[] { title, session.landing.tapToBegin };
		s.titleHUDtoDisable = new[] { session.landing.startTrigger };
		s.gameHUDtoFade = new UIWidget[] { session.gameplay.distanceLabel, session.gameplay.gemsLabel };
		s.gameHUDtoEnable = new[] { session.pausing.pauseButton };
		s.pulldownStuff = pulldownStuff;
	}

	UILabel title;
	GameObject pulldownStuff;

	void BuildLanding(GameObject starter)
	{
		SessionController._Landing l = session.landing;
		landing = Scenes.Obj("Landing", ui);
		title = Scenes.Label("title", landing.transform, "game title", 0, 200);
		l.tapToBegin = Scenes.Label("tap to begin", landing.transform, "tap to begin", 0, -200);
		// The whole screen starts the run; it goes with the "tap to begin" label when that fades.
		l.startTrigger = Scenes.MessageButton("start trigger", l.tapToBegin.transform, starter, "GameStart");
		l.startTrigger.transform.localPosition = new Vector3(0, 200 / 30f, 10);
		l.startTrigger.transform.localScale = new Vector3(1 / 30f, 1 / 30f, 1);
		l.startTrigger.GetComponent<BoxCollider>().size = new Vector3(4000, 4000, 1);
		startScript.startTrigger = l.startTrigger;

		// The pull-down: its button slides the menu between its closed and opened positions; its
		// "secondary collider" is on while the menu is open.
		pulldownStuff = Scenes.Obj("pulldown", ui);
		pulldownMenu = Scenes.Obj("pulldown menu", pulldownStuff.transform, 0, 1100);
		l.pulldownMenu = pulldownMenu.transform;
		l.pulldownOpenedPosition = new Vector3(0, 150, 0);
		TweenPosition slide = pulldownMenu.AddComponent<TweenPosition>();
		slide.from = new Vector3(0, 1100, 0);
		slide.to = l.pulldownOpenedPosition;
		slide.duration = 0.3f;
		slide.enabled = false;
		l.pulldownButton = Scenes.Button("pulldown button", pulldownStuff.transform, 300, 320, "options");
		UIButtonTween pull = l.pulldownButton.AddComponent<UIButtonTween>();
		pull.tweenTarget = pulldownMenu;
		pull.trigger = AnimationOrTween.Trigger.OnPressTrue;
		pull.playDirection = AnimationOrTween.Direction.Toggle;
		GameObject secondary = Scenes.Obj("secondary collider", l.pulldownButton.transform);
		secondary.AddComponent<BoxCollider>().enabled = false;
		l.pulldownButton.AddComponent<PulldownAnimation>().secondaryCollider = secondary.GetComponent<Collider>();
		// Closing the menu after the tutorial option changed reloads the scene with the right track.
		UIButtonMessage reset = l.pulldownButton.AddComponent<UIButtonMessage>();
		reset.target = session.gameObject;
		reset.functionName = "CheckSceneReset";
		l.mogaPullLabel = Scenes.Label("moga pull label", pulldownStuff.transform, "", 300, 280);
		l.ouyaPullLabel = Scenes.Label("ouya pull label", pulldownStuff.transform, "", 300, 280);

		Transform menu = pulldownMenu.transform;
		l.garageButton = Scenes.Button("_dropdown_Button_GARAGE_BUTTONKEYS", menu, 0, 100, "garage");
		l.garageButton.AddComponent<UIButtonKeys>();
		Option(menu, BinaryOption._MenuOptions.Tutorial, "tutorial", 40);
		Option(menu, BinaryOption._MenuOptions.Helpers, "helpers", -20);
		Volume(menu, VolumeControl.SoundType.Music, "music", -80);
		Volume(menu, VolumeControl.SoundType.Sound, "sound", -140);
		Scenes.MessageButton("master reset", menu, session.gameObject, "MasterReset", 0, -200, "reset progress");
		session.sellMissions.mainMenuBackButton = Scenes.Button("main menu back", menu, 0, -260, "back").AddComponent<UIButtonKeys>();
		// Back closes the menu as a tap on the pull-down button does.
		UIForwardEvents back = session.sellMissions.mainMenuBackButton.gameObject.AddComponent<UIForwardEvents>();
		back.target = l.pulldownButton;
		back.onPress = back.onClick = true;
		// Its back key is off (it never enters the back stack), but it wakes with the scene and so
		// sets up the back-key manager that SessionController asks about.
		session.sellMissions.mainMenuBackButton.gameObject.AddComponent<UIBackButtonKeys>().enabled = false;
		session.sellMissions.mainMenuSellButton = Scenes.Button("main menu sell missions", menu, 0, -320, "sell missions").AddComponent<UIButtonKeys>();

		// Quit confirmation: Back on the landing screen opens it, Back again or "no" closes it.
		GameObject exitPopup = Scenes.Obj("exit popup", ui, 0, 0, -20);
		Scenes.Label("exit question", exitPopup.transform, "quit the game?", 0, 60);
		Scenes.MessageButton("exit yes", exitPopup.transform, session.gameObject, "ForceExit", -100, -40, "yes");
		GameObject no = Scenes.MessageButton("exit no", exitPopup.transform, session.gameObject, "DoNotExit", 100, -40, "no");
		GameObject exitToggle = Scenes.Obj("exit confirm", ui);
		Scenes.Toggle(exitToggle, exitPopup);
		Scenes.Toggle(no, exitPopup);
		l.exitConfirmButton = exitToggle.transform;
		l.exitConfirmNopeButton = no.transform;
	}

	void Option(Transform menu, BinaryOption._MenuOptions which, string name, float y)
	{
		GameObject go = Scenes.Obj(name + " option", menu, 0, y);
		Scenes.Label("Label", go.transform, name, -150, 0);
		BinaryOption option = go.AddComponent<BinaryOption>();
		option.optionToSet = which;
		option.onButton = Checkbox(go.transform, name + " on", option, 0);
		option.offButton = Checkbox(go.transform, name + " off", option, 120);
	}

	UICheckbox_devoid Checkbox(Transform parent, string name, BinaryOption receiver, float x)
	{
		GameObject b = Scenes.Button(name, parent, x, 0, name.Substring(name.LastIndexOf(' ') + 1));
		UICheckbox_devoid c = b.AddComponent<UICheckbox_devoid>();
		c.checkSprite = Scenes.Sprite("checkmark", b.transform, "check", 20, 20, -40);
		c.radioButtonRoot = parent;
		c.eventReceiver = receiver.gameObject;
		c.functionName = "UpdateSettings";
		return c;
	}

	void Volume(Transform menu, VolumeControl.SoundType type, string name, float y)
	{
		GameObject b = Scenes.Button(name + " checkbox", menu, 0, y, name);
		UICheckbox c = b.AddComponent<UICheckbox>();
		c.checkSprite = Scenes.Sprite("checkmark", b.transform, "check", 20, 20, -40);
		UIVolumeControl v = b.AddComponent<UIVolumeControl>();
		v.soundType = type;
		v.checkbox = c;
	}

	void BuildHud()
	{
		SessionController._Gameplay g = session.gameplay;
		hud = Scenes.Obj("HUD", ui);
		g.distanceLabel = Scenes.Label("distance", hud.transform, "0m", -500, 320);
		g.gemsLabel = Scenes.Label("gems", hud.transform, "0", 500, 320);
		GameObject hudToggle = Scenes.Obj("hud toggle", ui);
		Scenes.Toggle(hudToggle, hud);
		g.hudToggleButton = hudToggle;
		session.pausing.pauseButton = Scenes.MessageButton("pause button", hud.transform, session.gameObject, "PauseCommand", 560, 320, "pause");
		session.pausing.pauseButton.SetActive(false);

		// The jump HUD: the button and fuel meter that Jump drives, shown by its HUD button's OnClick
		// once the start-of-run utilities are gone, hidden by OnPress(true) at the end of a run.
		GameObject jumpHud = Scenes.Obj("jump hud", ui);
		GameObject jumpButton = Scenes.MessageButton("jump button", jumpHud.transform, bot.gameObject, "DoJump", 500, -250, "jump");
		jump.jumpButton = jumpButton.GetComponent<UIButton>();
		jump.fuelMeter = Scenes.Sprite("fuel meter", jumpHud.transform, "fuel", 20, 100, 580, -250).transform;
		GameObject jumpHudButton = Scenes.Obj("jump hud button", ui);
		Scenes.Toggle(jumpHudButton, jumpHud);
		UIButtonTween hideJump = jumpHudButton.AddComponent<UIButtonTween>();
		hideJump.tweenTarget = jumpHud;
		hideJump.trigger = AnimationOrTween.Trigger.OnPressTrue;
		hideJump.playDirection = AnimationOrTween.Direction.Reverse;
		hideJump.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		jump.hudButton = jumpHudButton.transform;
		jump.startUtilityButtons = UtilityPanel("utility buttons start", Utility._MomentToUse.SessionStart, boost, doubleGems);
		UtilityPanel("utility buttons end", Utility._MomentToUse.SessionEnd, repair);
	}

	// A group of utility buttons for one moment of a run: UtilityButtons opens and closes its panel
	// by sending itself OnClick; each button spends one owned unit through UIUseUtility.
	UtilityButtons UtilityPanel(string name, Utility._MomentToUse moment, params Utility[] utilities)
	{
		GameObject go = Scenes.Obj(name, ui);
		UtilityButtons buttons = go.AddComponent<UtilityButtons>();
		buttons.moment = moment;
		GameObject panel = Scenes.Obj(name + " panel", go.transform, 0, -100);
		Scenes.Toggle(go, panel);
		UIFilledSprite[] clocks = new UIFilledSprite[utilities.Length];
		for (int i = 0; i < utilities.Length; i++)
		{
			GameObject b = Scenes.Button(utilities[i].name, panel.transform, (i - (utilities.Length - 1) * 0.5f) * 200, 0, utilities[i].name);
			UIUseUtility use = b.AddComponent<UIUseUtility>();
			use.utility = utilities[i];
			use.countLabel = Scenes.Label("count", b.transform, "x0", 0, -40);
			GameObject clock = Scenes.Obj("clock", b.transform, 0, 40);
			clock.transform.localScale = new Vector3(40, 40, 1);
			clocks[i] = clock.AddComponent<UIFilledSprite>();
			clocks[i].spriteName = "clock";
		}
		buttons.clocks = clocks;
		return buttons;
	}

	void BuildPause()
	{
		SessionController._Pausing p = session.pausing;
		pauseMenu = Scenes.Obj("pause menu", ui, 0, 0, -10);
		Transform m = pauseMenu.transform;
		Scenes.Label("paused", m, "paused", 0, 250);
		GameObject resume = Scenes.MessageButton("resume", m, session.gameObject, "PauseCommand", 0, 120, "resume");
		GameObject again = Scenes.MessageButton("play again", m, session.gameObject, "PlayAgainFromPause", 0, 40, "play again");
		GameObject menu = Scenes.MessageButton("menu", m, session.gameObject, "BackToMenu", 0, -40, "menu");
		p.pauseMissionsButtonKeys = Scenes.Button("__pause_missions_BUTTONKEYS", m, 0, -120, "missions").AddComponent<UIButtonKeys>();
		Chain(false, resume, again, menu, p.pauseMissionsButtonKeys.gameObject);
		// The missions list's back button: selected when the list opens, pressed by the Back key.
		p.missionsBackButtonKeys = Scenes.Button("missions back", m, 0, -200, "back").AddComponent<UIButtonKeys>();
		p.missionsBackButtonKeys.gameObject.AddComponent<UIBackButtonKeys>();
		p.pauseMissionsButtonKeys.selectOnClick = p.missionsBackButtonKeys;
		p.missionsBackButtonKeys.gameObject.SetActive(false);
		GameObject receiver = Scenes.Obj("pause toggle", ui);
		Scenes.Toggle(receiver, pauseMenu);
		p.messageReceiver = receiver;
		p.messageToSend = "OnClick";
		p.stuffToDisable = new Behaviour[] { bot.GetComponent<BotKeyboardInput>(), bot.GetComponent<BotTouchInput>(), bot.GetComponent<BotDiscreteInputs>(), bot.GetComponent<BotMOGAInput>() };
	}

	void BuildTutorialUI()
	{
		Tutorial t = tutorial;
		Transform parent = Scenes.Obj("tutorial", ui).transform;
		UILabel message = Scenes.Label("tutorial message", parent, "", 0, -300);
		TweenPosition mp = message.gameObject.AddComponent<TweenPosition>();
		mp.to = new Vector3(0, 0, 0);
		mp.duration = 0.3f;
		mp.enabled = false;
		TweenColor mc = message.gameObject.AddComponent<TweenColor>();
		mc.from = new Color(1, 1, 1, 0); // fades in with each stage and out at its end
		mc.to = Color.white;
		mc.duration = 0.3f;
		mc.enabled = false;
		UIButtonTween messageTween = message.gameObject.AddComponent<UIButtonTween>();
		messageTween.tweenTarget = message.gameObject;
		messageTween.trigger = AnimationOrTween.Trigger.OnPressTrue;
		messageTween.playDirection = AnimationOrTween.Direction.Forward;
		message.gameObject.SetActive(false);
		t.messageLabel = message.gameObject;
		t.getReadyLabel = TweenedLabel(parent, "get ready", "get ready!\n\n3");
		t.greatLabel = TweenedLabel(parent, "great", "great!");
		// The hands and hints point at the bot's wheels, so they ride on its legs.
		t.leftHand = Hand("left hand", anatomy.leftLeg);
		t.rightHand = Hand("right hand", anatomy.rightLeg);
		t.middleHand = Hand("middle hand", anatomy.middleLeg);
		t.leftHint = Hand("left hint", anatomy.leftLeg);
		t.rightHint = Hand("right hint", anatomy.rightLeg);
		t.middleHint = Hand("middle hint", anatomy.middleLeg);
		foreach (GameObject g in new[] { t.leftHand, t.rightHand, t.middleHand, t.leftHint, t.rightHint, t.middleHint })
			g.SetActive(false);
		t.leftWheelCounter = leftWheelCounter;
		t.rightWheelCounter = rightWheelCounter;
		t.middleWheelCounter = middleWheelCounter;
		t.doubleTapCounter = doubleTapCounter;
		// The dark background that holds the stage's button comes and goes with each message.
		GameObject dark = Scenes.Obj("tutorial dark bg", parent);
		GameObject darkGroup = Scenes.Obj("tutorial dark bg group", parent, 0, 0, 5);
		Scenes.Sprite("tutorial dark bg sprite", darkGroup.transform, "dark", 1280, 720);
		Scenes.Toggle(dark, darkGroup);
		t.darkBgButton = dark.transform;
		GameObject button = Scenes.MessageButton("tutorial button", darkGroup.transform, t.gameObject, "UnblockTutorialMessage", 0, -150, "continue");
		TweenPosition bp = button.AddComponent<TweenPosition>();
		bp.duration = 0.3f;
		bp.enabled = false;
		// Key navigation only with a controller (the controller tutorial selects the button).
		DisableButtonKeys keys = button.AddComponent<DisableButtonKeys>();
		keys.disableOnAndroidPhone = keys.disableOnAndroidTablet = keys.keepEnabledIfUsingController = true;
		t.tutorialButton = button.GetComponent<UIButton>();
		t.ouyaLeftPrompt = Prompt(parent, "left prompt");
		t.ouyaRightPrompt = Prompt(parent, "right prompt");
		t.ouyaLeftPromptStick = Prompt(parent, "left stick prompt");
		t.ouyaRightPromptStick = Prompt(parent, "right stick prompt");
		t.ouyaLeftWheelPrompt = Prompt(parent, "left wheel prompt");
		t.ouyaRightWheelPrompt = Prompt(parent, "right wheel prompt");
	}

	GameObject Hand(string name, BotAnatomy.Leg leg)
	{
		GameObject anchor = Scenes.Obj(name + " anchor", leg.referencePoint, 0, 1, -0.5f);
		GameObject hand = Scenes.Obj(name, anchor.transform);
		hand.AddComponent<MeshRenderer>();
		return hand;
	}

	GameObject TweenedLabel(Transform parent, string name, string text)
	{
		UILabel l = Scenes.Label(name, parent, text, 0, 100);
		TweenColor tc = l.gameObject.AddComponent<TweenColor>();
		tc.from = new Color(1, 1, 1, 0);
		tc.to = Color.white;
		tc.duration = 0.3f;
		tc.enabled = false;
		// Active but transparent: the triggers' UIButtonTweens fade it in and out (they skip inactive targets).
		l.color = tc.from;
		return l.gameObject;
	}

	UISprite Prompt(Transform parent, string name)
	{
		UISprite s = Scenes.Sprite(name, parent, "mogaDpad");
		s.gameObject.SetActive(false);
		return s;
	}

	// Arrow-key neighbours (UIButtonKeys) of the landing pull-down, the end menu and the garage.
	void BuildMenuKeys()
	{
		System.Func<Transform, string, GameObject> at = (t, path) => t.Find(path).gameObject;
		Transform menu = pulldownMenu.transform;
		GameObject tutorialOn = at(menu, "tutorial option/tutorial on"), helpersOn = at(menu, "helpers option/helpers on");
		Chain(false, session.landing.garageButton, tutorialOn, helpersOn, at(menu, "music checkbox"), at(menu, "sound checkbox"),
			at(menu, "master reset"), session.sellMissions.mainMenuBackButton.gameObject);
		Chain(true, tutorialOn, at(menu, "tutorial option/tutorial off"));
		Chain(true, helpersOn, at(menu, "helpers option/helpers off"));
		session.sellMissions.mainMenuSellButton.selectOnDown = session.sellMissions.mainMenuBackButton; // SessionController links it above back
		// End menu: play again and garage side by side (the sell-missions button goes above both), menu below.
		SessionController._EndGame e = session.endGame;
		GameObject endMenuButton = at(endMenu.transform, "end menu button");
		Chain(true, e.playAgainButton, e.garageButton);
		Chain(false, e.playAgainButton, endMenuButton);
		Keys(e.garageButton).selectOnDown = Keys(endMenuButton);
		// Garage: the buttons that open it select its first tab; the tabs and "more gems" in a column.
		Transform tabs = garage.transform.Find("garage menu");
		GameObject firstTab = at(tabs, "__garage_pimpmybot_BUTTONKEYS");
		Chain(false, firstTab, at(tabs, "__garage_upgrades_BUTTONKEYS"), at(tabs, "__garage_utilities_BUTTONKEYS"), at(tabs, "__garage_moregems_BUTTONKEYS"));
		Keys(session.landing.garageButton).selectOnClick = Keys(e.garageButton).selectOnClick = Keys(firstTab);
		// More gems: the pack, the free offer and back in a column, the pack selected on opening; a claimed
		// (squashed) offer passes on the key that led to it (UILastKey, Garage.cs).
		Transform more = garage.transform.Find("more gems");
		GameObject pack = at(more, "gem pack"), moreBack = at(more, "__garage_moreGems_back_BUTTONKEYS");
		Chain(false, pack, at(more, "free offer"), moreBack);
		Keys(at(tabs, "__garage_moregems_BUTTONKEYS")).selectOnClick = Keys(pack);
	}

	static UIButtonKeys Keys(GameObject go)
	{
		UIButtonKeys k = go.GetComponent<UIButtonKeys>();
		return k != null ? k : go.AddComponent<UIButtonKeys>();
	}

	// Links buttons as neighbours: left to right when across, else top to bottom.
	static void Chain(bool across, params GameObject[] buttons)
	{
		for (int i = 1; i < buttons.Length; i++)
		{
			UIButtonKeys a = Keys(buttons[i - 1]), b = Keys(buttons[i]);
			if (across) { a.selectOnRight = b; b.selectOnLeft = a; }
			else { a.selectOnDown = b; b.selectOnUp = a; }
		}
	}
}
