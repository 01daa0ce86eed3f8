/*
 * Runs a speed boost at the start of a session. SessionStart closes the bot's legs, and
 * SessionStartFinal saves the current speed, makes the bot invulnerable, disables input and turns
 * on effects. Update then raises the speed toward boostSpeed until the bot's distance reaches
 * distance. At that point it restores the saved speed and input, blinks the bot, ends the starting
 * shake and plays a closing one. Both session handlers do nothing while the component is disabled,
 * and no boost starts during the tutorial.
 */
using UnityEngine;

public class Boost : Utility {

	public int distance = 100;
	public float boostSpeed = 30f;
	public float boostAcceleration = 30f;
	
	public Renderer[] effects;
	public Shaker.ShakeParams shakeParamsStart;
	public Shaker.ShakeParams shakeParamsEnd;
	
	bool boosting = false;
	/// <summary>
	/// Speed from before the boost, put back when it ends.
	/// </summary>
	float oldSpeed = 0;
	Shaker.WorkingShake shake;
	public bool isBoosting{ get{ return boosting; } }
	
	void SessionStart(){
		if(!enabled) return;
		
		NGUITools.FindInParents<BotController>(gameObject).SendMessage("CloseLegs");
	}
	
	void SessionStartFinal(){
		if(!enabled) return;
		
		if(PlayerInventory.tutorialEnabled) return;
		
		oldSpeed = BotController.instance.speed;
		BotController.instance.invulnerable = true;
		BotController.instance.inputEnabled = false;
		boosting = true;
		
		shake = Shaker.StartShake(this,shakeParamsStart);
		foreach(Renderer r in effects){
			r.enabled = true;
		}
		
		SoundTable.PlaySound("boost");
	}
	
	void Update(){
		
		if(boosting){
			
			// Speed rises by boostAcceleration once per frame rather than per second, and it can
			// overshoot: from 20, with both values at 30, it jumps to 50.
			if(BotController.instance.speed < boostSpeed){
				BotController.instance.speed += boostAcceleration;
			}
			
			// The end check runs every frame, whether or not the target speed has been reached.
			if(BotController.instance.distance >= distance){
				
				boosting = false;
				BotController.instance.speed = oldSpeed;
				BotController.instance.inputEnabled = true;
				BotController.instance.Blink(1.2f);
				
				shake.shouldEndShake = true;
				foreach(Renderer r in effects){
					r.enabled = false;
				}
				
				Shaker.Shake(this,shakeParamsEnd);
			}
		}
		
	}
}
