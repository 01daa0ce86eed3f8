/*
 * Runs a staged tutorial in which PlayerInventory.tutorialStage picks the message, the section
 * layout and the input check that apply. Stages go 0, 5, 10, then 20 to 90 in steps of 10, and end
 * at -1. Each new section passes through GenerateSectionMapForTutorial, which fills its map and
 * places trigger objects. When the player reaches a trigger, it shows or hides a label, plays a
 * sound, or calls back into this component by function name. Update polls the wheel, double-tap
 * and toggle counters for the current stage, then places an end trigger and calls SetStage. Input
 * only counts once UnblockTutorialMessage has recorded the current stage in lastStepUnblocked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {
	public Transform messageTriggerPrefab;
	public GameObject messageLabel;
	public GameObject getReadyLabel;
	public GameObject greatLabel;
	public GameObject leftHand;
	public GameObject rightHand;
	public GameObject middleHand;
	public GameObject leftHint;
	public GameObject rightHint;
	public GameObject middleHint;
	public WheelMoveCounter leftWheelCounter;
	public WheelMoveCounter rightWheelCounter;
	public WheelMoveCounter middleWheelCounter;
	public DoubleTapCounter doubleTapCounter;
	public Transform darkBgButton;
	public UIButton tutorialButton;

	public UISprite ouyaLeftPrompt;
	public UISprite ouyaRightPrompt;
	public UISprite ouyaLeftPromptStick;
	public UISprite ouyaRightPromptStick;
	public UISprite ouyaLeftWheelPrompt;
	public UISprite ouyaRightWheelPrompt;

	/// <summary>
	/// These start true so the Update checks that need a false flag stay idle until the first
	/// section of stage 0, 5 or 10 clears them.
	/// </summary>
	private bool leftWheelMoved = true;
	private bool rightWheelMoved = true;
	private bool middleWheelMoved = true;
	/// <summary>
	/// Counts sections generated since the last SetStage. GenerateSectionMapForTutorial uses it to
	/// give the first sections of a stage their scripted content, and increments it at the end.
	/// </summary>
	private int sectionsOnCurrentStep;

	private Dictionary<int, string> messages;
	private SectionController lastSection;
	/// <summary>
	/// passedChunks is set by a trigger calling SetPassedChunks, and lets the 20 to 90 stages
	/// advance. generatedChunks limits each stage to one such end trigger. SetStage clears both.
	/// </summary>
	private bool passedChunks;
	private bool generatedChunks;
	private bool middleWheelTouched;
	/// <summary>
	/// Both properties read SessionController.usingController, so exactly one of them is true at
	/// any moment.
	/// </summary>
	public static bool touchTutorial { get { return !SessionController.usingController; } }
	public static bool keyTutorial  { get { return  SessionController.usingController; } }
	private bool movedLeft;
	private bool movedRight;
	/// <summary>
	/// Update accepts input for a stage only when this is at least tutorialStage. Input made before
	/// the current message was dismissed is therefore ignored.
	/// </summary>
	private int lastStepUnblocked;
	/// <summary>
	/// Countdown value shown on getReadyLabel. UpdateGetReady decrements it before display, so from
	/// 3 the two stage-90 triggers show 2 and then 1.
	/// </summary>
	private int getReadyNum = 3;
	/// <summary>
	/// Stays at 10 until the deferred callback in SessionStart copies the bot's speed. Stage 90
	/// uses it to space the countdown triggers.
	/// </summary>
	private float playerSpeed = 10;

	static DevoidUtil.InvokeLaterFuncNoParams gd;

	// Use this for initialization
	void Start () {
		StartCoroutine(ChangeButtonSpritesCR());
	}

	/// <summary>
	/// Each yield waits one frame. The prompt sprites are turned on, given their new sprite names,
	/// then turned off again. They start hidden, and UnblockTutorialMessage or Update shows them
	/// later.
	/// </summary>
	IEnumerator ChangeButtonSpritesCR() {
		yield return null;
		ouyaLeftPrompt.gameObject.SetActive(true);
		ouyaRightPrompt.gameObject.SetActive(true);
		ouyaLeftPromptStick.gameObject.SetActive(true);
		ouyaRightPromptStick.gameObject.SetActive(true);
		ouyaLeftWheelPrompt.gameObject.SetActive(true);
		ouyaRightWheelPrompt.gameObject.SetActive(true);
		yield return null;
		ouyaLeftPrompt.spriteName = "mogaDpad";
		ouyaRightPrompt.spriteName = "mogaDpad";
		ouyaLeftPromptStick.spriteName = "mogaAnalog";
		ouyaRightPromptStick.spriteName = "mogaAnalog";
		ouyaLeftWheelPrompt.spriteName = "mogaX";
		ouyaRightWheelPrompt.spriteName = "mogaB";
		yield return null;
		ouyaLeftPrompt.gameObject.SetActive(false);
		ouyaRightPrompt.gameObject.SetActive(false);
		ouyaLeftPromptStick.gameObject.SetActive(false);
		ouyaRightPromptStick.gameObject.SetActive(false);
		ouyaLeftWheelPrompt.gameObject.SetActive(false);
		ouyaRightWheelPrompt.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Keys are stage numbers, and UpdateTutorialMessage indexes by tutorialStage. Key 5 is only
	/// filled for the controller flow, which is the only flow that enters stage 5. Bracketed hex
	/// codes colour text up to [-] in NGUI label markup.
	/// </summary>
	void SetMessages() {
		if(touchTutorial) {
			messages[ 0] = "Touch and drag the [ffff33]body[-] or the [ffff33]area below it[-] to move the whole bot.";
			messages[10] = "Touch and drag the [ffff33]wheels[-] or the [ffff33]areas around them[-] to move them.";
		} else {
			messages[ 0] = "Use [MOGA_lstick] to move TriboT sideways and control its lateral speed.";
			// The wording for the step-at-a-time and leg-toggle messages depends on the connected
			// controller model.
			if(MOGAController.connectedModel == MOGAController.ModelType.MOGA_Pro) {
				messages[ 5] = "You can also use [MOGA_L] and [MOGA_R] to move TriboT one step at a time.";
				messages[10] = "Tap [MOGA_X] to toggle the left leg, and [MOGA_B] to toggle the right leg.";
			} else {
				messages[ 5] = "You can also use\n[MOGA_dpad], [MOGA_L2] and [MOGA_R2]\nto move TriboT one step at a time.";
				messages[10] = "Tap [MOGA_X] or [MOGA_L1] to toggle the left leg, and [MOGA_B] or [MOGA_R1] to toggle the right leg.";
			}
		}
		messages[20] = "Avoid [fa6652]obstacles![-]";
		messages[30] = "You're [55ff55]safe[-] if you go over a [fa6652]hole[-] with a [55ff55]single wheel.[-]";
		messages[40] = "But [fa6652]two or more wheels[-] on holes make you [fa6652]crash![-]";
		if(touchTutorial) {
			messages[50] = "[ffff33]Double tap[-] the bot to toggle between fully open/closed legs.";	
		} else {
			messages[50] = "Tap [MOGA_A] to toggle between fully open/closed legs.";
		}
		messages[60] = "Keep your [ffff55]legs expanded[-] to escape [fa6652]overhead obstacles![-]";
		messages[70] = "Collect [82b0ff]gems[-] to buy upgrades and customize your bot!";
		messages[80] = "Collect [ffff55]magic boxes[-] for a chance to win prizes!";
		messages[90] = "That's it! To play the tutorial again, access the main menu [ffff33]options[-].";
	}
	
	/// <summary>
	/// Creates the dictionary that UpdateTutorialMessage reads, so this must run before any message
	/// trigger fires.
	/// </summary>
	void SessionStart() {
		messages = new Dictionary<int, string>();
		SetMessages();
		DevoidUtil.InvokeLater(this,3,()=>{
			playerSpeed = BotController.instance.speed;
		});
	}
	
	/// <summary>
	/// Stages below 45 (0 to 40) always get plain desert sections. From stage 50 on, a
	/// non-transition desert predecessor produces one desert-to-jungle transition section. The next
	/// call then sees a transition predecessor and falls to plain jungle.
	/// </summary>
	public void SetTheme(SectionController nextSectionCtl,SectionController prevSectCtl) {
		if(PlayerInventory.tutorialStage < 45) {
			nextSectionCtl.transitionSection = false;
			nextSectionCtl.theme = TileGenerator.TileTheme.Desert;
		} else if(prevSectCtl.theme == TileGenerator.TileTheme.Desert && !prevSectCtl.transitionSection) {
			nextSectionCtl.transitionSection = true;
			nextSectionCtl.theme = TileGenerator.TileTheme.Desert;
			nextSectionCtl.nextTheme = TileGenerator.TileTheme.Jungle;
		} else {
			nextSectionCtl.transitionSection = false;
			nextSectionCtl.theme = TileGenerator.TileTheme.Jungle;
		}
	}

	/// <summary>
	/// Called through UIButtonMessage by start triggers made without a target. It does nothing once
	/// the tutorial is finished (-1).
	/// </summary>
	void UpdateTutorialMessage() {
		if(PlayerInventory.tutorialStage == -1) {
			return;
		}
		messageLabel.GetComponent<UILabel>().text = messages[PlayerInventory.tutorialStage];
		
		TweenPosition tweenPosMessage = messageLabel.GetComponent<TweenPosition>();
		Vector3 tmpVect = tweenPosMessage.from;
		// Puts the label 43% of the UI root's manual height below centre. For example, a
		// manualHeight of 720 gives y = -309.6. The tween's from value is set to match so the
		// animation starts at the same spot.
		tmpVect.y = -NGUITools.FindInParents<UIRoot>(messageLabel).manualHeight * 0.43f;
		tweenPosMessage.from = tmpVect;
		messageLabel.transform.localPosition = tmpVect;
		
		TweenColor tweenColor = messageLabel.GetComponent<TweenColor>();
		// A later end trigger clears this again (see AddMessageEndTrigger).
		tweenColor.callWhenFinished = "OnClick";
		
		NGUITools.SetActive(messageLabel,true);
		
		messageLabel.SendMessage("OnPress",true);
		// Sets the label to the colour tween's starting colour so it does not show the previous
		// message's end colour.
		messageLabel.GetComponent<UILabel>().color = tweenColor.from;
		BlockTutorialMessage();
	}
	
	/// <summary>
	/// Tweens the left, middle and right leg reference points to local x of -2, 0 and 2 over 0.5
	/// seconds, keeping their y and z. This gives each leg-control lesson a known starting pose.
	/// </summary>
	void ResetBotPosition() {
		BotAnatomy anatomy = BotController.instance.GetComponent<BotAnatomy>();
		Vector3 tmpVect = anatomy.leftLeg.referencePoint.localPosition;
		tmpVect.x = -2;
		iTween.MoveTo(anatomy.leftLeg.referencePoint.gameObject,iTween.Hash(
			"position",tmpVect,
			"time",0.5f,
			"easetype",iTween.EaseType.easeInOutQuad,
			"isLocal",true));
		
		tmpVect = anatomy.middleLeg.referencePoint.localPosition;
		tmpVect.x = 0;
		iTween.MoveTo(anatomy.middleLeg.referencePoint.gameObject,iTween.Hash(
			"position",tmpVect,
			"time",0.5f,
			"easetype",iTween.EaseType.easeInOutQuad,
			"isLocal",true));
		
		tmpVect = anatomy.rightLeg.referencePoint.localPosition;
		tmpVect.x = 2;
		iTween.MoveTo(anatomy.rightLeg.referencePoint.gameObject,iTween.Hash(
			"position",tmpVect,
			"time",0.5f,
			"easetype",iTween.EaseType.easeInOutQuad,
			"isLocal",true));
	}

	/// <summary>
	/// Shows the message as modal. The dark background is toggled and the button is disabled at
	/// first. After the button's slide-in tween duration, time is frozen, the button is re-enabled
	/// and bot input is turned off. With a controller, UI focus is cleared and then put on the
	/// button.
	/// </summary>
	void BlockTutorialMessage() {
		darkBgButton.SendMessage("OnClick");
		tutorialButton.isEnabled = false;
		DevoidUtil.InvokeLater(this,null,()=> {
			
		});
		DevoidUtil.InvokeLater(this,tutorialButton.GetComponent<TweenPosition>().duration,()=> {
			Time.timeScale = 0;
			tutorialButton.isEnabled = true;
			BotController.instance.inputEnabled = false;
			if(SessionController.usingController) {
				UICamera.selectedObject = null;
				UICamera.selectedObject = tutorialButton.gameObject;
			}
		});
		// The touch flow shows hint graphics for stages 0 and 10. The controller flow resets the
		// legs before the stage 5 and 10 lessons.
		if(touchTutorial) {
			switch(PlayerInventory.tutorialStage) {
			case 0:
				NGUITools.SetActive(middleHint,true);
				break;
			case 10:
				ResetBotPosition();
				NGUITools.SetActive(leftHint,true);
				NGUITools.SetActive(rightHint,true);
				break;
			}
		} else {
			if(PlayerInventory.tutorialStage == 5 || PlayerInventory.tutorialStage == 10) {
				ResetBotPosition();
			}
		}
		
		// Stages that ask for an action get "try it!" and informational stages get "got it!".
		// "continue" only remains for stage values not listed here.
		string newLabel = "continue";
		switch(PlayerInventory.tutorialStage) {
		case 0:
			newLabel = "try it!";
			break;
		case 5:
			newLabel = "try it!";
			break;
		case 10:
			newLabel = "try it!";
			break;
		case 20:
			newLabel = "try it!";
			break;
		case 30:
			newLabel = "got it!";
			break;
		case 40:
			newLabel = "got it!";
			break;
		case 50:
			newLabel = "try it!";
			break;
		case 60:
			newLabel = "got it!";
			break;
		case 70:
			newLabel = "got it!";
			break;
		case 80:
			newLabel = "got it!";
			break;
		case 90:
			newLabel = "got it!";
			break;
		}
		tutorialButton.GetComponentInChildren<UILabel>().text = newLabel;
	}

	/// <summary>
	/// Undoes BlockTutorialMessage: time runs at normal speed again and bot input returns. It then
	/// shows the hand or prompt for the first required action and resets the counters, so only
	/// moves made from now on count.
	/// </summary>
	void UnblockTutorialMessage() {
		tutorialButton.isEnabled = false;
		darkBgButton.SendMessage("OnClick");
		Time.timeScale = 1.0f;
		BotController.instance.inputEnabled = true;
		if(touchTutorial) {
			switch(PlayerInventory.tutorialStage) {
			case 0:
				NGUITools.SetActive(middleHand,true);
				NGUITools.SetActive(middleHint,false);
				break;
			case 10:
				NGUITools.SetActive(rightHand,true);
				NGUITools.SetActive(leftHint,false);
				NGUITools.SetActive(rightHint,false);
				break;
			}
		}
		if(keyTutorial) {
			UICamera.selectedObject = null;
			switch(PlayerInventory.tutorialStage) {
			case 0:
				ouyaLeftPromptStick.gameObject.SetActive(true);
				// The controller lessons for stages 0 and 5 ask for a left move, then a right
				// move. These flags track that sequence in Update.
				movedLeft = movedRight = false;
				middleWheelCounter.Reset();
				break;
			case 5:
				ouyaLeftPrompt.gameObject.SetActive(true);
				movedLeft = movedRight = false;
				middleWheelCounter.Reset();
				break;
			case 10:
				ouyaLeftWheelPrompt.gameObject.SetActive(true);
				leftWheelMoved = rightWheelMoved = false;
				leftWheelCounter.Reset();
				rightWheelCounter.Reset();
				break;
			}
		}
		// Cleared so that stage 50 counts only toggles made after the message is dismissed.
		BotDiscreteInputs.toggleCounter = 0;
		doubleTapCounter.Reset();
		// Unlocks Update's input checks for this stage.
		lastStepUnblocked = PlayerInventory.tutorialStage;
	}
	
	/// <summary>
	/// Spawns a trigger at the section origin plus row units along z. With no target, it calls
	/// UpdateTutorialMessage and plays greatLabel's tween in reverse. With a target, it plays that
	/// target's tween forward (stage 90 uses this for getReadyLabel).
	/// </summary>
	Transform AddMessageStartTrigger(SectionController sectCtl,float row, GameObject target = null) {
		Transform trigger = Instantiate(messageTriggerPrefab) as Transform;
		trigger.position = sectCtl.transform.position + row * Vector3.forward;
		if(target == null) {
			target = messageLabel;

			UIButtonMessage buttonMessage = trigger.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "UpdateTutorialMessage";
			
			UIButtonTween buttonTween = trigger.gameObject.AddComponent<UIButtonTween>();
			buttonTween.tweenTarget = greatLabel;
			buttonTween.playDirection = AnimationOrTween.Direction.Reverse;	
		} else {
			UIButtonTween buttonTween = trigger.gameObject.AddComponent<UIButtonTween>();
			buttonTween.tweenTarget = target;
			buttonTween.playDirection = AnimationOrTween.Direction.Forward;
		}
		return trigger;
	}
	
	/// <summary>
	/// Always placed at the section origin. Callers move it afterwards, with MoveToFrontOfPlayer or
	/// by offsetting its position. It reuses the prefab's own UIButtonTween to play the target's
	/// tween in reverse, which hides the message. It also clears the "OnClick" callback that
	/// UpdateTutorialMessage set, so the finished tween no longer sends it.
	/// </summary>
	Transform AddMessageEndTrigger(SectionController sectCtl, GameObject target = null) {
		Transform trigger = Instantiate(messageTriggerPrefab) as Transform;
		trigger.position = sectCtl.transform.position + 0 * Vector3.forward;
		if(target == null) {
			target = messageLabel;
		}
		UIButtonTween buttonTween = trigger.GetComponent<UIButtonTween>();
		buttonTween.tweenTarget = target;
		buttonTween.playDirection = AnimationOrTween.Direction.Reverse;
		target.GetComponent<TweenColor>().callWhenFinished = string.Empty;
		return trigger;
	}
	
	/// <summary>
	/// Disables the prefab's tween so the trigger only does what components added later tell it to.
	/// </summary>
	public Transform AddTrigger(SectionController sectCtl,float row) {
		Transform trigger = Instantiate(messageTriggerPrefab) as Transform;
		trigger.position = sectCtl.transform.position + row * Vector3.forward;
		trigger.GetComponent<UIButtonTween>().enabled = false;
		return trigger;
	}
	
	/// <summary>
	/// Adds a Toggle action on the target, which is used to switch the hand graphics when the
	/// trigger is reached.
	/// </summary>
	void AddButtonEnable(Transform button, GameObject target) {
		UIButtonEnable buttonEnable = button.gameObject.AddComponent<UIButtonEnable>();
		buttonEnable.objects = new GameObject[]{target};
		buttonEnable.action = UIButtonEnable.Action.Toggle;
	}
	
	public void AddButtonMessage(Transform button, GameObject target, string message) {
		UIButtonMessage buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = target;
		buttonMessage.functionName = message;
	}
	
	/// <summary>
	/// Plays the ding sound and shows greatLabel by playing its tween forward. A later message
	/// start trigger reverses it.
	/// </summary>
	void AddDingDing(Transform button) {
		UIButtonMessage buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = "DingDing";

		UIButtonTween buttonTween = button.gameObject.AddComponent<UIButtonTween>();
		buttonTween.tweenTarget = greatLabel;
		buttonTween.playDirection = AnimationOrTween.Direction.Forward;
	}

	/// <summary>
	/// Only z changes: it is set to the bot's z plus zDif. For example, a bot at z = 120 puts the
	/// trigger at 123 with the default, or at 130 with 10.
	/// </summary>
	void MoveToFrontOfPlayer(Transform trigger, float zDif = 3) {
		Vector3 pos = trigger.position;
		pos.z = BotController.instance.transform.position.z + zDif;
		trigger.position = pos;
	}

	/// <summary>
	/// Starting a stage resets the section count and both chunk flags, so the next generated
	/// section is treated as the stage's first. Stage 50 also clears previous double taps.
	/// </summary>
	void SetStage(int stage) {
		PlayerInventory.tutorialStage = stage;
		sectionsOnCurrentStep = 0;
		passedChunks = false;
		generatedChunks = false;
		if(stage == 50) {
			doubleTapCounter.Reset();
		}
	}
	
	void SetPassedChunks() {
		if(passedChunks) {
			return;
		}
		passedChunks = true;
	}

	void DingDing() {
		SoundTable.PlaySound("tutorial ding ding");
	}

	/// <summary>
	/// Called by the two countdown triggers placed at stage 90.
	/// </summary>
	void UpdateGetReady ( ) {
		getReadyNum--;
		getReadyLabel.GetComponent<UILabel>().text = "get ready!\n\n" + getReadyNum;
	}

	/// <summary>
	/// Per-frame state machine keyed on tutorialStage. Each finished action places an end trigger
	/// just ahead of the bot in lastSection and advances the stage.
	/// </summary>
	void Update() {
		switch(PlayerInventory.tutorialStage) {
			case 0:
				if(touchTutorial) {
					// On the first touch of the middle wheel, the hand graphic is put under a new
					// proxy object, parented to the bot, at the position of the hand's old parent.
					// From then on the hand moves with the bot.
					if(!middleWheelTouched) {
						BotTouchInput touch = BotController.instance.GetComponent<BotTouchInput>();
						if(touch.middleWheel.hasTouch) {
							Transform parent = NGUITools.FindInParents<BotController>(middleHand).transform;
							GameObject proxy = new GameObject("newHandProxy");
							proxy.transform.parent = parent;
							proxy.transform.position = middleHand.transform.parent.position;
							middleHand.transform.parent = proxy.transform;
							middleWheelTouched = true;
						}
					}
					// The touch flow needs one middle-wheel move. The end trigger hides the
					// message, toggles the hand and dings. The stage then jumps straight to 10,
					// skipping 5.
					if(lastStepUnblocked >= PlayerInventory.tutorialStage &&
							!middleWheelMoved && middleWheelCounter.moveCounter >= 1) {
						Transform trigger = AddMessageEndTrigger(lastSection);
						MoveToFrontOfPlayer(trigger);
						AddButtonEnable(trigger,middleHand);
						AddDingDing(trigger);
						middleWheelMoved = true;
						SetStage(10);
					}
				} else {
					// The controller flow needs a left move (negative counter), then a counter
					// reset, then a right move (positive counter). Each move swaps which stick
					// prompt is visible.
					if(lastStepUnblocked >= PlayerInventory.tutorialStage) {
						if(!movedLeft && middleWheelCounter.moveCounter < 0) {
							movedLeft = true;
							middleWheelCounter.Reset();
							ouyaLeftPromptStick.gameObject.SetActive(false);
							ouyaRightPromptStick.gameObject.SetActive(true);
						}
						else if(movedLeft && !movedRight && middleWheelCounter.moveCounter > 0) {
							movedRight = true;
							ouyaRightPromptStick.gameObject.SetActive(false);
							Transform trigger = AddMessageEndTrigger(lastSection);
							MoveToFrontOfPlayer(trigger);
							AddDingDing(trigger);
							SetStage(5);
						}
					}
				}
				break;
			case 5:
				// The touch flow never enters stage 5, because touch stage 0 advances to 10.
				if(touchTutorial) {

				} else {
					if(lastStepUnblocked >= PlayerInventory.tutorialStage) {
						if(!movedLeft && middleWheelCounter.moveCounter < 0) {
							movedLeft = true;
							middleWheelCounter.Reset();
							ouyaLeftPrompt.gameObject.SetActive(false);
							ouyaRightPrompt.gameObject.SetActive(true);
						}
						else if(movedLeft && !movedRight && middleWheelCounter.moveCounter > 0) {
							movedRight = true;
							ouyaRightPrompt.gameObject.SetActive(false);
							Transform trigger = AddMessageEndTrigger(lastSection);
							MoveToFrontOfPlayer(trigger);
							AddDingDing(trigger);
							SetStage(10);
						}
					}
				}
				break;
			case 10:
				if(touchTutorial) {
					// The touch flow needs the right wheel first. Its trigger toggles both hand
					// graphics and resets the left counter, so only a later left-wheel move
					// finishes the stage.
					if(lastStepUnblocked >= PlayerInventory.tutorialStage &&
							!rightWheelMoved && rightWheelCounter.moveCounter >= 1) {
						Transform trigger = AddTrigger(lastSection, 0);
						MoveToFrontOfPlayer(trigger);
						AddButtonEnable(trigger,rightHand);
						AddButtonEnable(trigger,leftHand);
						leftWheelCounter.Reset();
						leftWheelMoved = false;
						rightWheelMoved = true;
					}
					if(lastStepUnblocked >= PlayerInventory.tutorialStage &&
							rightWheelMoved && !leftWheelMoved && leftWheelCounter.moveCounter >= 1) {
						Transform trigger = AddMessageEndTrigger(lastSection);
						AddDingDing(trigger);
						MoveToFrontOfPlayer(trigger);
						AddButtonEnable(trigger,leftHand);
						leftWheelMoved = true;
						SetStage(20);
					}
				} else {
					if(lastStepUnblocked >= PlayerInventory.tutorialStage) {
						// The controller flow needs two moves on the left wheel, then two on the
						// right, with the prompt switching between them.
						if(!leftWheelMoved && leftWheelCounter.moveCounter >= 2) {
							leftWheelMoved = true;
							ouyaLeftWheelPrompt.gameObject.SetActive(false);
							ouyaRightWheelPrompt.gameObject.SetActive(true);
							rightWheelMoved = false;
							rightWheelCounter.Reset();
						}
						else if(leftWheelMoved && !rightWheelMoved && rightWheelCounter.moveCounter >= 2) {
							rightWheelMoved = true;
							ouyaRightWheelPrompt.gameObject.SetActive(false);
							Transform trigger = AddMessageEndTrigger(lastSection);
							MoveToFrontOfPlayer(trigger);
							AddDingDing(trigger);
							SetStage(20);
						}
					}
				}
				break;
			case 20:
			case 30:
			case 40:
			case 60:
			case 70:
			case 80:
				// These stages advance once a trigger placed by GenerateSectionMapForTutorial
				// calls SetPassedChunks.
				if(passedChunks) {
					SetStage(PlayerInventory.tutorialStage+10);
				}
				break;
			case 50:
				if(touchTutorial) {
					if(lastStepUnblocked >= PlayerInventory.tutorialStage && doubleTapCounter.doubleTapCounter >= 1) {
						BotTouchInput touch = BotController.instance.GetComponent<BotTouchInput>();
						// Besides a double tap, at least one leg distance must be below 1.8 before
						// the stage counts as done.
						if(touch.leftDist < 1.8f || touch.rightDist < 1.8f) {
							Transform trigger = AddMessageEndTrigger(lastSection);
							AddDingDing(trigger);
							MoveToFrontOfPlayer(trigger);
							SetStage(PlayerInventory.tutorialStage+10);
						}
					}
				} else {
					// The controller flow needs more than one toggle, so at least two.
					if(lastStepUnblocked >= PlayerInventory.tutorialStage && BotDiscreteInputs.toggleCounter > 1) {
						Transform trigger = AddMessageEndTrigger(lastSection);
						AddDingDing(trigger);
						MoveToFrontOfPlayer(trigger);
						SetStage(PlayerInventory.tutorialStage+10);
					}
				}
				break;
			case 90:
				// Reaching stage 90's passed trigger ends the tutorial.
				if(passedChunks) {
					TutorialEnd();
				}
				break;
		}
	}
	
	/// <summary>
	/// Called for each new section with its row count (vert) and column count (hor). It records the
	/// section for Update's end triggers. The first sections of stages 20, 30, 40 and 60 get fixed
	/// maps. Later sections get an empty map plus, once per stage, an end trigger that dings and
	/// calls SetPassedChunks.
	/// </summary>
	public void GenerateSectionMapForTutorial(SectionController sectCtl, int vert, int hor) {
		lastSection = sectCtl;
		switch(PlayerInventory.tutorialStage) {
		case 20:
			switch(sectionsOnCurrentStep) {
			case 0:
				sectCtl.sectionMap = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXX.XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX.XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX.XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX";
				break;
			case 1:
				sectCtl.sectionMap = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX.XXXXXXXXXXX.X.XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX.XXXXXXXXXXXXX.X.XXXXXXXXXXXXXXXXXX";
				break;
			default:
				sectCtl.sectionMap = GetEmptyLines(vert,hor);
				if(!passedChunks && !generatedChunks) {
					Debug.Log ("generated chunks");
					Transform trigger = AddMessageEndTrigger(sectCtl);
					AddButtonMessage(trigger,gameObject,"SetPassedChunks");
					AddDingDing(trigger);
					generatedChunks = true;
				}
				break;
			}
			break;
		case 30:
			switch(sectionsOnCurrentStep) {
			case 0:
				sectCtl.sectionMap = "XXXXXXXXXXXX#XXXXXXXXXXXXXXXXX#XXXXXXXXXXXXXXXXXXXXXX#XXXXXXXXXXXXXXXX#XXXXXXX#XXXXXXX#XXXXXXX#XXXXXXX#XXXXXXX#XXXXXXX#XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX#XXXXXXXXXXXXXXXXXXXX#XXX#XXXXXXXXXXXX#XXXXXXXXXXXXXX";
				break;
			default:
				sectCtl.sectionMap = GetEmptyLines(vert,hor);
				if(!passedChunks && !generatedChunks) {
					Transform trigger = AddMessageEndTrigger(sectCtl);
					AddButtonMessage(trigger,gameObject,"SetPassedChunks");
					AddDingDing(trigger);
					generatedChunks = true;
				}
				break;
			}
			break;
		case 40:
			switch(sectionsOnCurrentStep) {
			case 0:
				sectCtl.sectionMap = "XXXXXXXXXXXXXX##XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX##XXXXXXXXXXXXXXXX##XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX####XXXXXXXXXXXXXXXXXXXXXXXXXX###XXXXXXX";
				break;
			default:
				sectCtl.sectionMap = GetEmptyLines(vert,hor);
				if(!passedChunks && !generatedChunks) {
					Transform trigger = AddMessageEndTrigger(sectCtl);
					AddButtonMessage(trigger,gameObject,"SetPassedChunks");
					AddDingDing(trigger);
					generatedChunks = true;
				}
				break;
			}
			break;
		case 60:
			// At stage 60, sections not using DefaultTheme get an empty map. The decrement cancels
			// the increment at the end, so the scripted maps wait for a DefaultTheme section.
			if(sectCtl.theme != TileGenerator.TileTheme.DefaultTheme) {
				sectCtl.sectionMap = GetEmptyLines(vert,hor);
				sectionsOnCurrentStep --;
			} else {
				switch(sectionsOnCurrentStep) {
				case 0:
					sectCtl.sectionMap = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXO,,,,,,XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXO,,,,,,XXXXXXXXXXXXXX";
					break;
				case 1:
					sectCtl.sectionMap = "XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXO,,,,,,XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXO,,,,,,XXXXXXX";
					break;
				default:
					sectCtl.sectionMap = GetEmptyLines(vert,hor);
					if(!passedChunks && !generatedChunks) {
						Transform trigger = AddMessageEndTrigger(sectCtl);
						AddButtonMessage(trigger,gameObject,"SetPassedChunks");
						AddDingDing(trigger);
						generatedChunks = true;
					}
					break;
				}
			}
			break;
		case 70:
			// The first two sections each get two random scrap formations. One goes in rows 1 to
			// vert-size-15 and the other in rows 15 to vert-size. The integer Random.Range
			// excludes its upper bound. Both are raised one unit.
			sectCtl.sectionMap = GetEmptyLines(vert,hor);
			if(sectionsOnCurrentStep < 2) {
				Transform scrap = TileGenerator.instance.PoolInstantiate(DevoidUtil.RandomPick(TileGenerator.instance.desertTiles.scrapFormations));
				GenericProp prop = scrap.GetComponent<GenericProp>();
				int vPos = UnityEngine.Random.Range(1, vert-prop.verticalSize-15);
				int hPos = UnityEngine.Random.Range(1, hor-prop.horizontalSize);
				scrap.parent = sectCtl.transform;
				scrap.position = sectCtl.transform.position + (vPos * Vector3.forward) + (hPos * Vector3.right) + 1 * Vector3.up;
				
				scrap = TileGenerator.instance.PoolInstantiate(DevoidUtil.RandomPick(TileGenerator.instance.desertTiles.scrapFormations));
				prop = scrap.GetComponent<GenericProp>();
				vPos = UnityEngine.Random.Range(15, vert-prop.verticalSize);
				hPos = UnityEngine.Random.Range(1, hor-prop.horizontalSize);
				scrap.parent = sectCtl.transform;
				scrap.position = sectCtl.transform.position + (vPos * Vector3.forward) + (hPos * Vector3.right) + 1 * Vector3.up;
			} else {
				if(!passedChunks && !generatedChunks) {
					Transform trigger = AddMessageEndTrigger(sectCtl);
					AddButtonMessage(trigger,gameObject,"SetPassedChunks");
					generatedChunks = true;
				}
			}
			break;
		case 80:
			sectCtl.sectionMap = GetEmptyLines(vert,hor);
			// The first two sections each get one magic box in rows 5 to vert-size-15, at the
			// section's x origin.
			if(sectionsOnCurrentStep < 2) {
				Transform magicBox = TileGenerator.instance.PoolInstantiate(TileGenerator.instance.magicBoxPickup);
				GenericProp magicBoxProp = magicBox.GetComponent<GenericProp>();
				int vPos = UnityEngine.Random.Range(5, vert-magicBoxProp.verticalSize-15);
				magicBox.parent = sectCtl.transform;
				magicBox.position = sectCtl.transform.position + (vPos * Vector3.forward) + 0 * Vector3.right + 0 * Vector3.up;
			} else {
				if(!passedChunks && !generatedChunks) {
					Transform trigger = AddMessageEndTrigger(sectCtl);
					AddButtonMessage(trigger,gameObject,"SetPassedChunks");
					generatedChunks = true;
				}
			}
			break;
		case 90:
			sectCtl.sectionMap = GetEmptyLines(vert,hor); 
			// Worked example with vert 40 and playerSpeed 10, so buffer is 80. The label shows at
			// 49, counts 3→2 at 70 and 2→1 at 60, and hides at 80. The message end trigger sits at
			// 10 and SetPassedChunks fires at 12, so TutorialEnd runs before the bot reaches the
			// countdown.
			int buffer = 2*vert;
			switch(sectionsOnCurrentStep) {
				case 0:
					for(int i=1;i<=2;i++) {
						Transform trigger = AddTrigger(sectCtl,buffer - i*playerSpeed);
						AddButtonMessage(trigger,gameObject,"UpdateGetReady");
						Debug.Log ("getReady i="+i+" generated at z="+trigger.position.z);
					}
					Transform trigger2 = AddMessageStartTrigger(sectCtl,buffer - 3.1f*playerSpeed,getReadyLabel);
					Debug.Log ("getReady start generated at z="+trigger2.position.z);

					trigger2 = AddTrigger(sectCtl,12);
					AddButtonMessage(trigger2,gameObject,"SetPassedChunks");
					if(!passedChunks && !generatedChunks) {
						Transform trigger = AddMessageEndTrigger(sectCtl);
						trigger.position += 10*Vector3.forward;
						trigger = AddMessageEndTrigger(sectCtl,getReadyLabel);
						trigger.position += buffer*Vector3.forward;
						Debug.Log ("getReady end generated at z="+trigger.position.z);
						generatedChunks = true;
					}
				break;
			}
			break;
		default:
			sectCtl.sectionMap = GetEmptyLines(vert,hor);
			break;
		}
		
		// The first section of each stage gets a message start trigger in front of the bot: 3
		// units ahead for stages 0 and 5, 10 units ahead otherwise. Stages 0, 5 and 10 also reset
		// the counters their lesson needs.
		switch(PlayerInventory.tutorialStage) {
			case 0:
			case 5:
				if(sectionsOnCurrentStep == 0) {
					Transform trigger = AddMessageStartTrigger(sectCtl,0);
					MoveToFrontOfPlayer(trigger);
					middleWheelCounter.Reset();
					middleWheelMoved = false;
					if(touchTutorial) {
						// The touch flow requires the wheel to be touched and, through
						// useAbsolute, counts movement differently from the controller flow.
						middleWheelCounter.needsTouch = true;
						middleWheelCounter.useAbsolute = true;
					} else {
						middleWheelCounter.needsTouch = false;
						middleWheelCounter.useAbsolute = false;
					}
				}
				break;
			case 10:
				if(sectionsOnCurrentStep == 0) {
					Transform trigger = AddMessageStartTrigger(sectCtl,10);
					MoveToFrontOfPlayer(trigger,10);
					leftWheelCounter.Reset();
					rightWheelCounter.Reset();
					leftWheelMoved = false;
					rightWheelMoved = false;
					if(touchTutorial) {
						leftWheelCounter.needsTouch = true;
						rightWheelCounter.needsTouch = true;
					} else {
						leftWheelCounter.needsTouch = false;
						rightWheelCounter.needsTouch = false;
					}
				}
				break;
			case 20:
			case 30:
			case 40:
			case 50:
			case 60:
			case 70:
			case 80:
			case 90:
				if(sectionsOnCurrentStep == 0) {
					Transform trigger = AddMessageStartTrigger(sectCtl,0);
					MoveToFrontOfPlayer(trigger,10);
				}
				break;
		}
		
		sectionsOnCurrentStep ++;
	}

	/// <summary>
	/// Setting -1 stops every Update case and message update. The state is then saved and read
	/// back.
	/// </summary>
	void TutorialEnd () {
		PlayerInventory.tutorialStage = -1;
		PlayerInventory.Save();
		PlayerInventory.Load();
	}

	/// <summary>
	/// Builds vert × hor copies of the same filler character that the scripted maps mostly use. For
	/// example, 3 rows by 4 columns gives 12 characters.
	/// </summary>
	string GetEmptyLines(int vert, int hor) {
		string result = string.Empty;
		for(int v=0; v<vert; v++) {
			for(int h=0; h<hor; h++) {
				result += "X";
			}
		}
		return result;
	}

}
