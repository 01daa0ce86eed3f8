/*
 * Runs the bot itself. While running, it accelerates, moves the bot base along z, counts wheels
 * over holes, and turns two or more into a hit. Jumps play as a coroutine. Each wheel is linked to
 * the matching BotAnatomy leg, so hole hits and landings can call PerturbLeg, and BotAnatomy reads
 * speed back to spin the wheels. TakeHit either spends a life and starts a blink that sets
 * invulnerable, or ends the game once lives reach zero. Pickups, critter kills and inventory
 * resets are handled here too, and secondary input read in Update is cleared in LateUpdate.
 */
using UnityEngine;
using System.Collections;

public class BotController : MonoBehaviour {
	
	//Singleton
	public static BotController instance;
	
	[System.Serializable]
	public class Wheel
	{
		public HoleDetector holeDetector;
		
		[HideInInspector]
		public BotAnatomy.Leg leg;
	}
	
	[System.Serializable]
	public class Jumping
	{
		public float height = 2;
		public float upTime = .5f;
		public AnimationCurve hoverCurve;
		public float hoverTime;
		public float downTime = .3f;
		public AnimationCurve downCurve;
		public AnimationCurve upCurve;
		public Transform[] thrusters;
		
		public VolumeControl sound;
	}
	
	/// <summary>
	/// Setting toggles all five input components; getting is true if any one of them is enabled.
	/// </summary>
	public bool inputEnabled
	{
		set
		{
			GetComponent<BotTouchInput>().enabled  = value;
			GetComponent<BotDiscreteInputs>().enabled = value;
			GetComponent<BotKeyboardInput>().enabled = value;
			GetComponent<BotOuyaInput>().enabled = value;
			GetComponent<BotMOGAInput>().enabled = value;
		}
		get
		{
			return GetComponent<BotTouchInput>().enabled 
				|| GetComponent<BotDiscreteInputs>().enabled
				|| GetComponent<BotKeyboardInput>().enabled
				|| GetComponent<BotOuyaInput>().enabled
				|| GetComponent<BotMOGAInput>().enabled;
		}
	}
	
	public bool isBoosting
	{
		get
		{
			// Boosting counts only while the decoration with this key exists and reports that it
			// is boosting.
			Boost b = PlayerInventory.FindDecoration(this, "Boost_300m") as Boost;
			if (!b) return false;
			return b.isBoosting;
		}
	}
	
	public ParticleSystem deathParticles;
	
	public Jumping jumpingParams;
	
	public float speed = 0.1f; //unity units per second
	public float acceleration = 0.1f;
	public float maxSpeed = 5f;
	
	public float recoverSpeedHit = 0.5f;
	public float recoverAcceleration = 8f;
	
	public bool running = true;
	
	/// <summary>
	/// -1 keeps the recovery branch off until LoseLife sets a target.
	/// </summary>
	float targetRecoverSpeed = -1f;
	
	public float distance;
	public float runningTime;
	public int lives = 3;
	public int jumps = 3;
	
	public int scrapMetal;
	
	public int crittersKilled;
	public Shaker.ShakeParams hitShakeParams;
	
	public bool jumping = false;
	public bool invulnerable = false;
	public bool dead = false;
	
	public bool lagCamera;
	Vector3 laggedPosition;
	Vector3 cameraOffset;
	
	public Wheel leftWheel;
	public Wheel middleWheel;
	public Wheel rightWheel;
	
	public Transform botBase;
	
	Wheel[] wheels;
	
	BotAnatomy anatomy;
	
	void OnEnable()
	{
		instance = this;
	
		anatomy = GetComponent<BotAnatomy>();
		
		wheels = new Wheel[3];
		wheels[0] = leftWheel;
		wheels[1] = middleWheel;
		wheels[2] = rightWheel;
		
		// Needs BotAnatomy on the same object with its legs assigned; both components share these
		// Leg objects and their perturbation state.
		leftWheel.leg = anatomy.leftLeg;
		middleWheel.leg = anatomy.middleLeg;
		rightWheel.leg = anatomy.rightLeg;
		
		if (!botBase)
			botBase = transform.parent;
		
		// Input is switched off through DevoidUtil.InvokeLater rather than directly here.
		DevoidUtil.InvokeLater(this, null, 
		delegate()
		{
			inputEnabled = false;
		});
	}
	
	void Start()
	{
		laggedPosition = botBase.position;
	}
	
	void SessionStartFinal()
	{
		cameraOffset = Camera.main.transform.position - botBase.position;
	}
	
	public void ResetInventory()
	{
		// Lives and jumps reload from the inventory, every decoration is reset and every utility
		// disabled.
		lives = PlayerInventory.lives;
		jumps = PlayerInventory.fuel;
		
		foreach(var dec in decorations)
		{
			dec.Reset();
		}
		
		foreach(var ut in utilities)
		{
			ut.enabled = false;
		}
	}
	
	public BotDecoration[] decorations
	{
		get { return GetComponentsInChildren<BotDecoration>(); }
	}
	
	public Utility[] utilities
	{
		get { return GetComponentsInChildren<Utility>(); }
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (running)
		{
			runningTime += Time.deltaTime;
		
			if (!dead)
			{
				// After a hit, speed climbs at recoverAcceleration back to its pre-hit value: 4
				// halved to 2 at rate 8 recovers in about 0.25 s. Normal acceleration then
				// resumes, but only outside the tutorial (stage -1) and below maxSpeed.
				if (speed < targetRecoverSpeed)
				{
					speed += recoverAcceleration * Time.deltaTime;
				}
				else if (speed < maxSpeed && PlayerInventory.tutorialStage == -1)
				{
					speed += acceleration * Time.deltaTime;
				}
			}
			
		
			distance += speed * Time.deltaTime;
			// Distance and position advance by the same step, so distance tracks travel along z
			// while running.
			botBase.position += Vector3.forward * (speed * Time.deltaTime);
		}
		
		laggedPosition = Vector3.Lerp(laggedPosition, botBase.position, 10f * Time.deltaTime);
		
		if (!jumping && !invulnerable && !dead)
		{
			// One wheel over a hole is tolerated and two or more cost a hit; the check is skipped
			// while jumping, invulnerable or dead.
			int nOfBadWheels = CheckWheelPositions();
			
			if (nOfBadWheels == 1)
			{
				//Warning!
			}
			else if (nOfBadWheels >= 2)
			{
				TakeHit();
			}
		}
		
		audio.enabled = running && !dead;
		
		//Update input over time
		BotInputBase[] inputs = GetComponents<BotInputBase>();
		// Inputs read secondary input here, and LateUpdate then clears it, so each entry lives one
		// frame.
		foreach(BotInputBase input in inputs)
		{
			input.UpdateSecondary();
		}
	}
	
	void LateUpdate()
	{
		//At this point, no secondary input was handled,
		//so we erase all of them
		SessionController.instance.secondaryInputs.Clear();
	}
	
	public void DoJump()
	{
		// Only one jump at a time, only with fuel left, and only with the jump item equipped.
		if (jumping || jumps <= 0) return;
		if (!Jump.instance.equipped) return;
		
		StartCoroutine(JumpCR());
	}
	
	public IEnumerator JumpCR()
	{
		Jump.instance.StartJump();
		
		jumping = true;
		
		float startZ = transform.position.z;
		float basePos = transform.position.y;
		// The peak is height units above the y the jump starts from.
		float destPos = basePos + jumpingParams.height;
		
		foreach(Transform thruster in jumpingParams.thrusters)
		{
			thruster.renderer.enabled = true;
		}
		
		jumpingParams.sound.sourcesToConsider[0].enabled = true;
		jumpingParams.sound.sourcesToConsider[0].Play();
		
		jumpingParams.sound.SetVolume(1f);
		
		//Up
		float time = 0f;
		// Each phase sets y from CurveLerp at time / duration and waits a frame; time advances
		// after the write, so the last write lands just before t reaches 1.
		while(time < jumpingParams.upTime)
		{
			float t = time / jumpingParams.upTime;
			float curY = DevoidUtil.CurveLerp(basePos, destPos, t, jumpingParams.upCurve, true);
			Vector3 pos = transform.position;
			pos.y = curY;
			transform.position = pos;
			time += Time.deltaTime;
			yield return null;
		}
		
		//Hover
		time = 0f;
		// Hover drifts up to 0.2 above the peak and stops early if the bot dies; the descent
		// starts from the peak itself.
		while(time < jumpingParams.hoverTime && !dead)
		{
			float t = time / jumpingParams.hoverTime;
			float curY = DevoidUtil.CurveLerp(destPos, destPos + 0.2f, t, jumpingParams.hoverCurve, true);
			Vector3 pos = transform.position;
			pos.y = curY;
			transform.position = pos;
			time += Time.deltaTime;
			yield return null;
		}
		
		jumpingParams.sound.SetVolume(0f);
		
		//Keep AudioSource enabled in case it's reenabled
		DevoidUtil.InvokeLater(this, 2f, 
		delegate()
		{
			if (!jumping)
			{
				jumpingParams.sound.sourcesToConsider[0].enabled = false;
			}
		});
		
		//Down
		time = 0f;
		while(time < jumpingParams.downTime)
		{
			float t = time / jumpingParams.downTime;
			float curY = DevoidUtil.CurveLerp(destPos, basePos, t, jumpingParams.downCurve, true);
			Vector3 pos = transform.position;
			pos.y = curY;
			transform.position = pos;
			time += Time.deltaTime;
			yield return null;
		}
		
		foreach(Transform thruster in jumpingParams.thrusters)
		{
			thruster.renderer.enabled = false;
		}

        // Landing jolts all three legs.
        anatomy.PerturbLeg(leftWheel.leg, 5f, 0.2f);
		anatomy.PerturbLeg(rightWheel.leg, 5f, 0.2f);
		anatomy.PerturbLeg(middleWheel.leg, 5f, 0.2f);
		
		// Fuel is spent only when the jump finishes.
		jumps -= 1;
		jumping = false;
		
		Jump.instance.EndJump();
	}
	
	public void AddScrap(int qnt)
	{
		scrapMetal += qnt;
	}
	
	public void AddOneScrap(Collider scrap = null)
	{
		// Each pickup adds DoubleGems.gemValue, and disabling the collider stops the same gem
		// counting twice.
		AddScrap(DoubleGems.gemValue);
		if (scrap && scrap.transform.GetChild(0).renderer) scrap.transform.GetChild(0).renderer.enabled = false;
		if (scrap) scrap.enabled = false;
		SoundTable.PlaySound("get gem");
	}
	
	public void AddMagicBox(Collider box = null)
	{
		// box must not be null despite the default argument; its renderers are hidden and its
		// collider disabled.
		PlayerInventory.magicBoxes++;
		
		foreach(Renderer r in box.GetComponentsInChildren<Renderer>())
			r.enabled = false;
		box.enabled = false;
		SoundTable.PlaySound("get magic box");
	}
	
	void SessionStart()
	{
		crittersKilled = 0;
	}
	
	public void KillCritter(Collider critter = null)
	{
		// critter must not be null and needs a CritterController in its children.
		crittersKilled++;
		var ctrl = critter.GetComponentInChildren<CritterController>();
		
		ctrl.Die();
		
		critter.enabled = false;
		SoundTable.PlaySound("critter kill");
	}
	
	public void LoseLife()
	{
		// 8 gives nine 0.1 s toggles; the coroutine sets invulnerable before its first yield, so
		// protection holds from this call on.
		StartCoroutine(AfterDeathBlink(8));
		
		// Saves the current speed as the recovery target, then cuts speed, for example 4 × 0.5 =
		// 2.
		targetRecoverSpeed = speed;
		speed *= recoverSpeedHit;
		
		lives--;
		
		//Remove armor if we have one
		foreach(var armor in GetComponentsInChildren<Armor>())
		{
			if (armor.equipped)
			{
				armor.Drop();
				break;
			}
		}
	}
	
	public void ObstacleHit()
	{
		if (invulnerable) return;
		
		SoundTable.PlaySound("obstacle hit");
		TakeHit();
	}
	
	/// <summary>
	/// With 3 lives, the fourth hit ends the game; the shake plays even while invulnerable.
	/// </summary>
	public void TakeHit()
	{
		if (!invulnerable)
		{
			if (lives > 0)
			{
				LoseLife();
			}
			else
			{
				EndGame();
			}
		}
		
		Shaker.Shake(this, hitShakeParams);
	}
	
	public void EndGame()
	{
		if (dead) return;
		
		if (deathParticles != null)
		{
			deathParticles.Play();
		}
		
		// Undoes this frame's forward step before stopping; the dead check makes the whole method
		// run once.
		botBase.position += Vector3.back * (speed * Time.deltaTime);
		speed = 0;
		acceleration = 0;
		running = false;
		dead = true;
		
		SessionController.instance.EndGame();
	}
	
	/// <summary>
	/// Checks wheel positions and returns how many wheels are over a hole
	/// </summary>
	/// <returns>
	/// The wheel positions (how many wheels are ON a hole)
	/// </returns>
	int CheckWheelPositions()
	{
		int count = 0;
		int gotInCount = 0;
		
		foreach(Wheel wheel in wheels)
		{
			if (wheel.holeDetector.isOnHole)
			{
				count++;
				
				// A leg already perturbing isn't restarted, and the middle wheel jolts harder (13)
				// than the sides (10).
				if (!wheel.leg.perturbing)
				{
					if (wheel == middleWheel)
						anatomy.PerturbLeg(wheel.leg, 13f, 0.2f);
					else
						anatomy.PerturbLeg(wheel.leg, 10f, 0.2f);
				}
			}
			
			if (wheel.holeDetector.justGotOnHole)
			{
				gotInCount++;
			}
		}
		
		// The heavy bump needs two or more wheels on holes; the light bump plays only when exactly
		// one wheel entered a hole this frame.
		if (count > 1 && !dead && !invulnerable && speed > 0f)
		{
			SoundTable.PlaySound("two-or-more-holes bump");
		}
		
		if (gotInCount == 1)
		{
			SoundTable.PlaySound("one-hole bump");
		}
		
		return count;
	}

	public void Blink(float time = .8f)
	{
		// The toggle count is time divided by the 0.1 s step, rounded up.
		StartCoroutine(AfterDeathBlink(Mathf.CeilToInt(time / .1f)));
	}
	
	public IEnumerator AfterDeathBlink(int times)
	{
		bool toggle = false;
		
		invulnerable = true;
		// Waits a frame before collecting renderers; only those enabled then and without
		// ExcludeFromBlink will blink.
		yield return null;
		
		var modelElements = new System.Collections.Generic.List<Renderer>();
		foreach(var renderer in GetComponentsInChildren<Renderer>())
		{
			//Skip invisible things
			if (!renderer.enabled) continue;
			
			//Skip if it has the component ExcludeFromBlink
			if (renderer.GetComponent<ExcludeFromBlink>()) continue;
			
			modelElements.Add(renderer);
		}
		
		// Runs times + 1 rounds, starting hidden and alternating every 0.1 s; afterwards every
		// collected renderer is shown and invulnerable is cleared.
		while(times >= 0)
		{
			times--;
		
			//Set visibile or not
			foreach(Renderer model in modelElements)
				model.enabled = toggle;
			
			//Next toggle
			yield return new WaitForSeconds(.1f);
			toggle = !toggle;
		}
		
		foreach(Renderer model in modelElements)
			model.renderer.enabled = true;
		
		invulnerable = false;
		yield return null;
	}
}
