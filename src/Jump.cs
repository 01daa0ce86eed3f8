/*
 * Drives the jump button, fuel gauge and spinning cogs of the bot's jump decoration. OnEnable
 * registers the static instance, records the gauge's base height and adds the jump phases into one
 * total time. SessionStart resets the button and gauge from the bot's jump count and, if equipped,
 * waits for the start utility buttons to hide before revealing the HUD button. StartJump and
 * EndJump set the jumping flag. Update uses that flag to spin the cogs up or down and to drain the
 * gauge, and it also disables the button while the bot is nearly stopped.
 */
using UnityEngine;
using System.Collections;

public class Jump : BotDecoration {
	
	public static Jump instance;
	
	public UIButton jumpButton;
	public Transform fuelMeter;
	public Transform hudButton;
	
	[System.Serializable]
	public class _Cog{
		public Transform transform;
		public Vector3 axis = Vector3.forward;
		public float speed = 50;
		public float acceleration = 30;
		public float drag = 50;
		
		[HideInInspector]
		public float currentSpeed = 0f;
	}
	public _Cog[] cogs;
	
	/// <summary>
	/// Gauge height that stands for one jump; SetFuel multiplies it by the jump count.
	/// </summary>
	private float fuelScaleReference;
	
	public bool jumping = false;
	private float totalJumpTime = 0f;
	private float currentJumpTime = 0f;
	
	private bool disabledButton = false;
	
	public UtilityButtons startUtilityButtons;

	public override void Activate(){}
	
	public override void Deactivate(){}
	
	public override void Revert(){}
	
	void OnEnable(){
		instance = this;
		fuelScaleReference = fuelMeter.localScale.y;
		// Sum of up, down and hover times; the gauge drains one jump's worth over this span.
		totalJumpTime = BotController.instance.jumpingParams.upTime + BotController.instance.jumpingParams.downTime + BotController.instance.jumpingParams.hoverTime;
	}
	
	public override void Reset(){
		
		if(BotController.instance.jumps > 0){
			jumpButton.isEnabled = true;
		}else{
			jumpButton.isEnabled = false;
		}
		
		// Clears the stopped-bot flag after two seconds, so Update can disable the button again if
		// the bot is still standing still.
		DevoidUtil.InvokeLater(this,2f,delegate() {
			disabledButton = false;	
		});
		
		SetFuel(BotController.instance.jumps);
		
	}
	
	private void SetFuel(float val){
		Vector3 scale = fuelMeter.localScale;
		// With a reference of 0.5 and 3 jumps the y scale becomes 1.5; fractional values show
		// partial fuel during a jump.
		scale.y = fuelScaleReference * (val);
		fuelMeter.localScale = scale;
	}
	
	public void SessionStart(){
		if(!enabled) return;
		
		Reset();
		
		if(equipped){
			StartCoroutine(ShowJumpButtonsCR());
		}
	}
	void SessionEnd(){
		if(!enabled) return;
		
		if(equipped){
			hudButton.SendMessage("OnPress",true);
		}
	}
	
	IEnumerator ShowJumpButtonsCR(){
		
		yield return new WaitForSeconds(0.1f);
		
		// Holds off until the start utility buttons are hidden and tutorialStage is -1, checking
		// once per frame.
		while(!startUtilityButtons.hidden || PlayerInventory.tutorialStage != -1){
			yield return null;
		}
		
		hudButton.SendMessage("OnClick");
		hudButton.BroadcastMessage("OnHover",false);
	}
	
	public void StartJump(){
		jumpButton.isEnabled = false;
		
		jumping = true;
		currentJumpTime = 0f;
	}
	public void EndJump(){
		
		if(BotController.instance.jumps > 0) // lives would've hit 0 already
			jumpButton.isEnabled = true;
		
		jumping = false;
	}
	
	void Update(){
		
		// Disabling happens below 0.001 but re-enabling needs more than 0.01, so speed hovering
		// near zero doesn't flip the button every frame; re-enabling also needs a jump left.
		if(!disabledButton && BotController.instance.speed < 0.001f){
			jumpButton.isEnabled = false;
			disabledButton = true;
		}else if(disabledButton && BotController.instance.speed > 0.01f && BotController.instance.jumps > 0){
			jumpButton.isEnabled = true;
			disabledButton = false;
		}
		
		foreach(_Cog c in cogs){
			
			if(jumping){
				if(c.speed > 0){
					// While jumping, each cog spins toward its signed target speed at acceleration
					// per second; otherwise it winds down at drag per second. A negative speed is
					// clamped between speed and 0, so it turns the other way.
					c.currentSpeed = Mathf.Clamp(c.currentSpeed + c.acceleration * Time.deltaTime,0f,c.speed);
				}else if(c.speed < 0){
					c.currentSpeed = Mathf.Clamp(c.currentSpeed - c.acceleration * Time.deltaTime,c.speed,0f);
				}
			}else{
				
				if(c.speed > 0){
					c.currentSpeed = Mathf.Clamp(c.currentSpeed - c.drag * Time.deltaTime,0f,c.speed);
				}else if(c.speed < 0){
					c.currentSpeed = Mathf.Clamp(c.currentSpeed + c.drag * Time.deltaTime,c.speed,0f);
				}
			}
			
			// Rotation is skipped once a cog has effectively stopped.
			if(!Mathf.Approximately(c.currentSpeed,0f)){
				c.transform.Rotate(c.axis,c.currentSpeed * Time.deltaTime);
			}
		}
		
		if(jumping){
			currentJumpTime+=Time.deltaTime;
			// The gauge falls linearly over the jump: with 2 jumps and a total time of 1.5, after
			// 0.75 seconds it shows 1.5 jumps' worth.
			SetFuel(BotController.instance.jumps - (currentJumpTime / totalJumpTime));
		}
		
	}
	
}
