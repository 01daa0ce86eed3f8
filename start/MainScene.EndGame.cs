// The main scene's end of a run: the end menu with its labels and gem icons, the kill camera, the
// magic boxes (queue, the box assembly on its own stage and camera, the sell button), the level
// contraption and mission cash-in, the mission toast and lists, the sell-missions popup.
// A magic box door is picked by a tap at the screen's centre: the box sits there, in front of the
// magic box camera, with a door on each face.
using AnimationOrTween;
using System.Collections.Generic;
using UnityEngine;

public partial class MainScene
{
	readonly List<SessionController._EndGame._GemAndLabel> gemLabels = new List<SessionController._EndGame._GemAndLabel>();

	void BuildEndGame()
	{
		SessionController._EndGame e = session.endGame;
		e.killCam = killCam;
		endMenu = Scenes.Obj("end menu", ui, 0, 0, -10);
		GameObject endToggle = Scenes.Obj("end toggle", ui);
		Scenes.Toggle(endToggle, endMenu);
		e.endGameMenu = endToggle;
		Transform m = endMenu.transform;
		e.scoreLabel = Scenes.Label("score", m, "0m", 0, 200);
		e.highScoreLabel = Scenes.Label("best", m, "0m", 0, 140);
		e.gemsLabel = Scenes.Label("run gems", m, "0", 0, 80);
		e.gemIconTop = Scenes.Sprite("gem icon top", m, "gem", 30, 30).transform;
		UILabel newBest = Scenes.Label("new best", m, "new best!", 0, 170);
		UILabel oldBest = Scenes.Label("best caption", m, "best:", -100, 140);
		e.stuffToShowIfHighScore = new UIWidget[] { newBest };
		e.stuffToShowIfLowScore = new UIWidget[] { oldBest, e.highScoreLabel };
		GemLabel(Scenes.Label("total gems", m, "0", 0, 20), Scenes.Sprite("gem icon total", m, "gem", 30, 30).transform);
		e.playAgainButton = Scenes.MessageButton("end play again", m, session.gameObject, "PlayAgain", 0, -100, "play again");
		e.playAgainButton.AddComponent<UIButtonKeys>();
		// Play again closes the end menu, as the menu's other buttons do.
		Scenes.Toggle(e.playAgainButton, endMenu);
		e.garageButton = Scenes.Button("end garage", m, 0, -180, "garage");
		e.garageButton.AddComponent<UIButtonKeys>();
		Scenes.MessageButton("end menu button", m, session.gameObject, "BackToMenu", 0, -260, "menu");
		e.sellMissionsGroup = Scenes.Obj("end sell missions", m).transform;
		Scenes.MessageButton("_endgame_sellmissions_button_BUTTONKEYS", e.sellMissionsGroup, session.gameObject, "SellMissions", -400, -100, "sell missions")
			.AddComponent<UIButtonKeys>();
		MissionList("end missions", m, 300, 200);
		GameObject bg = Scenes.Obj("global bg", ui);
		// The dark background also keeps taps from the widgets behind it (the box is picked by ray).
		UISprite bgSprite = Scenes.Sprite("global bg sprite", ui, "dark", 1280, 720);
		bgSprite.gameObject.AddComponent<BoxCollider>();
		Scenes.Toggle(bg, bgSprite.gameObject);
		e.globalBg = bg;
		e.flash = Scenes.Sprite("flash", ui, "white", 1280, 720).gameObject;
		TweenColor flashFade = e.flash.AddComponent<TweenColor>();
		flashFade.from = Color.white;
		flashFade.to = new Color(1, 1, 1, 0);
		flashFade.duration = 0.5f;
		e.flash.AddComponent<Flash>();

		BuildMagicBoxes(e);
		BuildCashIn(e);
		BuildMissionUI();
		e.totalGemsLabels = gemLabels.ToArray();
	}

	// The queue of boxes picked up (top), the sell button (bottom), the gem counter, and the stage
	// where each box is opened: a perspective camera that sees only the MagicBox layer.
	void BuildMagicBoxes(SessionController._EndGame e)
	{
		GameObject queue = Scenes.Obj("magic box queue", ui);
		e.magicBoxTweenButtonTop = Toggle("magic box top", queue);
		e.magicBoxQueueHead = Scenes.Obj("queue head", queue.transform, 0, 270).transform;
		e.magicBoxQueueExit = Scenes.Obj("queue exit", queue.transform, -800, 270).transform;
		GameObject fake = Model("magic box fake", null);
		fake.layer = Scenes.GuiLayer;
		e.magicBoxFake = Scenes.Prefab(fake).transform;

		GameObject sell = Scenes.Obj("magic box sell", ui, 0, -260);
		e.magicBoxTweenButtonBottom = Toggle("magic box bottom", sell);
		e.magicBoxSellBoxButton = Scenes.MessageButton("sell box", sell.transform, session.gameObject, "SellBox", 0, 0, "sell for " + e.magicBoxSellPrice).GetComponent<UIButton>();
		e.magicBoxTweenButtonGems = GemCounter("magic box gems", 480, 300, out e.magicBoxGemCounterGem);
		e.magicBoxFlyingGemsOrigin = Scenes.Obj("magic box gems origin", ui).transform;

		// Only the magic box camera sees the boxes' layer.
		foreach (Camera c in new[] { startCamera, gameplayCamera, laptopScreenCamera, killCam })
			c.cullingMask &= ~(1 << Scenes.MagicBoxLayer);
		GameObject stage = Scenes.Obj("MagicBoxStage", null, 0, -100, 0);
		stage.layer = Scenes.MagicBoxLayer;
		e.magicBoxCamera = Scenes.Obj("MagicBoxCamera", stage.transform, 0, 0, -6).AddComponent<Camera>();
		e.magicBoxCamera.cullingMask = 1 << Scenes.MagicBoxLayer;
		e.magicBoxCamera.depth = 20;
		e.magicBoxCamera.clearFlags = CameraClearFlags.Depth;
		e.magicBoxMainEnter = Scenes.Obj("box enter", stage.transform, 0, -4).transform;
		e.magicBoxMainPivot = Scenes.Obj("box pivot", stage.transform).transform;
		e.magicBoxMainExit = Scenes.Obj("box exit", stage.transform, 6).transform;
		e.magicBoxAssembly = MagicBoxAssembly();

		e.magicBoxPrizes = new SessionController._MagicBoxPrize[magicBoxPrizes.Length];
		for (int i = 0; i < magicBoxPrizes.Length; i++)
			e.magicBoxPrizes[i] = new SessionController._MagicBoxPrize { prize = magicBoxPrizes[i], relativeChance = 1 };
	}

	// A cube with a door on each face (its up axis points into the box, so that MagicBox turns a
	// picked door to the camera; its own kinematic body, so that a ray names the door), the jack for
	// "no prize", the prize plane and labels.
	Transform MagicBoxAssembly()
	{
		GameObject root = Scenes.Obj("magic box assembly");
		root.layer = Scenes.MagicBoxLayer;
		MagicBox mb = root.AddComponent<MagicBox>();
		mb.pickLayerMask = 1 << Scenes.MagicBoxLayer;
		mb.rotationCurve = Scenes.Ease();
		mb.highlightMaterial = new Material("door highlight");
		GameObject box = Scenes.Obj("box", root.transform);
		Rigidbody body = box.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.angularDrag = 3;
		box.AddComponent<DragRotate>();
		box.AddComponent<AxisRotate>();
		Vector3[] faces = { new Vector3(0, 0, 0), new Vector3(180, 0, 0), new Vector3(90, 0, 0), new Vector3(-90, 0, 0), new Vector3(0, 0, 90), new Vector3(0, 0, -90) };
		mb.boxDoors = new MagicBox.BoxDoor[faces.Length];
		for (int i = 0; i < faces.Length; i++)
		{
			Quaternion q = Quaternion.Euler(faces[i]);
			GameObject door = Model("door " + (i + 1), box.transform);
			GameObject slide = Model("slide door " + (i + 1), box.transform);
			foreach (GameObject g in new[] { door, slide })
			{
				g.transform.localRotation = q;
				g.transform.localPosition = q * Vector3.down * 0.5f;
			}
			door.AddComponent<BoxCollider>().size = new Vector3(1, 0.1f, 1);
			door.AddComponent<Rigidbody>().isKinematic = true;
			mb.boxDoors[i] = new MagicBox.BoxDoor { door = door.transform, slideDoor = slide.transform };
		}
		GameObject jack = Model("jack", box.transform);
		jack.transform.localScale = 0.01f * Vector3.one;
		mb.jack = jack.transform;
		mb.jackParticles = jack.AddComponent<ParticleSystem>();
		mb.godRays = new[] { Model("god rays", box.transform).renderer };
		mb.godRays[0].enabled = false;
		GameObject plane = Model("prize plane", root.transform);
		plane.renderer.enabled = false;
		mb.prizePlane = plane.transform;
		GameObject prize = Scenes.Obj("prize", root.transform, 0, 1.3f);
		Scenes.Toggle(plane, prize);
		mb.prizeLabel = Scenes.Label("prize label", prize.transform, "");
		mb.gemsLabel = Scenes.Label("prize gems", prize.transform, "", 0, -0.3f);
		return Scenes.Prefab(root).transform;
	}

	// The cash-in: the level panel with its bar and contraption (bottom), the completed mission
	// (top), the continue button, and the list of current missions whose slots are replaced.
	void BuildCashIn(SessionController._EndGame e)
	{
		GameObject bottom = Scenes.Obj("mission complete bottom", ui);
		GameObject panel = Scenes.Obj("level panel", bottom.transform, 0, -120, -30);
		Scenes.Toggle(bottom, panel);
		e.missionCompleteButtonBottom = bottom;
		e.missionCompleteLevelKey = "level";
		e.missionCompleteProgressKey = "exp bar";
		e.missionProgressLabelKey = "exp label";
		Transform p = panel.transform;
		Scenes.Label("level", p, "", 0, 60);
		UISlider bar = Scenes.Obj("exp bar", p).AddComponent<UISlider>();
		GameObject fill = Scenes.Obj("exp fill", bar.transform);
		fill.transform.localScale = new Vector3(400, 20, 1);
		fill.AddComponent<UIFilledSprite>().spriteName = "bar";
		bar.foreground = fill.transform;
		Scenes.Label("exp label", p, "", 0, -40);
		e.progressFillCurve = Scenes.Ease();
		e.ballFunnelTarget = Scenes.Obj("ball funnel", p, -400, 80).transform;
		GameObject barSound = Scenes.Obj("level bar sound", p);
		AudioSource hum = barSound.AddComponent<AudioSource>();
		hum.clip = Scenes.Clip("level bar", 2);
		hum.loop = true;
		hum.playOnAwake = true;
		e.levelBarSound = barSound.AddComponent<VolumeControl>();
		e.levelBarSound.soundType = VolumeControl.SoundType.Sound;
		e.levelBarSound.SetVolume(0, true);
		e.contraption = BuildContraption(p, bar, e.magicBoxGemCounterGem).transform;

		GameObject top = Scenes.Obj("mission complete top", ui);
		GameObject done = Scenes.Obj("completed mission", top.transform, -100, 200, -30);
		Scenes.Toggle(top, done);
		HideOnPress(top, done);
		MissionSlot(done, 0);
		e.missionCompleteButtonTop = top;

		GameObject cont = Scenes.Obj("missions continue", ui);
		GameObject contPanel = Scenes.Obj("missions continue panel", ui, 0, -300, -30);
		Scenes.Toggle(cont, contPanel);
		Scenes.MessageButton("missions_continue_button_BUTTONKEYS", contPanel.transform, session.gameObject, "ContinueButtonPressed", 0, 0, "continue")
			.AddComponent<UIButtonKeys>();
		e.missionCompleteButtonContinue = cont;

		GameObject list = Scenes.Obj("current missions", ui);
		GameObject listPanel = Scenes.Obj("current missions panel", ui, -100, 150, -30);
		Scenes.Toggle(list, listPanel);
		HideOnPress(list, listPanel);
		e.missionCompleteCurrentMissionsList = list;
		e.missionCompleteCurrentMissions = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// OnClick fades out a slot whose mission is done (it stays active, so that its filler
			// takes the new mission); OnPress(true) fades it back in.
			GameObject slot = Scenes.Obj("slot " + (i + 1), listPanel.transform, 0, -100 * i);
			GameObject content = Scenes.Obj("mission", slot.transform);
			MissionSlot(content, i);
			content.AddComponent<UIPanel>();
			TweenAlpha fade = content.AddComponent<TweenAlpha>();
			fade.to = 0;
			fade.duration = 0.2f;
			fade.enabled = false;
			slot.AddComponent<UIButtonTween>().tweenTarget = content;
			UIButtonTween show = slot.AddComponent<UIButtonTween>();
			show.tweenTarget = content;
			show.trigger = Trigger.OnPressTrue;
			show.playDirection = Direction.Reverse;
			e.missionCompleteCurrentMissions[i] = slot;
		}
	}

	// The level machine: cogs, pointer and bulbs run while experience flows; on a level up it comes
	// to the centre (its own OnClick plays its pivot's tween), shows "level up" and "you got: N" and
	// sends N flying gems to the gem counter.
	Contraption BuildContraption(Transform parent, UISlider bar, Transform gemTarget)
	{
		TweenPosition pivot = Scenes.Obj("contraption pivot", parent, -400, 0).AddComponent<TweenPosition>();
		pivot.from = pivot.to = pivot.transform.localPosition;
		pivot.duration = 0.5f;
		pivot.enabled = false;
		GameObject go = Scenes.Obj("contraption", pivot.transform);
		go.AddComponent<UIButtonTween>().tweenTarget = pivot.gameObject;
		Contraption c = go.AddComponent<Contraption>();
		Transform body = Scenes.Obj("contraption body", go.transform).transform;
		c.contraptionPivot = pivot;
		c.progressBar = bar;
		c.cogs = new[] { new Contraption._Cog { transform = Model("cog 1", body, -40).transform }, new Contraption._Cog { transform = Model("cog 2", body, 40).transform, speed = -80 } };
		c.pointer = new Contraption._Pointer { transform = Model("pointer", body, 0, 60).transform };
		c.bulbs = new Contraption._Bulbs { transforms = new Transform[3], lowColor = Color.gray, highColor = Color.yellow, period = 0.2f };
		for (int i = 0; i < 3; i++)
			c.bulbs.transforms[i] = Model("bulb " + (i + 1), body, 30 * (i - 1), 100).transform;
		c.shaking = new Contraption._Shaking { shakeParams = new Shaker.ShakeParams { target = body, amplitude = Vector3.zero } };
		c.gemOrigin = Scenes.Obj("gem spout", go.transform, 0, 120).transform;
		c.gemTarget = gemTarget;
		c.centerAnchor = Scenes.Obj("center anchor", ui).AddComponent<UIAnchor>();
		GameObject levelUp = Scenes.Label("level up", parent, "level up!", 0, 120).gameObject;
		c.levelUpButton = Toggle("level up button", levelUp);
		c.youGotLabel = Scenes.Label("you got", parent, "", 0, 180);
		c.youGotButton = Toggle("you got button", c.youGotLabel.gameObject);
		return c;
	}

	// The mission toast, the mission lists of the landing (pull-down) and pause screens, and the
	// sell-missions offer with its popup.
	void BuildMissionUI()
	{
		SessionController._Missions ms = session.missions;
		GameObject toast = Scenes.Obj("mission toast panel", ui, 0, 280, -40);
		ms.missionToastLabel = Scenes.Label("mission toast label", toast.transform, "", 40);
		ms.missionToastIcon = Scenes.Sprite("mission toast icon", toast.transform, "", 40, 40, -300);
		ms.missionToast = Toggle("mission toast", toast).gameObject;

		MissionList("landing missions", pulldownMenu.transform, -420, 100);
		GameObject missionsMenu = Scenes.Obj("missionsMenu_STARTDISABLED", pauseMenu.transform, 0, 0, -5);
		MissionList("pause missions", missionsMenu.transform, -300, 200);
		Scenes.Toggle(session.pausing.pauseMissionsButtonKeys.gameObject, missionsMenu);
		GameObject back = session.pausing.missionsBackButtonKeys.gameObject;
		back.transform.parent = missionsMenu.transform;
		back.SetActive(true);
		Scenes.Toggle(back, missionsMenu);

		SessionController._SellMissions s = session.sellMissions;
		GameObject landingSell = s.mainMenuSellButton.gameObject;
		UIButtonMessage sellMessage = landingSell.AddComponent<UIButtonMessage>();
		sellMessage.target = session.gameObject;
		sellMessage.functionName = "SellMissions";
		landingSell.AddComponent<DisableIfStillMissions>();
		// The dark background keeps taps from the sell buttons behind the popup, as the global one does.
		UISprite dark = Scenes.Sprite("sell missions dark", ui, "dark", 1280, 720);
		dark.transform.localPosition = new Vector3(0, 0, -45);
		dark.gameObject.AddComponent<BoxCollider>();
		s.darkBgButton = Toggle("sell missions dark bg", dark.gameObject);
		GameObject popup = Scenes.Obj("sell missions popup", ui, 0, 0, -50);
		Scenes.Label("sell missions question", popup.transform, "No more missions! Sell them for " + s.gemsToGive + " gems and get new ones?", 0, 80);
		s.yesButton = Scenes.MessageButton("sell missions yes", popup.transform, session.gameObject, "ShouldSellMissions", -100, -40, "yes");
		s.noButton = Scenes.MessageButton("sell missions no", popup.transform, session.gameObject, "ShouldNotSellMissions", 100, -40, "no");
		s.yesButton.AddComponent<UIButtonKeys>();
		s.noButton.AddComponent<UIButtonKeys>();
		s.popupButton = Toggle("sell missions popup toggle", popup);
		s.bottomGemsButton = GemCounter("sell missions gems", 0, -300, out _);
	}

	// Three slots for the current missions: description with progress, icon and balls.
	void MissionList(string name, Transform parent, float x, float y)
	{
		Transform list = Scenes.Obj(name, parent, x, y).transform;
		for (int i = 0; i < 3; i++)
			MissionSlot(Scenes.Obj("mission " + (i + 1), list, 0, -100 * i), i);
	}

	static void MissionSlot(GameObject go, int index)
	{
		MissionFiller f = go.AddComponent<MissionFiller>();
		f.missionIndex = index;
		f.missionLabel = Scenes.Label("description", go.transform, "", 60);
		f.missionLabel.lineWidth = 600;
		f.missionIcon = Scenes.Sprite("icon", go.transform, "", 40, 40);
		f.missionBalls = new UISprite[3];
		for (int b = 0; b < 3; b++)
			f.missionBalls[b] = Scenes.Sprite("ball " + (b + 1), go.transform, "ball", 12, 12, 16 * (b - 1), -30);
	}

	// A gem counter that its toggle shows: a total-gems label and its gem.
	Transform GemCounter(string name, float x, float y, out Transform gem)
	{
		GameObject group = Scenes.Obj(name + " counter", ui, x, y, -40);
		gem = Scenes.Sprite(name + " gem", group.transform, "gem", 30, 30).transform;
		GemLabel(Scenes.Label(name + " label", group.transform, "0"), gem);
		return Toggle(name, group);
	}

	// A total-gems label: it shows the saved total, and the totalCoins setter keeps it so.
	void GemLabel(UILabel label, Transform gem)
	{
		label.text = string.Empty + PlayerInventory.totalCoins;
		gemLabels.Add(new SessionController._EndGame._GemAndLabel { label = label, gem = gem });
	}

	// An object whose OnClick shows or hides the target (see Scenes.Toggle).
	Transform Toggle(string name, GameObject target)
	{
		GameObject go = Scenes.Obj(name, ui);
		Scenes.Toggle(go, target);
		return go.transform;
	}

	// A second trigger on a toggle: OnPress(true) hides the target.
	static void HideOnPress(GameObject go, GameObject target)
	{
		UIButtonTween t = go.AddComponent<UIButtonTween>();
		t.tweenTarget = target;
		t.trigger = Trigger.OnPressTrue;
		t.playDirection = Direction.Reverse;
		t.disableWhenFinished = DisableCondition.DisableAfterReverse;
	}
}
