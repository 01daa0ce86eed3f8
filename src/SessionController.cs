/*
 * Runs one play session from the landing screen through gameplay, pause, the end of a run, magic
 * boxes, mission rewards and the garage, mostly by sending "OnClick" and "OnPress" messages to
 * NGUI button objects that play tweens. Awake stores the component in the static instance. Public
 * methods such as SellBox, ContinueButtonPressed, BoxAnimationComplete, AbortEndGame and
 * ShouldSellMissions only set flags, which the coroutines poll with yield return null. Ending a
 * run goes through EndGameCR, then ShowMagicBoxesCR, then ShowCompletedMissionsCR, which may chain
 * into SellMissionsCR, and only then opens the end-game menu. Update reads per-frame controller
 * flags from secondaryInputs, starts queued mission toasts one at a time and refreshes the
 * distance and gem labels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SessionController : MonoBehaviour {
	//===========================================================================//
	// Private anatomy of SessionController
	//===========================================================================//
	[System.Serializable]
	public class _SellMissions {
		/// <summary>
		/// darkBgButton, popupButton and bottomGemsButton are each clicked at the start of
		/// SellMissionsCR to show the sell prompt and again at its end to hide it; popupButton gets
		/// one extra click in between, whichever answer is chosen.
		/// </summary>
		public Transform darkBgButton;
		public Transform popupButton;
		public Transform bottomGemsButton;
		/// <summary>
		/// Gems paid out through PlayerInventory.GiveMoneySlowly when the player agrees to sell.
		/// </summary>
		public int gemsToGive = 5000;

		public GameObject yesButton;
		public GameObject noButton;

		/// <summary>
		/// finished is cleared at the start of SellMissionsCR and set by ShouldSellMissions or
		/// ShouldNotSellMissions; the coroutine waits on it and then reads shouldSell for the
		/// answer.
		/// </summary>
		[HideInInspector] public bool finished = false;
		[HideInInspector] public bool shouldSell = false;

		/// <summary>
		/// Controller navigation targets: the landing pulldown input points mainMenuBackButton up
		/// to mainMenuSellButton, and after a sale on the landing screen focus returns to
		/// mainMenuBackButton.
		/// </summary>
		public UIButtonKeys mainMenuSellButton;
		public UIButtonKeys mainMenuBackButton;
	}
	
	[System.Serializable]
	public class _Gameplay {
		public UILabel distanceLabel;
		public UILabel gemsLabel;
		public GameObject hudToggleButton;
	}
	
	[System.Serializable]
	public class _Pausing {
		public GameObject pauseButton;
		public GameObject messageReceiver;
		public string messageToSend = "OnClick";
		public Behaviour[] stuffToDisable;
		/// <summary>
		/// True while UnpauseCR counts down. Pause clears it, which makes a running UnpauseCR stop
		/// before it restores the time scale. PauseCommand ignores input while it is set.
		/// </summary>
		[HideInInspector] public bool busy = false;

		public UIButtonKeys pauseMissionsButtonKeys;
		public UIButtonKeys missionsBackButtonKeys;
	}

	[System.Serializable]
	public class _MagicBoxPrize {
		public Utility prize;
		public float relativeChance;
	}
	
	[System.Serializable]
	public class _EndGame {
		[System.Serializable]
		public class _GemAndLabel {
			public UILabel label;
			public Transform gem;
		}


		/// <summary>
		/// endGameMenu receives endGameMessageToSend once, after all reward screens, to bring up
		/// the end-of-run menu.
		/// </summary>
		public GameObject endGameMenu;
		public string endGameMessageToSend = "OnClick";
		public Behaviour[] stuffToDisable;
		public UILabel scoreLabel;
		public UILabel gemsLabel;
		public UILabel highScoreLabel;
		/// <summary>
		/// Each entry shows the inventory's total gem count; its gem icon, if set, is placed
		/// centred against the label by UpdateGemsLabels.
		/// </summary>
		public _GemAndLabel[] totalGemsLabels;
		/// <summary>
		/// EndGameCR enables exactly one of these two widget lists: the high-score list when the
		/// run beats the stored high score, otherwise the low-score list.
		/// </summary>
		public UIWidget[] stuffToShowIfLowScore;
		public UIWidget[] stuffToShowIfHighScore;
		public Transform gemIconTop;
		public Transform gemIconBottom;
		public Camera killCam;

		public UILabel[] missionLabels;
		public UILabel[] missionProgressLabels;
		public UISprite[] missionIcons;
		public GameObject globalBg;
		public GameObject flash;

		public Transform magicBoxFake;
		public Transform magicBoxAssembly;
		public Camera magicBoxCamera;
		public Transform magicBoxQueueHead;
		public Transform magicBoxQueueExit;
		public Transform magicBoxMainEnter;
		public Transform magicBoxMainPivot;
		public Transform magicBoxMainExit;

		public Transform magicBoxFlyingGemsOrigin;
		public Transform magicBoxGemCounterGem;

		public Transform magicBoxTweenButtonTop;
		public Transform magicBoxTweenButtonBottom;
		public Transform magicBoxTweenButtonGems;
		public UIButton magicBoxSellBoxButton;

		/// <summary>
		/// Distance between queued boxes in the queue head's local space; half of it is also the
		/// step each remaining box slides left after one leaves.
		/// </summary>
		public float magicBoxQueueSpacing = 1.5f;
		/// <summary>
		/// Gems given when a box is sold instead of opened, flown from magicBoxFlyingGemsOrigin to
		/// the gem counter.
		/// </summary>
		public int magicBoxSellPrice = 50;
		public _MagicBoxPrize[] magicBoxPrizes;
		public float magicBoxPrizeChance = 0.2f;

		public GameObject missionCompleteButtonBottom;
		public GameObject missionCompleteButtonTop;
		public GameObject missionCompleteButtonContinue;
		/// <summary>
		/// Object names searched for beneath missionCompleteButtonBottom with DevoidUtil.FindBelow
		/// to reach the level label, the experience slider and the experience label.
		/// </summary>
		public string missionCompleteLevelKey;
		public string missionCompleteProgressKey;
		public string missionProgressLabelKey;
		public Transform ballFunnelTarget;
		public int maxExpPerMission = 3;

		public Transform contraption;
		/// <summary>
		/// Remaps the normalised time of experience bar fills before the lerp in RaiseProgressCR.
		/// </summary>
		public AnimationCurve progressFillCurve;
		public VolumeControl levelBarSound;

		public GameObject missionCompleteCurrentMissionsList;
		/// <summary>
		/// Indexed by mission slot, in parallel with PlayerInventory.currentMissions; each entry
		/// holds a MissionFiller that is refilled when its slot gets a new mission.
		/// </summary>
		public GameObject[] missionCompleteCurrentMissions;
		public string missionCompleteCurrentMissionsDescriptionKey;
		public string missionCompleteCurrentMissionsIconKey;


		public Transform sellMissionsGroup;
		public GameObject garageButton;
		public GameObject playAgainButton;
	}
	
	[System.Serializable]
	public class _Garage {
		public UILabel totalGemsLabel;
		public GameObject backButton;
		/// <summary>
		/// Set by GarageOpened and cleared by GarageClosed; SellMissionsCR and the landing pulldown
		/// input check it to decide focus.
		/// </summary>
		[HideInInspector] public bool opened = false;

		/// <summary>
		/// Button that SetMoreGemsBackButtonToBuy makes the more-gems back button select.
		/// </summary>
		[HideInInspector] public UIButtonKeys lastBuyButton = null;
	}
	
	[System.Serializable]
	public class _Missions {
		public GameObject missionToast;
		public UILabel missionToastLabel;
		public UISprite missionToastIcon;
		public string messageToSendOnToast = "OnClick";
		public float missionToastDelay = 1.5f;

		/// <summary>
		/// Missions waiting for a toast, filled by MissionComplete and drained one per toast by
		/// Update; created in Awake because it is hidden from the Inspector.
		/// </summary>
		[HideInInspector] public Queue<Mission> missionsToToast;
		/// <summary>
		/// True while MissionToastCR shows a toast, so Update starts the next one only after the
		/// previous one has hidden.
		/// </summary>
		[HideInInspector] public bool busy = false;

	}
	
	[System.Serializable]
	public class _Landing {
		public GameObject pulldownButton;
		public Transform pulldownMenu;
		/// <summary>
		/// Local position of pulldownMenu when open. Update treats the menu as closed when it lies
		/// more than 0.00001 away from this, and only then offers the exit confirmation on back.
		/// </summary>
		public Vector3 pulldownOpenedPosition;
		public Transform exitConfirmButton;
		public Transform exitConfirmNopeButton;
		public GameObject garageButton;
        public GameObject startTrigger;
		public UILabel tapToBegin;
		public UILabel ouyaPullLabel;
		public UILabel mogaPullLabel;

		/// <summary>
		/// Set when the exit confirmation is shown; while it is set, the next back input clicks
		/// exitConfirmNopeButton instead. DoNotExit clears it.
		/// </summary>
		[HideInInspector] public bool isConfirming = false;
		/// <summary>
		/// GarageOpened turns off the start camera on the landing screen only while this is true.
		/// </summary>
		[HideInInspector] public bool shouldDisableStartCamera = true;
	}

	public _SellMissions sellMissions;
	public _Gameplay gameplay;
	public _Pausing pausing;
	public _EndGame endGame;
	public _Garage garage;
	public _Missions missions;
	public _Landing landing;

	public static bool usingController
	{
		get
		{
			// Counts a controller as in use when a MOGA is connected or Unity reports any joystick
			// name; this is evaluated again on every read.
			return MOGAController.isConnected || (Input.GetJoystickNames().Length > 0);
		}
	}

	/// <summary>
	/// Holds controller input flags that Update and the magic-box screen read; Clear resets them
	/// all.
	/// </summary>
	public class _SecondaryInputs {
		public string beginButtonSymbol = "[O]";
		public string pulldownButtonSymbol = "[Y]";

		public string jumpButtonSymbol = "[Y]";
		public string sellBoxButtonSymbol = "[Y]";

		public bool beginDown = false;
		public bool pulldownMenuDown = false;

		public bool pauseDown = false;

		private float _magicBoxRotateX = 0;
		public float magicBoxRotateX
		{
			get
			{
				return _magicBoxRotateX;
			}

			// Keeps whichever value has the larger magnitude, so several writes between clears
			// leave the strongest deflection: writing 0.3, then -0.7, then 0.5 leaves -0.7. Only
			// Clear returns it to zero.
			set
			{
				if (Mathf.Abs(value) > Mathf.Abs(_magicBoxRotateX))
				{
					_magicBoxRotateX = value;
				}
			}
		}

		private float _magicBoxRotateY = 0;
		public float magicBoxRotateY
		{
			get
			{
				return _magicBoxRotateY;
			}

			set
			{
				if (Mathf.Abs(value) > Mathf.Abs(_magicBoxRotateY))
				{
					_magicBoxRotateY = value;
				}
			}
		}

		public bool magicBoxSelectDown = false;
		public bool magicBoxSellDown = false;



		public bool menuUpDown = false;
		public bool menuDownDown = false;
		public bool menuLeftDown = false;
		public bool menuRightDown = false;
		public bool menuConfirmDown = false;
		public bool menuBackDown = false;


		/// <summary>
		/// Resets every button flag and both rotation values; the symbol strings keep their values.
		/// </summary>
		public void Clear() {
			beginDown = false;
			pulldownMenuDown = false;
			pauseDown = false;
			_magicBoxRotateX = 0;
			_magicBoxRotateY = 0;
			magicBoxSelectDown = false;
			magicBoxSellDown = false;
			menuUpDown = false;
			menuDownDown = false;
			menuLeftDown = false;
			menuRightDown = false;
			menuConfirmDown = false;
			menuBackDown = false;

		}
	}

	/// <summary>
	/// Created in Awake because it is hidden from the Inspector and has no serialization attribute.
	/// </summary>
	[HideInInspector] public _SecondaryInputs secondaryInputs;


	/// <summary>
	/// Set by SellBox while a box waits on the magic-box screen; ShowMagicBoxesCR clears it before
	/// each box.
	/// </summary>
	bool soldBox = false;
	/// <summary>
	/// Set by ContinueButtonPressed; ShowCompletedMissionsCR clears it right before each wait, so a
	/// press made earlier cannot skip a screen.
	/// </summary>
	bool continueButtonPressed = false;
	public void BoxAnimationComplete() {
		boxAnimationComplete = true;
	}

	/// <summary>
	/// Set by BoxAnimationComplete and cleared by ShowMagicBoxesCR once an opened box has finished
	/// animating.
	/// </summary>
	bool boxAnimationComplete = false;
	/// <summary>
	/// Set by AbortEndGame. ShowMagicBoxesCR stops after the current box, and EndGameCR then clears
	/// the flag and restarts itself.
	/// </summary>
	bool abortEndGame = false;
	public void AbortEndGame() {
		abortEndGame = true;
	}
	/// <summary>
	/// Time scale in effect before the current pause, restored by UnpauseCR. Pause saves it only
	/// when pausing from gameplay, so a second forced pause cannot store zero.
	/// </summary>
	private float oldTimeScale;

	public static SessionController instance;
	
	bool sellingMissions = false;
	/// <summary>
	/// Setting this to true makes the next Update call SellMissions once and clear the flag.
	/// </summary>
	public bool doSellMissions = false;
    public bool editorUsingController = false;
	bool yPressed = false;

	public void SellBox() {
		if (!soldBox) {
			soldBox = true;
		}
	}
	
	public void ContinueButtonPressed() {
		if (!continueButtonPressed) {
			continueButtonPressed = true;
		}
	}

	void Awake() {
		instance = this;
		// Both objects are created here, before Start and the first Update, because
		// MissionComplete and Update use them.
		missions.missionsToToast = new Queue<Mission>();

		secondaryInputs = new _SecondaryInputs();
	}

	// Use this for initialization
	void Start () {
		InventoryChanged();

		// Replaces the begin prompt when a MOGA controller is connected in either mode.
		if (MOGAController.isConnected || MOGAController.isConnectedAsHID) {
			landing.tapToBegin.text = "[MOGA_A] to begin";
		}
	}





	/// <summary>
	/// Finishes an unpause after 0.5 seconds of real time, measured with realtimeSinceStartup
	/// because Time.timeScale is still zero. If Pause clears pausing.busy during the wait, the
	/// coroutine ends early and the game stays paused. Otherwise it restores the saved time scale,
	/// returns to Gameplay and re-enables the behaviours that Pause turned off.
	/// </summary>
	IEnumerator UnpauseCR() {
		pausing.busy = true;
		float startTime = Time.realtimeSinceStartup;
		float duration = 0.5f;
		while (Time.realtimeSinceStartup - startTime < duration) {
			if (!pausing.busy) {
				Debug.Log("abort");
				yield break;
			}
			yield return null;
		}
		// The scale is restored only while it is still zero, so a scale that other code changed in
		// the meantime is kept.
		if (Time.timeScale == 0) {
			Time.timeScale = oldTimeScale;
		}
		GlobalController.gameState = GlobalController.GameState.Gameplay;
		foreach (Behaviour behavior in pausing.stuffToDisable) {
			behavior.enabled = true;
		}
		pausing.busy = false;
	}

	void Unpause() {
		// Sends the same message that Pause sends, to switch the receiver back; the game itself
		// resumes only when UnpauseCR finishes.
		pausing.messageReceiver.SendMessage(pausing.messageToSend);
		StartCoroutine(UnpauseCR());
	}


	void Pause(bool force = false) {
		// Returns unless the game is in Gameplay, or a forced pause arrives while Paused and an
		// unpause is still counting down. Example: OnApplicationPause during UnpauseCR passes with
		// force true, state Paused and busy true, and freezes the game again; a plain Pause while
		// already paused returns here.
		if (GlobalController.gameState != GlobalController.GameState.Gameplay && (!force || GlobalController.gameState != GlobalController.GameState.Paused || !pausing.busy)) {
			return;
		}

		// Clearing busy cancels a running UnpauseCR.
		pausing.busy = false;
		pausing.messageReceiver.SendMessage(pausing.messageToSend);
		// When pausing again mid-unpause the current scale is already zero, so the scale is saved
		// only from Gameplay, which keeps the value from before the first pause.
		if (GlobalController.gameState == GlobalController.GameState.Gameplay) oldTimeScale = Time.timeScale;
		Time.timeScale = 0;
		GlobalController.gameState = GlobalController.GameState.Paused;

		foreach (Behaviour behavior in pausing.stuffToDisable) {
			behavior.enabled = false;
		}
	}

	/// <summary>
	/// Unity calls this when the application is paused or resumed, and Update calls it for the P
	/// key; every call forces a pause, whatever the argument.
	/// </summary>
	void OnApplicationPause(bool pause) {
		Pause(true);
	}

	void BackToMenu() {
		UICamera.selectedObject = null;
		GlobalController.showLandingScreen = true;
		GlobalController.gameState = GlobalController.GameState.Landing;
		// Restores normal speed, because a pause may have left the time scale at zero.
		Time.timeScale = 1;

		Application.LoadLevel(Application.loadedLevel);
	}

	void MasterReset() {
		// Wipes every saved preference, calls PlayerInventory.Load, then reloads the scene at the
		// landing screen.
		PlayerPrefs.DeleteAll();
		PlayerInventory.Load();
		BackToMenu();
	}

	void ForceExit() {
		Application.Quit();
	}

	public void InventoryChanged() {
	}

	/// <summary>
	/// Answers for the sell prompt; SellMissionsCR waits on finished and then reads shouldSell.
	/// </summary>
	void ShouldSellMissions() {
		sellMissions.finished = true;
		sellMissions.shouldSell = true;
	}
	
	void ShouldNotSellMissions() {
		sellMissions.finished = true;
		sellMissions.shouldSell = false;
	}
	
	/// <summary>
	/// Shows the sell-missions prompt and waits for ShouldSellMissions or ShouldNotSellMissions.
	/// Selling pays gemsToGive slowly, resets every mission, force-completes the current ones and
	/// runs ShowCompletedMissionsCR(true) so that they are replaced, then saves and refills the
	/// lists. With either answer it then updates the sell group, refreshes the mission widgets,
	/// hides the prompt and restores controller focus. sellingMissions stays true throughout, so
	/// the nested ShowCompletedMissionsCR does not start another SellMissionsCR.
	/// </summary>
	IEnumerator SellMissionsCR() {
		sellingMissions = true;
		sellMissions.darkBgButton.SendMessage("OnClick");
		sellMissions.popupButton.SendMessage("OnClick");
		sellMissions.bottomGemsButton.SendMessage("OnClick");

		// Cleared after the prompt opens, so an answer left from an earlier prompt cannot end the
		// wait at once.
		sellMissions.finished = false;
		sellMissions.shouldSell = false;
		while (!sellMissions.finished) {
			yield return null;
		}
		
		if (sellMissions.shouldSell) {
			UICamera.selectedObject = null;
			PlayerInventory.GiveMoneySlowly(sellMissions.gemsToGive, 0.3f, 2.0f);
			sellMissions.popupButton.SendMessage("OnClick");
			yield return new WaitForSeconds(0.5f);
			
			foreach (Mission mission in PlayerInventory.missionsById.Values) {
				mission.Reset();
			}
			// take away remaining possible progress in regard to "complete X missions that gives at least Y" missions
			PlayerInventory.ResetAllMissions();

			// A NoMoreMissions found among the current slots is remembered so that it can be reset
			// once the completion sequence is over.
			NoMoreMissions noMore = null;
			foreach (int id in PlayerInventory.currentMissions) {
				PlayerInventory.missionsById[id].ForceCompleted();
				if (PlayerInventory.missionsById[id] as NoMoreMissions) noMore = (PlayerInventory.missionsById[id] as NoMoreMissions);
			}
			// With onlyMissionList true, the level bar and experience rewards are skipped; only
			// the mission list is shown and completed slots get new missions.
			yield return StartCoroutine(ShowCompletedMissionsCR(true));
			if (noMore) noMore.Reset();
			PlayerInventory.Save();

			// Refills every ListFiller in the scene after the save.
			foreach (ListFiller filler in FindObjectsOfType(typeof(ListFiller))) {
				filler.Fill(false);
			}

			// With a controller and the garage open, focus moves to the utilities back button,
			// found by name.
			if (SessionController.instance.garage.opened && SessionController.usingController) {
				UICamera.selectedObject = GameObject.Find("__garage_list_back_utilities_BUTTONKEYS");
			}
		} else {
			sellMissions.popupButton.SendMessage("OnClick");
		}
		
		// The sell option stays visible only while every mission is done.
		if (PlayerInventory.allMissionsDone) {
			NGUITools.SetActive(endGame.sellMissionsGroup.gameObject, true);
		} else {
			NGUITools.SetActive(endGame.sellMissionsGroup.gameObject, false);
		}
		
		foreach (MissionFiller filler in FindObjectsOfType(typeof(MissionFiller))) {
			filler.Fill();
		}
		foreach (DisableIfStillMissions disableIf in FindObjectsOfType(typeof(DisableIfStillMissions))) {
			// Sends OnEnable by hand, so each DisableIfStillMissions handler runs again without
			// its object being toggled.
			disableIf.SendMessage("OnEnable");
		}
		
		sellMissions.darkBgButton.SendMessage("OnClick");
		sellMissions.bottomGemsButton.SendMessage("OnClick");

		// With a controller and the garage closed, focus goes to Play Again on the end screen or
		// to the main menu back button on the landing screen.
		if (SessionController.usingController) {
			if (!SessionController.instance.garage.opened) {
				if (GlobalController.gameState == GlobalController.GameState.EndGame) {
					UICamera.selectedObject = endGame.playAgainButton;
				} else if (GlobalController.gameState == GlobalController.GameState.Landing) {
					UICamera.selectedObject = sellMissions.mainMenuBackButton.gameObject;
				}
			}
		}
		
		sellingMissions = false;
	}
	
	public void SellMissions() {
		StartCoroutine(SellMissionsCR());
	}
	
	/// <summary>
	/// Removes the mission through PlayerInventory.ClearMission and queues it for a toast; a
	/// NoMoreMissions is never queued.
	/// </summary>
	public void MissionComplete(Mission mission) {
		PlayerInventory.ClearMission(mission.id);
		if (!(mission as NoMoreMissions)) {
			missions.missionsToToast.Enqueue(mission);
		}
	}
	
	/// <summary>
	/// Sends the toast message once to show the toast and once more after missionToastDelay seconds
	/// to hide it. busy stays set in between, so Update runs only one toast at a time.
	/// </summary>
	IEnumerator MissionToastCR(Mission mission) {
		missions.busy = true;
	
		missions.missionToastLabel.text = mission.GetDescription();
		missions.missionToastIcon.spriteName = mission.spriteName;
		missions.missionToast.SendMessage(missions.messageToSendOnToast);
		SoundTable.PlaySound("mission complete toast");
		yield return new WaitForSeconds(missions.missionToastDelay);
		missions.missionToast.SendMessage(missions.messageToSendOnToast);

		missions.busy = false;
	}
	
	/// <summary>
	/// Changes only the local x of target and keeps y and z.
	/// </summary>
	void SetX(Transform target, float x) {
		Vector3 newPos = target.localPosition;
		newPos.x = x;
		target.localPosition = newPos;
	}

	void PlayAgainFromPause() {
		// A full scene reload is used when the bot is dead, has covered under 60 of distance or is
		// boosting. Otherwise the game is unpaused, the run is reset in place and the HUD is
		// toggled back.
		if (BotController.instance.dead || BotController.instance.distance < 60 || BotController.instance.isBoosting) {
			PlayAgain(true);
		} else {
			Unpause();
			PlayAgain();
			instance.ToggleHUD();
		}
	}
	
	void PlayAgain() {
		PlayAgain(false);
	}
	
	/// <summary>
	/// Re-enables the camera and its GameObject every frame until time seconds of scaled time have
	/// passed, overriding anything that switches it off meanwhile. elapsed grows only with a
	/// nonzero time scale, which PlayAgain sets at its end.
	/// </summary>
	IEnumerator EnsureCameraOnForSomeTime(Camera camera, float time) {
		float elapsed = 0;
		while (elapsed < time) {
			camera.gameObject.active = true;
			camera.enabled = true;
			elapsed += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// forceSceneReset reloads the level in the landing state. Otherwise the scene is reused: the
	/// kill camera is turned off, the bot base goes to (3,0,0), the bot to x 0 and the legs'
	/// reference points to x -2, 0 and 2, the scenario is reset and StartScript starts a new run.
	/// Both paths then collect garbage, unload unused assets and set the time scale back to 1.
	/// </summary>
	void PlayAgain(bool forceSceneReset) {
		UICamera.selectedObject = null;

		StartScript.instance.gameplayCamera.enabled = true;
		StartCoroutine(EnsureCameraOnForSomeTime(StartScript.instance.gameplayCamera, 2.0f));
		if (forceSceneReset) {
			GlobalController.gameState = GlobalController.GameState.Landing;
			Application.LoadLevel(Application.loadedLevel);
		} else {
			endGame.killCam.enabled = false;
			Transform botBase = BotController.instance.botBase;
			botBase.position = new Vector3(3, 0, 0);

			SetX(BotController.instance.transform, 0);
			BotAnatomy botAnatomy = BotController.instance.GetComponent<BotAnatomy>();
			SetX(botAnatomy.leftLeg.referencePoint, -2);
			SetX(botAnatomy.middleLeg.referencePoint, 0);
			SetX(botAnatomy.rightLeg.referencePoint, 2);
			
			ScenarioController.instance.Reset();
			
			StartScript.instance.gameplayCamera.enabled = true;
			StartScript.instance.started = false;
			StartScript.instance.GameStart();
		}
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Time.timeScale = 1;
	}
	
	void CheckSceneReset() {
		// Consumes the PlayerInventory.shouldResetScene flag once and forces a full reload.
		if (PlayerInventory.shouldResetScene) {
			PlayerInventory.shouldResetScene = false;
			PlayAgain(true);
		}
	}
	
	/// <summary>
	/// Places gem to the right of label in the label's parent space. width is the label's relative
	/// width times its x scale; the icon goes width plus 15 to the right, or half the width plus 15
	/// when centered, and 10 along -z. Example: a relative width of 3 and a scale of 20 give a
	/// width of 60, so the icon sits 75 to the right, or 45 when centered.
	/// </summary>
	void AttachGemIcon(UILabel label, Transform gem, bool centered=false) {
		float width = label.relativeSize.x * label.transform.localScale.x;
		float magicNumber = 1.0f;
		if (centered) {
			magicNumber = 0.5f;
		}
		gem.localPosition = label.transform.localPosition + (magicNumber*width+15)*Vector3.right + 10*Vector3.back;
	}
	
	public void EndGame() {
		// Tutorial stage -1 runs the normal end-of-run sequence. Any other stage shows a white
		// flash, sets stage 40 back to 30 and reloads the scene instead.
		if (PlayerInventory.tutorialStage == -1) {
			StartCoroutine(EndGameCR());
		} else {
			GlobalController.showFlash = true;
			endGame.flash.active = true;
			endGame.flash.GetComponent<TweenColor>().enabled = false;
			endGame.flash.GetComponent<UISprite>().color = Color.white;
			GlobalController.showFlash = true;
			SoundTable.PlaySound("tutorial PEEEM");
			if (PlayerInventory.tutorialStage == 40) PlayerInventory.tutorialStage = 30;
			PlayAgain(true);
		}
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so a hidden continue button ends this early.
	/// Focus moves only when a controller is in use and the button's UIButtonKeys is enabled.
	/// </summary>
	void FocusMissionContinueButton() {
		GameObject mcbg = GameObject.Find("missions_continue_button_BUTTONKEYS");
		if (!mcbg || !mcbg.active) return;

		if (SessionController.usingController) {
			UIButtonKeys bk = mcbg.GetComponent<UIButtonKeys>();
			if (bk && bk.enabled) {
				UICamera.selectedObject = mcbg;
			}
		}
	}
	
	/// <summary>
	/// Presents each stored magic box in turn. All boxes line up at the queue head. For each one,
	/// the front box flies to the exit, the rest slide along, and a full box assembly grows in at
	/// the pivot. The loop waits until the box is opened (MagicBox.activated) or SellBox is called,
	/// then either pays magicBoxSellPrice in flying gems or waits for BoxAnimationComplete, and
	/// removes one box from PlayerInventory.magicBoxes.
	/// </summary>
	IEnumerator ShowMagicBoxesCR() {
		if (PlayerInventory.magicBoxes == 0) {
			yield break;
		}
		
		// The top and gems tween buttons are clicked here and again at the end, so each is shown
		// and later hidden.
		endGame.magicBoxTweenButtonTop.SendMessage("OnClick");
		endGame.magicBoxTweenButtonGems.SendMessage("OnClick");
		
		yield return null;
		
		Transform[] boxes = new Transform[PlayerInventory.magicBoxes];
		for (int i = 0; i < boxes.Length; i++) {
			boxes[i] = Instantiate(endGame.magicBoxFake) as Transform;
			boxes[i].parent = endGame.magicBoxQueueHead;
			// Centres the row on the queue head with position = i*spacing - 0.5*(n-1)*spacing.
			// With n = 3 and spacing 1.5, the boxes sit at -1.5, 0 and 1.5.
			boxes[i].localPosition = (i*endGame.magicBoxQueueSpacing-0.5f*((boxes.Length-1)*endGame.magicBoxQueueSpacing))*Vector3.right;
			boxes[i].localScale = 35*Vector3.one;
			boxes[i].localRotation = Random.rotation;
		}

		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < boxes.Length; i++) {
			iTween.MoveTo(boxes[i].gameObject, endGame.magicBoxQueueExit.position, 0.7f);
			SoundTable.PlaySound("magic box dequeue");
			yield return new WaitForSeconds(0.2f);
			// Each remaining box moves left by half a spacing, which centres the shorter row
			// again: 0 and 1.5 become -0.75 and 0.75 in the example above.
			for (int j = i+1; j < boxes.Length; j++) {
				iTween.MoveTo(boxes[j].gameObject, iTween.Hash("position", boxes[j].localPosition + endGame.magicBoxQueueSpacing*0.5f*Vector3.left, "time", 0.5f, "isLocal", true));
			}
			
			endGame.magicBoxTweenButtonBottom.SendMessage("OnClick");
			endGame.magicBoxSellBoxButton.isEnabled = true;
			
			
			Transform boxAssembly = Instantiate(endGame.magicBoxAssembly) as Transform;
			boxAssembly.position = endGame.magicBoxMainEnter.position;
			boxAssembly.GetComponentInChildren<MagicBox>().cameraReference = endGame.magicBoxCamera;
			boxAssembly.GetComponentInChildren<DragRotate>().camera = endGame.magicBoxCamera;
			boxAssembly.GetComponentInChildren<DragRotate>().transform.localRotation = Random.rotation;
			iTween.MoveTo(boxAssembly.gameObject, endGame.magicBoxMainPivot.position, 0.5f);
			iTween.ScaleFrom(boxAssembly.gameObject, 0.001f*Vector3.one, 0.5f);
			
			// Cleared before the wait, so a sale of the previous box cannot skip this one.
			soldBox = false;
			while (!boxAssembly.GetComponentInChildren<MagicBox>().activated && !soldBox) {
				yield return null;
			}
			
			endGame.magicBoxSellBoxButton.isEnabled = false;
			
			if (soldBox) {
				// sell box
				PlayerInventory.MakeFlyingGemsAndGiveThemSlowly(
					endGame.magicBoxSellPrice,
					0.2f,
					0.5f,
					endGame.magicBoxFlyingGemsOrigin,
					endGame.magicBoxGemCounterGem,
					endGame.magicBoxGemCounterGem.parent,
					5
				);
				iTween.ScaleTo(boxAssembly.gameObject, 0.001f*Vector3.one, 0.7f);
				Destroy(boxAssembly.gameObject, 0.7f);
				yield return new WaitForSeconds(0.3f);
				endGame.magicBoxTweenButtonBottom.SendMessage("OnClick");
				yield return new WaitForSeconds(0.5f);
			} else {
				endGame.magicBoxTweenButtonBottom.SendMessage("OnClick");
				// Waits for BoxAnimationComplete, then clears the flag for the next box.
				while (!boxAnimationComplete) {
					yield return null;
				}
				boxAnimationComplete = false;
				iTween.MoveTo(boxAssembly.gameObject, endGame.magicBoxMainExit.position, 1.0f);
				iTween.ScaleTo(boxAssembly.gameObject, 0.0001f*Vector3.one, 0.5f);
				Destroy(boxAssembly.gameObject, 1.0f);
				yield return new WaitForSeconds(0.5f);				
			}
			// Counted down for each processed box, sold or opened, so an abort leaves the
			// unprocessed boxes stored.
			PlayerInventory.magicBoxes--;
			
			if (abortEndGame) {
				// Stops and removes every queued box, then leaves the loop so that the closing
				// tween clicks still run.
				for (i = 0; i < boxes.Length; i++) {
					iTween.Stop(boxes[i].gameObject);
					Destroy(boxes[i].gameObject, 0.5f);
				}
				break;
			}
		}

		endGame.magicBoxTweenButtonTop.SendMessage("OnClick");
		endGame.magicBoxTweenButtonGems.SendMessage("OnClick");
	}
	
	delegate void ProgressCallback(float currentProgress);
	/// <summary>
	/// Moves slider from its current value to newValue over totalTime seconds of scaled time, one
	/// step per frame. t = elapsed/totalTime goes through curve when one is given, and Mathf.Lerp
	/// clamps t, so the last frame lands on newValue even when elapsed overshoots. The callback
	/// receives the slider value each frame. A totalTime of zero or less leaves the slider
	/// unchanged.
	/// </summary>
	IEnumerator RaiseProgressCR(UISlider slider, float newValue, float totalTime, AnimationCurve curve=null, ProgressCallback progressCallback=null) {
		float time = 0;
		float startVal = slider.sliderValue;
		while (time < totalTime) {
			time += Time.deltaTime;
			float t = time/totalTime;
			if (curve != null) {
				t = curve.Evaluate(t);
			}
			slider.sliderValue = Mathf.Lerp(startVal, newValue, t);
			if (progressCallback != null) {
				progressCallback(slider.sliderValue);
			}
			yield return null;
		}
	}
	
	public void ShowCompletedMissions() {
		StartCoroutine(ShowCompletedMissionsDirectCR());
	}
	
	/// <summary>
	/// Standalone entry point: brings up the global background, runs the full completion sequence,
	/// hides the background and broadcasts UpdateBuyButtons.
	/// </summary>
	IEnumerator ShowCompletedMissionsDirectCR() {
		endGame.globalBg.SendMessage("OnClick");
		yield return StartCoroutine(ShowCompletedMissionsCR(false));
		endGame.globalBg.SendMessage("OnClick");
		DevoidUtil.BroadcastAll("UpdateBuyButtons", null, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Counts the completed current missions and shows nothing unless at least one is done. Unless
	/// onlyMissionList is set, it shows the level bar and awards each completed mission's expValue,
	/// with level-ups. It then shows the mission list, replaces completed missions, saves and waits
	/// for the continue button. Afterwards, when no controller is in use and all missions are done,
	/// it runs SellMissionsCR unless a sale is already running.
	/// </summary>
	IEnumerator ShowCompletedMissionsCR(bool onlyMissionList=false) {
		int completedMissions = 0;
		foreach (int id in PlayerInventory.currentMissions) {
			if (PlayerInventory.missionsById[id].GetProgress() >= 1) {
				completedMissions++;
			}
		}
		if (completedMissions > 0) {
			if (!onlyMissionList) {
				UILabel levelLabel = DevoidUtil.FindBelow(endGame.missionCompleteButtonBottom.transform, endGame.missionCompleteLevelKey).GetComponent<UILabel>();
				UISlider expSlider = DevoidUtil.FindBelow(endGame.missionCompleteButtonBottom.transform, endGame.missionCompleteProgressKey).GetComponent<UISlider>();	
				UILabel expLabel = DevoidUtil.FindBelow(endGame.missionCompleteButtonBottom.transform, endGame.missionProgressLabelKey).GetComponent<UILabel>();
				
				levelLabel.text = "Tribot lv. " + PlayerInventory.currentLevel;
				// The bar shows progress inside the current level: 4 of 10 gives 0.4, and the
				// label shows the remaining 6.
				expSlider.sliderValue = (float)PlayerInventory.currentExp/(float)PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel];
				expLabel.text = string.Empty + (PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel]-PlayerInventory.currentExp) + "      for next level";
				
				endGame.missionCompleteButtonBottom.SendMessage("OnClick");
				
				yield return new WaitForSeconds(0.5f);

				// Records the level, the experience and the progress of the first three mission
				// slots under __transaction before any reward is applied; the key is deleted only
				// after the new missions are saved. The format reads slots 0 to 2 directly, so
				// three current missions are required.
				PlayerPrefs.SetString("__transaction", string.Format(
                    "{0}${1}${2}${3}${4}",
					PlayerInventory.currentLevel,
					PlayerInventory.currentExp,
					PlayerInventory.missionsById[PlayerInventory.currentMissions[0]].GetProgress(),
					PlayerInventory.missionsById[PlayerInventory.currentMissions[1]].GetProgress(),
					PlayerInventory.missionsById[PlayerInventory.currentMissions[2]].GetProgress()
				));

				for (int j = 0; j < PlayerInventory.currentMissions.Length; ++j)
				{
					int id = PlayerInventory.currentMissions[j];
					Mission m = PlayerInventory.missionsById[id];

					if (m.GetProgress() >= 1) {
						// The top panel's MissionFiller is pointed at slot j and refilled, so it
						// describes this mission.
						MissionFiller filler = endGame.missionCompleteButtonTop.gameObject.GetComponentInChildrenIncludeDisabled<MissionFiller>();
						filler.missionIndex = j;
						endGame.missionCompleteButtonTop.SendMessage("OnClick");
						// Fill in the mission descriptions for the MissionFiller
						filler.SendMessage("Fill");

						yield return new WaitForSeconds(1.0f);
						float ballTime = 1.0f;
						float ballInterval = 0.2f;
						// Spawn the icons at the balls and move it to the funnel
						for (int i = 0; i < filler.missionBalls.Length; ++i) {
							UISprite ball = filler.missionBalls[i];
							// Each copy starts 0.2 seconds after the previous one and is destroyed
							// when its 1 second flight ends; the deferred call below hides the
							// original balls.
							GameObject newBall = Instantiate(ball.gameObject, ball.transform.position + 0.1f*Vector3.back, Quaternion.identity) as GameObject;
							newBall.transform.parent = ball.transform.parent;
							newBall.transform.localScale = ball.transform.localScale;
							iTween.MoveTo(newBall, iTween.Hash("position", endGame.ballFunnelTarget, "time", ballTime, "delay", i*ballInterval, "easetype", iTween.EaseType.easeInBack));
							iTween.ScaleBy(newBall, iTween.Hash("amount", 1.7f*Vector3.one, "time", ballTime, "delay", i*ballInterval, "easetype", iTween.EaseType.easeInQuad));
							Destroy(newBall, i*ballInterval+ballTime);
						}
						DevoidUtil.InvokeLater(this, null, delegate () {
							foreach (UISprite ball in filler.missionBalls) {
								ball.enabled = false;
							}
						});
						yield return new WaitForSeconds(ballTime);
						endGame.contraption.SendMessage("StartAnimation");

						int expToGive = m.expValue;
						// Splits expToGive across level boundaries. Example: a level needs 10,
						// current experience is 8 and expValue is 5. The first pass gives 2, fills
						// the bar to 1.0 over 2 seconds and levels up; the second gives 3 and
						// fills to 0.3 over 3 seconds. Fill time is one second per point of
						// experience.
						while (expToGive > 0) {
							int expToGiveForThisLevel = expToGive;
							if (PlayerInventory.currentExp+expToGiveForThisLevel > PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel]) {
								expToGiveForThisLevel = PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel] - PlayerInventory.currentExp;
							}
							expToGive -= expToGiveForThisLevel;
							PlayerInventory.currentExp += expToGiveForThisLevel;
							endGame.levelBarSound.SetVolume(1.0f, false);

							float expVal = (float)PlayerInventory.currentExp / (float)PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel];
							yield return StartCoroutine(RaiseProgressCR(expSlider, expVal, 1.0f*expToGiveForThisLevel, endGame.progressFillCurve, delegate(float progress) {
								expLabel.text = string.Empty + Mathf.RoundToInt((1 - progress) * PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel]) + "      for next level";
							}));

							endGame.levelBarSound.SetVolume(0.0f, false);
							
							// expVal is exactly 1.0 only when currentExp equals the level's
							// requirement, which is when the level-up path runs.
							if (expVal == 1.0f) {
                                yield return new WaitForSeconds(0.3f);
								endGame.contraption.SendMessage("LevelUp");
								yield return new WaitForSeconds(0.7f);
								// The Contraption flags drive the level-up animation: shake, then
								// give money. The coroutine waits for gaveMoney before raising the
								// level.
								Contraption.instance.shouldShake = true;
								float emptyBarTime = 3.0f;
								StartCoroutine(RaiseProgressCR(expSlider, 0.0f, emptyBarTime, endGame.progressFillCurve, null));
								endGame.levelBarSound.SetVolume(1.0f, false);
								yield return new WaitForSeconds(emptyBarTime);
								endGame.levelBarSound.SetVolume(0.0f, false);
								Contraption.instance.shouldGiveMoney = true;
								Contraption.instance.isAnimating = false;
								while (!Contraption.instance.gaveMoney) {
									yield return null;
								}
								// Level and experience change only after the money animation; the
								// continue button then appears and the coroutine waits for
								// ContinueButtonPressed.
								PlayerInventory.currentLevel++;

								PlayerInventory.currentExp = 0;
								levelLabel.text = "Tribot lv. " + PlayerInventory.currentLevel;
								expLabel.text = string.Empty + PlayerInventory.instance.expPerLevel[PlayerInventory.currentInternalLevel] + "      for next level";
								endGame.missionCompleteButtonContinue.SendMessage("OnClick");
								FocusMissionContinueButton();
								continueButtonPressed = false;
								while (!continueButtonPressed) {
									yield return null;
								}
								Contraption.instance.endLevelUp = true;
								yield return new WaitForSeconds(0.5f);
								endGame.missionCompleteButtonContinue.SendMessage("OnClick");
							} else {
								yield return new WaitForSeconds(0.5f);
								endGame.contraption.SendMessage("EndAnimation");
								yield return new WaitForSeconds(2);
							}

						}
						
						endGame.contraption.SendMessage("EndAnimation");
						endGame.missionCompleteButtonTop.SendMessage("OnPress", true);
						yield return new WaitForSeconds(1.2f);
					}
				}
            }
            // Runs in both modes from here on: the mission list appears and completed slots lose
            // their ball icons.
            endGame.missionCompleteCurrentMissionsList.SendMessage("OnClick");
			yield return null;
			foreach (MissionFiller filler in endGame.missionCompleteCurrentMissionsList.gameObject.GetComponentsInChildrenIncludeDisabled<MissionFiller>()) {
                Mission mission = PlayerInventory.missionsById[PlayerInventory.currentMissions[filler.missionIndex]];

                if (mission.GetProgress() >= 1) {
					foreach (UISprite ball in filler.missionBalls) {
						ball.enabled = false;
					}
                }
            }

			yield return new WaitForSeconds(1.3f);
			
			// Clicks the slot panels of completed missions only.
			for (int i = 0; i < PlayerInventory.currentMissions.Length; i++) {
				Mission mission = PlayerInventory.missionsById[PlayerInventory.currentMissions[i]];
				if (mission.GetProgress() >= 1) {
					endGame.missionCompleteCurrentMissions[i].SendMessage("OnClick");
				}
			}
			yield return new WaitForSeconds(0.5f);
                        
			// Marks which slots got a new mission, so only those are pressed after __transaction
			// is removed.
			bool[] newMissions = new bool[PlayerInventory.currentMissions.Length];
			for (int i = 0; i < PlayerInventory.currentMissions.Length; i++) {
				Mission mission = PlayerInventory.missionsById[PlayerInventory.currentMissions[i]];
				if (mission.GetProgress() >= 1) {
					// The completed mission's object is deactivated and its slot set to -1 before
					// PlayerInventory.GetNewMission picks a replacement; the inventory is then
					// saved once per replaced slot.
					mission.gameObject.active = false;
					PlayerInventory.currentMissions[i] = -1;
					int newMissionId = PlayerInventory.GetNewMission();
					newMissions[i] = true;
					PlayerInventory.currentMissions[i] = newMissionId;
					mission = PlayerInventory.missionsById[newMissionId];
					// save at this point in case the player quits earlier
					PlayerInventory.Save();

					MissionFiller filler = endGame.missionCompleteCurrentMissions[i].gameObject.GetComponentInChildrenIncludeDisabled<MissionFiller>();
					filler.SendMessage("Fill");
				}
			}
			
			PlayerPrefs.DeleteKey("__transaction");
			
			for (int i = 0; i < PlayerInventory.currentMissions.Length; i++) {
				Mission mission = PlayerInventory.missionsById[PlayerInventory.currentMissions[i]];
				if (newMissions[i]) {
					endGame.missionCompleteCurrentMissions[i].SendMessage("OnPress", true);
				}
			}
			
			yield return new WaitForSeconds(0.5f);
            endGame.missionCompleteButtonContinue.SendMessage("OnClick");
			FocusMissionContinueButton();
			continueButtonPressed = false;
			while (!continueButtonPressed) {
				yield return null;
			}
			endGame.missionCompleteButtonContinue.SendMessage("OnClick");
			endGame.missionCompleteCurrentMissionsList.SendMessage("OnPress", true);
			
			if (!onlyMissionList) {
				endGame.missionCompleteButtonBottom.SendMessage("OnClick");
			}
		}
		// Controller users skip the automatic sell prompt here.
		bool skipThat = false;
		if (usingController) {
			skipThat = true;
		}
		if (!skipThat) {
			if (PlayerInventory.allMissionsDone && !sellingMissions) {
				yield return StartCoroutine(SellMissionsCR());
			}
		}
		
		yield return new WaitForSeconds(0.3f);
	}
	
	/// <summary>
	/// Shows the run's gems on the end screen and the inventory total on every total label, then
	/// moves each gem icon to match its label's new width.
	/// </summary>
	public void UpdateGemsLabels() {
		endGame.gemsLabel.text = string.Empty + BotController.instance.scrapMetal;
		AttachGemIcon(endGame.gemsLabel, endGame.gemIconTop);
		foreach (_EndGame._GemAndLabel glabel in endGame.totalGemsLabels) {
			glabel.label.text = string.Empty + PlayerInventory.totalCoins;
			if (glabel.gem) AttachGemIcon(glabel.label, glabel.gem, true);
		}
	}
	
	public void EndGameOpened() {
		// In portrait orientation the gameplay camera is switched off while the end screen is
		// open.
		if (Screen.width < Screen.height) {
			StartScript.instance.gameplayCamera.enabled = false;
		}
	}
	
	/// <summary>
	/// Marks the garage open, turns off the camera behind it and points the garage back button at
	/// the button that opened the garage, for controller navigation. States other than Landing and
	/// EndGame only log a warning.
	/// </summary>
	public void GarageOpened() {
		garage.opened = true;
		if (GlobalController.gameState == GlobalController.GameState.Landing && landing.shouldDisableStartCamera) {
			StartScript.instance.startCamera.enabled = false;
		} else if (GlobalController.gameState == GlobalController.GameState.EndGame) {
			endGame.killCam.enabled = false;
		}
		UIButtonKeys garageBack = garage.backButton.GetComponent<UIButtonKeys>();
		switch (GlobalController.gameState) {
		case GlobalController.GameState.Landing:
			garageBack.selectOnClick = landing.garageButton.GetComponent<UIButtonKeys>();
			break;
		case GlobalController.GameState.EndGame:
			garageBack.selectOnClick = endGame.garageButton.GetComponent<UIButtonKeys>();
			break;
		default:
			Debug.LogWarning("[GarageOpened] from unknown state!");
			break;
		}
	}
	
	/// <summary>
	/// Turns the cameras that GarageOpened may have switched off back on, and also the laptop
	/// screen camera on the landing screen.
	/// </summary>
	public void GarageClosed() {
		garage.opened = false;
		if (GlobalController.gameState == GlobalController.GameState.Landing) {
			StartScript.instance.startCamera.enabled = true;
			StartScript.instance.laptopScreenCamera.enabled = true;
		} else if (GlobalController.gameState == GlobalController.GameState.EndGame) {
			endGame.killCam.enabled = true;
		}
	}

	/// <summary>
	/// Deferred through DevoidUtil.InvokeLater; then, if the more-gems back button is enabled, it
	/// makes that button return focus to garage.lastBuyButton.
	/// </summary>
	void SetMoreGemsBackButtonToBuy() {
		DevoidUtil.InvokeLater(this, null, delegate () {
			UIButtonKeys moreGemsBack = GameObject.Find("__garage_moreGems_back_BUTTONKEYS").GetComponent<UIButtonKeys>();
			if (moreGemsBack && moreGemsBack.enabled) {
				moreGemsBack.selectOnClick = garage.lastBuyButton;
			}
		});
	}

	/// <summary>
	/// Points the same back button at the more-gems button again.
	/// </summary>
	void RestoreMoreGemsBackButtonKeys() {
		UIButtonKeys moreGemsBack = GameObject.Find("__garage_moreGems_back_BUTTONKEYS").GetComponent<UIButtonKeys>();
		UIButtonKeys moreGemsButton = GameObject.Find("__garage_moregems_BUTTONKEYS").GetComponent<UIButtonKeys>();
		if (moreGemsBack && moreGemsBack.enabled) {
			moreGemsBack.selectOnClick = moreGemsButton;
		}
	}
	
	public void QuitGame() {
		Application.Quit();
	}

	/// <summary>
	/// Ends a run. Input stops and the state switches to EndGame; then every GameObject is offered
	/// a Future through SessionEndFuture, and any object that clears ready is waited on. Once all
	/// report ready, SessionEnd is broadcast and magic boxes and mission rewards are shown if there
	/// are any. Coins and the high score are then recorded, the end menu opens and preferences are
	/// saved.
	/// </summary>
	IEnumerator EndGameCR() {
		BotController.instance.inputEnabled = false;

		GlobalController.gameState = GlobalController.GameState.EndGame;

		List<Future> futures = new List<Future>();
		// One Future is reused while receivers leave it ready, and a new one is made only after
		// one is kept, so each kept Future belongs to one object.
		Future future = new Future(null);
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
			future.owner = obj;
			future.ready = true;
			obj.SendMessage("SessionEndFuture", future, SendMessageOptions.DontRequireReceiver);
			
			if (!future.ready) {
				futures.Add(future);
				future = new Future(null);
			}
		}

		// Each frame removes at most one ready future, then breaks out of the foreach because
		// removing during iteration throws. A ready future with abortEndGame ends this coroutine;
		// one with resetEndGame starts a new EndGameCR and ends this one.
		while (futures.Count > 0) {
			foreach (Future fut in futures) {
				if (fut.ready) {
					if (fut.abortEndGame) {
						yield break;
					} else if (fut.resetEndGame) {
						StartCoroutine(EndGameCR());
						yield break;
					} else {
						futures.Remove(fut);
						break;
					}
				}
			}
			yield return null;
		}
		// this should be ready for killcam; give extra time anyway
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
			obj.SendMessage("SessionEnd", SendMessageOptions.DontRequireReceiver);
		}

		yield return null;
		
		int completedMissions = 0;
		foreach (int id in PlayerInventory.currentMissions) {
			if (PlayerInventory.missionsById[id].GetProgress() >= 1) {
				completedMissions++;
			}
		}
		if (PlayerInventory.magicBoxes > 0 || completedMissions > 0) {
			endGame.globalBg.SendMessage("OnClick");
			yield return StartCoroutine(ShowMagicBoxesCR());
			// An abort during the box screen hides the background and restarts the whole end
			// sequence; boxes not yet processed are still counted in magicBoxes.
			if (abortEndGame) {
				abortEndGame = false;
				endGame.globalBg.SendMessage("OnClick");
				StartCoroutine(EndGameCR());
				yield break;
			}
			yield return StartCoroutine(ShowCompletedMissionsCR());
			endGame.globalBg.SendMessage("OnClick");
		}
		
		int coins = BotController.instance.scrapMetal;
		// Distance is truncated to whole metres for the score.
		int score = (int)BotController.instance.distance;

        PlayerInventory.totalCoins += coins;
		endGame.scoreLabel.text = string.Empty + score + "m";

		endGame.killCam.enabled = true;
		
		foreach (Behaviour behavior in pausing.stuffToDisable) {
			behavior.enabled = false;
		}
		
		// A tie with the high score counts as a low score.
		if (score > PlayerInventory.highScore) {
			PlayerInventory.highScore = score;

			foreach (UIWidget widget in endGame.stuffToShowIfLowScore) {
				widget.enabled = false;
			}
			foreach (UIWidget widget in endGame.stuffToShowIfHighScore) {
				widget.enabled = true;
			}
		} else {
			endGame.highScoreLabel.text = string.Empty + PlayerInventory.highScore + "m";

			foreach (UIWidget widget in endGame.stuffToShowIfLowScore) {
				widget.enabled = true;
			}
			foreach (UIWidget widget in endGame.stuffToShowIfHighScore) {
				widget.enabled = false;
			}
		}
		
		// Deferred through InvokeLater. It shows the sell group only when every mission is done
		// and, with a controller, links the garage and play-again buttons up to the sell button;
		// otherwise it clears those links.
		DevoidUtil.InvokeLater(this, null, delegate () {
			if (PlayerInventory.allMissionsDone) {
				NGUITools.SetActive(endGame.sellMissionsGroup.gameObject, true);
				if (usingController) {
					// GameObject.Find sees only active objects, so the sell button is looked up in
					// a further deferred call after its group has been activated.
					DevoidUtil.InvokeLater(this, null, delegate () {
						UIButtonKeys sellButton = GameObject.Find("_endgame_sellmissions_button_BUTTONKEYS").GetComponent<UIButtonKeys>();
						endGame.garageButton.GetComponent<UIButtonKeys>().selectOnUp = sellButton;
						endGame.playAgainButton.GetComponent<UIButtonKeys>().selectOnUp = sellButton;
						sellButton.selectOnDown = endGame.playAgainButton.GetComponent<UIButtonKeys>();
					});
				}
			} else {
				NGUITools.SetActive(endGame.sellMissionsGroup.gameObject, false);
				if (usingController) {
					endGame.garageButton.GetComponent<UIButtonKeys>().selectOnUp = null;
					endGame.playAgainButton.GetComponent<UIButtonKeys>().selectOnUp = null;
				}
			}
		});
		
		endGame.endGameMenu.SendMessage(endGame.endGameMessageToSend);
		instance.ToggleHUD();
		
		PlayerPrefs.Save();
		
		if (usingController) {
			// After 0.3 seconds, focus goes to Play Again if the button still exists and its keys
			// are enabled.
			DevoidUtil.InvokeLater(this, 0.3f, delegate () {
				if (endGame.playAgainButton) {
					UIButtonKeys ebk = endGame.playAgainButton.GetComponent<UIButtonKeys>();
					if (ebk && ebk.enabled) {
						UICamera.selectedObject = endGame.playAgainButton;
					}
				}
			});
		}
	}
	
	/// <summary>
	/// Toggles pause from the gameplay or paused state, and ignores requests while an unpause is
	/// counting down.
	/// </summary>
	void PauseCommand() {
		Debug.Log("- PauseCommand called from...");
		
		if (!pausing.busy) {
			if (GlobalController.gameState == GlobalController.GameState.Gameplay) {
				Pause();
			} else if (GlobalController.gameState == GlobalController.GameState.Paused) {
				Unpause();
			}
		}
	}
	
	void DoNotExit() {
		landing.isConfirming = false;
	}
	
	public void ToggleHUD() {
		gameplay.hudToggleButton.SendMessage("OnClick");
	}

	/// <summary>
	/// Each frame: handles the doSellMissions request and the R and P keys, landing-screen back and
	/// pulldown controller input, and pause input outside the landing screen; then starts the next
	/// mission toast and refreshes the HUD labels.
	/// </summary>
	void Update() {
		if (doSellMissions) {
			doSellMissions = false;
			SellMissions();
		}

		if (Input.GetKeyDown(KeyCode.R)) {
			PlayAgain();
		}
		if (Input.GetKeyDown(KeyCode.P)) {
			OnApplicationPause(true);
		}

		if (secondaryInputs.menuBackDown && GlobalController.gameState == GlobalController.GameState.Landing) {
			if (!landing.isConfirming) {
				// The exit confirmation opens only when the pulldown menu is away from its open
				// position; while the confirmation shows, back cancels it instead.
				if ((landing.pulldownMenu.localPosition - landing.pulldownOpenedPosition).magnitude > 0.00001f) {
					landing.exitConfirmButton.SendMessage("OnClick");
					landing.isConfirming = true;
				}
			} else {
				landing.exitConfirmNopeButton.SendMessage("OnClick");
			}
		}
		
		if (SessionController.usingController && GlobalController.gameState == GlobalController.GameState.Landing) {
			// The pulldown counts as closed when its secondary collider is disabled.
			bool pdmClosed = !landing.pulldownButton.transform.FindChild("secondary collider").collider.enabled;
			if (pdmClosed) {
				UICamera.selectedObject = null;
				if (secondaryInputs.beginDown) {
					landing.startTrigger.SendMessage("OnClick");
				}
			} else {
				if (secondaryInputs.menuBackDown && UIBackButtonKeys.stackEmpty) {
					// A press and release pair acts as one tap on the pulldown button; here it
					// closes the menu when UIBackButtonKeys.stackEmpty is true.
					landing.pulldownButton.SendMessage("OnPress", true);
					landing.pulldownButton.SendMessage("OnPress", false);
				}
			}
			
			if (secondaryInputs.pulldownMenuDown && !garage.opened) {
				landing.pulldownButton.SendMessage("OnPress", true);
				landing.pulldownButton.SendMessage("OnPress", false);
				if (pdmClosed) {
					// Opening the menu with the controller selects the garage entry and links the
					// back button up to the sell button.
					UICamera.selectedObject = GameObject.Find("_dropdown_Button_GARAGE_BUTTONKEYS");
					sellMissions.mainMenuBackButton.selectOnUp = sellMissions.mainMenuSellButton;
				}
			}
			
			if (pdmClosed) {
				landing.mogaPullLabel.text = "[MOGA_Y] to open";
			} else {
				landing.mogaPullLabel.text = "[MOGA_Y] to close";
			}
		}
		
		if (GlobalController.gameState != GlobalController.GameState.Landing) {
			// only do this stuff when not in menu
			if (secondaryInputs.pauseDown || GlobalController.gameState == GlobalController.GameState.Paused && secondaryInputs.menuBackDown) {
				if (!GameObject.Find("missionsMenu_STARTDISABLED")) {
					pausing.pauseButton.SendMessage("OnClick");
					if (SessionController.usingController) {
						UICamera.selectedObject = GameObject.Find("__pause_missions_BUTTONKEYS");
					}
				}
			}
			// Reassigned every frame outside the landing screen.
			pausing.missionsBackButtonKeys.selectOnClick = pausing.pauseMissionsButtonKeys;
		}
		
		// Starts at most one toast per frame, and only after the previous toast has finished.
		if (!missions.busy && missions.missionsToToast.Count > 0) {
			Mission mission = missions.missionsToToast.Dequeue();
			StartCoroutine(MissionToastCR(mission));
		}
		
		gameplay.distanceLabel.text = string.Empty + (int)BotController.instance.distance + "m";
		gameplay.gemsLabel.text = string.Empty + BotController.instance.scrapMetal;
	}
}
