/*
 * Polls one or more configurable key sets each frame and calls the matching BotDiscreteInputs
 * command for every action pressed that frame. Each binding is either a Unity key name checked
 * with Input.GetKeyDown, or a joystick axis entry that counts as pressed on the frame the axis
 * crosses 0.3 in its direction. UpdateSecondary separately raises SessionController menu flags
 * from fixed keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotKeyboardInput : BotInputBase
{
	[System.Serializable]
	public class Keys
	{
		public string name = "Keyboard";
		/// <summary>
		/// Update skips a set whose enabled is off, or one marked editorOnly when running outside
		/// the editor.
		/// </summary>
		public bool enabled = true;
		public bool editorOnly;
		
		/// <summary>
		/// Each action accepts several bindings; any one of them fires it.
		/// </summary>
		public string[] LWheelLeft = new string[] { "a" };
		public string[] LWheelRight = new string[] { "s" };
		public string[] RWheelLeft = new string[] { "k" };
		public string[] RWheelRight = new string[] { "l" };
		public string[] BotLeft = new string[] { "left" };
		public string[] BotRight = new string[] { "right" };
		public string[] ToggleLWheel = new string[] { "z" };
		public string[] ToggleRWheel = new string[] { "x" };
		public string[] ToggleBothWheels = new string[] { "d" };
		public string[] Jump = new string[] { "space" };
	}

	public BotKeyboardInput.Keys[] keysets;
	/// <summary>
	/// Axis bindings currently past their threshold, so a held axis fires only once until it is
	/// released.
	/// </summary>
	HashSet<string> heldAxes = new HashSet<string>();

	public override void UpdateSecondary()
	{
		// This method only sets flags true and never clears them. Escape counts as both back and
		// pause.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SessionController.instance.secondaryInputs.menuBackDown = true;
			SessionController.instance.secondaryInputs.pauseDown = true;
		}
		
		if (Input.GetKeyDown(KeyCode.Y))
		{
			SessionController.instance.secondaryInputs.pulldownMenuDown = true;
			SessionController.instance.secondaryInputs.magicBoxSellDown = true;
		}
		
		if (Input.GetKeyDown(KeyCode.Return))
		{
			SessionController.instance.secondaryInputs.beginDown = true;
			SessionController.instance.secondaryInputs.magicBoxSelectDown = true;
			SessionController.instance.secondaryInputs.menuConfirmDown = true;
		}
	}

	private bool GetAnyPressed(string[] keys)
	{
		// Returns at the first binding that fires, so later axis bindings in the same array are
		// not re-checked that frame.
		foreach (var key in keys)
		{
			// Axis entries are read by position: char 14 is the sign and the rest is the axis
			// number. For example, "joystick axis -2" reads axis "joystick axis 2" and is held
			// below -0.3; any other sign char never holds.
			if (key[0] == 'j' && key.StartsWith("joystick axis"))
			{
				var dir = key[14];
				int axisIndex = int.Parse(key.Substring(15));
				
				var val = Input.GetAxis("joystick axis " + axisIndex);
				var held = false;
				if (dir == '-')
				{
					if (val < -0.3f)
						held = true;
				}
				else if (dir == '+')
				{
					if (val > 0.3f)
						held = true;
				}
				
				// pressed only on the frame the axis goes past its threshold, as a key
				if (!held)
					heldAxes.Remove(key);
				else if (heldAxes.Add(key))
					return true;
				
				continue;
			}

			if (Input.GetKeyDown(key))
				return true;
		}
		
		return false;	
	}

	void Update()
	{
		// Several actions and several key sets can fire in one frame; they run in the order
		// listed.
		foreach (Keys keyset in keysets)
		{
			if (!keyset.enabled)
				continue;
			
			if (keyset.editorOnly && !Application.isEditor)
				continue;
			
			if (GetAnyPressed(keyset.LWheelLeft))
			{
				BotDiscreteInputs.instance.MoveLeftWheelToTheLeft();
			}
			if (GetAnyPressed(keyset.LWheelRight))
			{
				BotDiscreteInputs.instance.MoveLeftWheelToTheRight();
			}
			if (GetAnyPressed(keyset.RWheelLeft))
			{
				BotDiscreteInputs.instance.MoveRightWheelToTheLeft();
			}
			if (GetAnyPressed(keyset.RWheelRight))
			{
				BotDiscreteInputs.instance.MoveRightWheelToTheRight();
			}
			if (GetAnyPressed(keyset.BotLeft))
			{
				BotDiscreteInputs.instance.MoveBotToTheLeft();
			}
			if (GetAnyPressed(keyset.BotRight))
			{
				BotDiscreteInputs.instance.MoveBotToTheRight();
			}
			if (GetAnyPressed(keyset.ToggleLWheel))
			{
				BotDiscreteInputs.instance.ToggleLeftWheel();
			}
			if (GetAnyPressed(keyset.ToggleRWheel))
			{
				BotDiscreteInputs.instance.ToggleRightWheel();
			}
			if (GetAnyPressed(keyset.ToggleBothWheels))
			{
				BotDiscreteInputs.instance.ToggleBothWheels();
			}
			if (GetAnyPressed(keyset.Jump))
			{
				BotDiscreteInputs.instance.Jump();
			}
		}
	}
	
	class AxisCheck
	{
		string name;
		float sign;
	}
}
