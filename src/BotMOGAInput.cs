/*
 * Feeds a MOGA controller into the bot and the session menus. The callbacks AxisMoved and
 * ButtonMoved store the latest stick values and queue pressed buttons, and ButtonMoved also calls
 * bot commands at once. UpdateSecondary turns the stored values and the queue into
 * SessionController flags, then empties the queue. Update slides the three wheel transforms
 * continuously from the stronger X stick. A BotDiscreteInputs and a BotTouchInput must sit on the
 * same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotMOGAInput : BotInputBase, MOGAController.IAxisEventReceiver, MOGAController.IButtonEventReceiver
{
	Transform bot;
	Transform leftWheel;
	Transform rightWheel;
	BotTouchInput touchInput;

	int lastX = 0;
	
	void Awake()
	{
		// Caches the three reference transforms that Update moves directly, without the grid
		// snappers.
		bot = GetComponent<BotDiscreteInputs>().middleWheel.referencePoint;
		leftWheel = GetComponent<BotDiscreteInputs>().leftWheel.referencePoint;
		rightWheel = GetComponent<BotDiscreteInputs>().rightWheel.referencePoint;
		touchInput = GetComponent<BotTouchInput>();
		
		lx = new DiscreteAxis();
		ly = new DiscreteAxis();
		
		pendingButtons = new List<MOGAController.MOGAButtons>();
		
		// Registers for callbacks; AxisMoved and ButtonMoved are then invoked by MOGAController.
		MOGAController.AddButtonListener(this);
		MOGAController.AddAxisListener(this);
	}

	float currentLXValue = 0f;
	float currentLYValue = 0f;
	float currentRXValue = 0f;
	float currentRYValue = 0f;

	/// <summary>
	/// Returns whichever value has the larger magnitude; on a tie b wins, so (0.4, -0.4) gives
	/// -0.4.
	/// </summary>
	float selectMax(float a, float b)
	{
		if (Mathf.Abs(a) > Mathf.Abs(b))
			return a;
		else
			return b;
	}

	List<MOGAController.MOGAButtons> pendingButtons;

	public override void UpdateSecondary()
	{
		// Rotation uses whichever stick is pushed further on each axis, with the Y sign flipped.
		// For example, left Y 0.2 and right Y -0.7 give 0.7.
		float rx = Mathf.Abs(currentLXValue) > Mathf.Abs(currentRXValue) ? currentLXValue : currentRXValue;
		float ry = Mathf.Abs(currentLYValue) > Mathf.Abs(currentRYValue) ? -currentLYValue : -currentRYValue;
		SessionController.instance.secondaryInputs.magicBoxRotateX = rx;
		SessionController.instance.secondaryInputs.magicBoxRotateY = ry;
		
		// The left stick also acts as menu arrows through DiscreteAxis edges; positive Y maps to
		// down and negative Y to up.
		lx.Update(currentLXValue);
		ly.Update(currentLYValue);
		
		if (lx.negDown)
		{
			SessionController.instance.secondaryInputs.menuLeftDown = true;
		}
		else if (lx.posDown)
		{
			SessionController.instance.secondaryInputs.menuRightDown = true;
		}
		
		if (ly.posDown)
		{
			SessionController.instance.secondaryInputs.menuDownDown = true;
		}
		else if (ly.negDown)
		{
			SessionController.instance.secondaryInputs.menuUpDown = true;
		}
		
		// Each queued press becomes a one-shot session flag; A and Y each raise several flags at
		// once.
		for (int i = 0; i < pendingButtons.Count; i++)
		{
			var button = pendingButtons[i];
			switch (button)
			{
			case MOGAController.MOGAButtons.KEYCODE_BUTTON_A:
				SessionController.instance.secondaryInputs.magicBoxSelectDown = true;
				SessionController.instance.secondaryInputs.menuConfirmDown = true;
				SessionController.instance.secondaryInputs.beginDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_BUTTON_Y:
				SessionController.instance.secondaryInputs.magicBoxSellDown = true;
				SessionController.instance.secondaryInputs.pulldownMenuDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_DPAD_LEFT:
				SessionController.instance.secondaryInputs.menuLeftDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_DPAD_RIGHT:
				SessionController.instance.secondaryInputs.menuRightDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_DPAD_DOWN:
				SessionController.instance.secondaryInputs.menuDownDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_DPAD_UP:
				SessionController.instance.secondaryInputs.menuUpDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_BUTTON_B:
				SessionController.instance.secondaryInputs.menuBackDown = true;
				break;
			
			case MOGAController.MOGAButtons.KEYCODE_BUTTON_START:
				SessionController.instance.secondaryInputs.pauseDown = true;
				break;
			}
		}
		
		// Emptied after processing so each press is reported only once.
		pendingButtons.Clear();
	}

	/// <summary>
	/// Stores raw values only; any other axis id is ignored.
	/// </summary>
	public void AxisMoved(int axis, float value)
	{
		if (axis == MOGAController.AXIS_X)
		{
			currentLXValue = value;
		}
		else if (axis == MOGAController.AXIS_Y)
		{
			currentLYValue = value;
		}
		else if (axis == MOGAController.AXIS_Z)
		{
			currentRXValue = value;
		}
		else if (axis == MOGAController.AXIS_RZ)
		{
			currentRYValue = value;
		}
	}

	public void ButtonMoved(MOGAController.MOGAButtons button, int action)
	{
		// Queued before the enabled check, so menu flags still reach UpdateSecondary while this
		// component is disabled; the bot commands below run only when it is enabled.
		if (action == MOGAController.ACTION_DOWN)
			pendingButtons.Add(button);
		
		if (!enabled)
			return;

		if (action == MOGAController.ACTION_DOWN)
		{
			pendingButtons.Add(button);
			
			switch (button)
			{
				case MOGAController.MOGAButtons.KEYCODE_BUTTON_A:
					// A toggles both wheels only when UICamera has no active selected object.
					if (UICamera.selectedObject == null || !UICamera.selectedObject.active)
						BotDiscreteInputs.instance.ToggleBothWheels();
					break;

				case MOGAController.MOGAButtons.KEYCODE_BUTTON_X:
					BotDiscreteInputs.instance.ToggleLeftWheel();
					break;

				case MOGAController.MOGAButtons.KEYCODE_BUTTON_Y:
					BotDiscreteInputs.instance.Jump();
					break;

				case MOGAController.MOGAButtons.KEYCODE_BUTTON_B:
					BotDiscreteInputs.instance.ToggleRightWheel();
					break;
			}
			
			// The button layout depends on the connected model. For ACTION_VERSION_MOGA, L1 and R1
			// move the bot. Otherwise L1 and R1 toggle the wheels, and L2, R2 or the d-pad move
			// the bot.
			if (MOGAController.isConnected && MOGAController.connectedModel == MOGAController.ACTION_VERSION_MOGA)
			{
				switch (button)
				{
					case MOGAController.MOGAButtons.KEYCODE_BUTTON_L1:
						BotDiscreteInputs.instance.MoveBotToTheLeft();
						break;

					case MOGAController.MOGAButtons.KEYCODE_BUTTON_R1:
						BotDiscreteInputs.instance.MoveBotToTheRight();
						break;
				}
			}
			else
			{
				switch (button)
				{
					case MOGAController.MOGAButtons.KEYCODE_BUTTON_L1:
						BotDiscreteInputs.instance.ToggleLeftWheel();
						break;

					case MOGAController.MOGAButtons.KEYCODE_BUTTON_R1:
						BotDiscreteInputs.instance.ToggleRightWheel();
						break;

					case MOGAController.MOGAButtons.KEYCODE_BUTTON_L2:
					case MOGAController.MOGAButtons.KEYCODE_DPAD_LEFT:
						BotDiscreteInputs.instance.MoveBotToTheLeft();
						break;

					case MOGAController.MOGAButtons.KEYCODE_BUTTON_R2:
					case MOGAController.MOGAButtons.KEYCODE_DPAD_RIGHT:
						BotDiscreteInputs.instance.MoveBotToTheRight();
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Turns a continuous axis into edge events with hysteresis: it enters a direction past 0.6 and
	/// leaves only once back inside 0.5. Each flag is true only for the Update call that made the
	/// change.
	/// </summary>
	public class DiscreteAxis
	{
		public int lastDir;
		public bool negDown;
		public bool posDown;
		public bool negUp;
		public bool posUp;
		
		public void Update(float val)
		{
			negDown = negUp = false;
			posDown = posUp = false;
			
			// Three passes let one call cross from one side to the other. For example, from
			// lastDir 1 with val -0.8, pass one sets posUp and returns to 0, pass two sets negDown
			// and -1, and pass three holds.
			for (int i = 0; i < 3; i++)
			{
				switch (lastDir)
				{
					case -1:
						if (val > -deadzoneForAxisUp)
						{
							lastDir = 0;
							negUp = true;
						}
						break;
					
					case 0:
						if (val < -deadzoneForAxisDown)
						{
							lastDir = -1;
							negDown = true;
						}
						else if (val > deadzoneForAxisDown)
						{
							lastDir = 1;
							posDown = true;
						}
						break;
					
					case 1:
						if (val < deadzoneForAxisUp)
						{
							lastDir = 0;
							posUp = true;
						}
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Shared by every DiscreteAxis here. Down must exceed Up, or a value between them flips the
	/// state on every pass.
	/// </summary>
	public static float deadzoneForAxisDown = 0.6f;
	public static float deadzoneForAxisUp = 0.5f;
	
	DiscreteAxis lx;
	DiscreteAxis ly;

	void Update()
	{
		// Analog movement runs only while a controller is connected by either route; otherwise
		// autoSnap keeps its last value.
		if (!MOGAController.isConnected && !MOGAController.isConnectedAsHID)
		{
			return;
		}
	
		float val = selectMax(currentLXValue, currentRXValue);
		// The curve sign*|v|^1.8 softens small deflections: 0.5 becomes about 0.29 while 1 stays
		// 1. The 0.01 cutoff below matches a raw deflection of about 0.08.
		val = Mathf.Sign(val) * Mathf.Pow(Mathf.Abs(val), 1.8f);
	
		if (Mathf.Abs(val) < 0.01f || !useAnalogMovement)
		{
			// With negligible input, or analog movement off, autoSnap is set true; it is set false
			// while the stick drives the wheels.
			touchInput.autoSnap = true;
		}
		else
		{
			touchInput.autoSnap = false;
			Vector3 botPos = bot.position;
			Vector3 leftWheelPos = leftWheel.position;
			Vector3 rightWheelPos = rightWheel.position;

			// All three transforms move by the same amount. For example, val 1, speed 5 and a 0.02
			// s frame give 0.1 world units.
			botPos.x += val * analogSpeed * Time.deltaTime;
			leftWheelPos.x += val * analogSpeed * Time.deltaTime;
			rightWheelPos.x += val * analogSpeed * Time.deltaTime;
			
			// The middle wheel is clamped first because the outer clamps depend on it. The outer
			// wheels stay 0.85 from the middle, wider than the 0.65 minimum in BotDiscreteInputs,
			// so its LateUpdate does not push them.
			botPos.x = Mathf.Clamp(botPos.x, 1f, 5f);
			leftWheelPos.x = Mathf.Clamp(leftWheelPos.x, 0f, botPos.x - 0.85f);
			rightWheelPos.x = Mathf.Clamp(rightWheelPos.x, botPos.x + 0.85f, 6f);
			
			bot.position = botPos;
			leftWheel.position = leftWheelPos;
			rightWheel.position = rightWheelPos;
		}
	}
	
	public bool useAnalogMovement = true;
	public float analogSpeed = 5f;
}
