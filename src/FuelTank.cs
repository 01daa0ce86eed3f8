/*
 * A bot decoration that only carries a fuel amount; its activate, deactivate and revert overrides
 * do nothing.
 */
using UnityEngine;

public class FuelTank : BotDecoration {

	public int fuelToGive = 2;
	
	public override void Activate(){}
	
	public override void Deactivate(){}
	
	public override void Revert(){}
}
