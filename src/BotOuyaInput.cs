/*
 * Holds stick-to-edge converters for named Unity input axes, along with the wheel references and
 * analog movement settings for the bot.
 */
using UnityEngine;

public class BotOuyaInput : BotInputBase
{
	/// <summary>
	/// The same hysteresis state machine as DiscreteAxis in BotMOGAInput, but it reads its own
	/// value from Input.GetAxis. The name given at construction must exist in the input settings.
	/// </summary>
	public class DiscreteAxis
	{
		public string name;
		public int lastDir;
		public bool negDown;
		public bool posDown;
		public bool negUp;
		public bool posUp;
		
		public DiscreteAxis(string name)
		{
			this.name = name;
		}
		
		public void Update()
		{
			var val = Input.GetAxis(name);
			negDown = negUp = false;
			posDown = posUp = false;
			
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
	/// These static thresholds are separate from the ones in BotMOGAInput, so changing one class's
	/// values leaves the other's unchanged.
	/// </summary>
	public static float deadzoneForAxisDown = 0.6f;
	public static float deadzoneForAxisUp = 0.5f;
	
	DiscreteAxis lx;
	DiscreteAxis ly;
	DiscreteAxis rx;
	DiscreteAxis ry;
	
	Transform bot;
	Transform leftWheel;
	Transform rightWheel;
	BotTouchInput touchInput;
	
	public bool useAnalogMovement = true;
	public float analogSpeed = 5f;
}
