/*
 * Animates a three-wheeled bot's body each frame from how its wheels move. It spins each wheel by
 * the controller's speed, bobs each wheel cap on a sine wave, and tilts each leg's reference point
 * toward its sideways motion. It then places the head above the middle leg and stretches the leg
 * models to reach the head. OnEnable and Start record base heights, distances and scales, and
 * Update and UpdateShadows measure against those values, so the pose the legs have at that time is
 * the reference. PerturbLeg, called by the controller, briefly replaces the cap bob with a
 * stronger bob of the whole reference point.
 */
using UnityEngine;

public class BotAnatomy : MonoBehaviour {

	[System.Serializable]
	public class Leg
	{
		public Transform referencePoint;
		public Transform model;
		public Transform wheel;
		public Transform wheelPivot;
		public Transform wheelCap;
		public Transform legShadow;
		public float wheelRadius = 0.165f;

		[HideInInspector]
		public float baseScale;
		[HideInInspector]
		public float baseCapHeight;
		[HideInInspector]
		public float baseWheelHeight;
		[HideInInspector]
		public float totalWalked;
		[HideInInspector]
		public float capShakeAmplitude;
		[HideInInspector]
		public float capPerturbationStrength;
		[HideInInspector]
		public float capPerturbationTime;
		[HideInInspector]
		public float capPerturbationTimeProgress;
		[HideInInspector]
		public bool perturbing;
		[HideInInspector]
		public float lastX;
		[HideInInspector]
		public float currentAngle;
		
		[HideInInspector]
		public float xDif;
		/// <summary>
		/// Consecutive frames with sideways motion under 0.01; above 5 the leg counts as resting.
		/// </summary>
		[HideInInspector]
		public int framesWithoutMoving;
		[HideInInspector]
		public bool resting;
	}
	
	[System.Serializable]
	public class HeadHandling
	{
		public bool autoHeadHeight = true;
		/// <summary>
		/// The minimum head height.
		/// Only used if autoHeadHeight is true.
		/// </summary>
		public float minHeadHeight;
		public float maxHeadHeight = 0.5f;
		public float wheelDistForMaxHeight = 2f;
		public float wheelDistForMinHeight = 4f;
		public AnimationCurve movementCurve;
	}
	
	public Leg leftLeg;
	public Leg rightLeg;
	
	public Leg middleLeg;
	
	public float shadowFactor = 0.4f;
	
	public Transform head;
	
	public HeadHandling headHandling;
	
	/// <summary>
	/// -999 matches no real height, so the first Update always places the head and rescales the
	/// middle leg.
	/// </summary>
	float lastHeadHeight = -999f;
	[HideInInspector]
	public float headHeight;
	
	public float capShakeAmplitude = 0.3f;
	public float capShakeSpeed = 0.2f;
	public AnimationCurve capPerturbationCurve;
	
	Vector3 baseHeadDif;
	float baseHeadHeight;
	float baseLeftDist;
	float baseRightDist;
	
	float lastRealTime;
	
	BotController player;
	
	Leg[] legs;
	
	void OnEnable()
	{
		if (headHandling.movementCurve == null)
			headHandling.movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	
		player = GetComponent<BotController>();
		
		// Order is left, middle, right, and Update walks the legs in this order.
		legs = new Leg[3] {leftLeg, middleLeg, rightLeg};
		foreach(Leg leg in legs)
		{
			leg.baseCapHeight = leg.wheelCap.localPosition.y;
			leg.baseWheelHeight = leg.referencePoint.localPosition.y;
			leg.capShakeAmplitude = this.capShakeAmplitude;
			// A random phase keeps the three legs from bobbing in step.
			leg.totalWalked = Random.value * (Mathf.PI * 2f); //Start at a random point 0-6.28
			
			leg.lastX = leg.referencePoint.position.x;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		if (Mathf.Abs(leftLeg.referencePoint.position.y - rightLeg.referencePoint.position.y) > 0.01f)
			Debug.LogWarning("[BotAnatomy] Leg reference points are not at same Y!");
		
		// Model z scale per unit of distance to the head, which Update multiplies by the current
		// distance: z scale 1 at distance 2 gives 0.5, so a later distance of 3 gives z scale 1.5.
		leftLeg.baseScale = leftLeg.model.localScale.z / Vector3.Distance(leftLeg.referencePoint.position, head.position);
		rightLeg.baseScale = rightLeg.model.localScale.z / Vector3.Distance(rightLeg.referencePoint.position, head.position);
		middleLeg.baseScale = middleLeg.model.localScale.z / Vector3.Distance(middleLeg.model.position, head.position);
		 
		baseHeadDif = head.position - middleLeg.referencePoint.position;
		// Kept in the middle reference point's local frame, so Update can rotate it by that
		// point's current tilt and the head keeps its offset when the leg tilts.
		baseHeadDif = (Quaternion.Inverse(middleLeg.referencePoint.rotation) * baseHeadDif);
		
		baseLeftDist = middleLeg.referencePoint.position.x - leftLeg.referencePoint.position.x;
		baseRightDist = rightLeg.referencePoint.position.x - middleLeg.referencePoint.position.x;
	}
	
	void Update()
	{
		// Real time ignores Time.timeScale.
		float realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		
		float wheelAngle = player.speed * realDeltaTime;
		
		foreach(Leg leg in legs)
		{
			leg.xDif = leg.referencePoint.position.x - leg.lastX;
			leg.lastX = leg.referencePoint.position.x;
			
			if (Mathf.Abs(leg.xDif) < 0.01f) leg.framesWithoutMoving = leg.framesWithoutMoving + 1;
			else leg.framesWithoutMoving = 0;
			leg.resting = leg.framesWithoutMoving > 5;
		
			// Example: speed 5 over 0.02 s gives wheelAngle 0.1, and 0.1 / 0.165 × 57.3 / 50 ≈
			// 0.69 per frame.
			leg.wheel.RotateAround(leg.wheel.forward, wheelAngle / leg.wheelRadius * Mathf.Rad2Deg / 50); //50 pixels is one unit
		
			leg.totalWalked = Mathf.Repeat(leg.totalWalked + capShakeSpeed * wheelAngle, 2 * Mathf.PI);
			
			
			Transform wheelCap = leg.wheelCap;
			float localCapHeight = leg.baseCapHeight;
			
			float shakeAmplitude = capShakeAmplitude;
			
			// While perturbing, the timer only advances when the wheels move, so a stopped bot
			// holds its perturbation; the bob then moves the reference point around its base
			// height instead of the cap.
			if (leg.perturbing && wheelAngle > 0.01f)
			{
				leg.capPerturbationTimeProgress = leg.capPerturbationTimeProgress + realDeltaTime;
				float perturbT = leg.capPerturbationTimeProgress / leg.capPerturbationTime;
				
				wheelCap = leg.referencePoint;
				localCapHeight = leg.baseWheelHeight;
				
				if (perturbT > 1f)
				{
					leg.perturbing = false;
				}
				else
				{
					// CurveLerp between 1 and the strength at perturbT gives the amplitude
					// multiplier, so PerturbLeg(leg, 10, 0.2) lasts 0.2 s of movement.
					float shakeAmplitudeFactor = DevoidUtil.CurveLerp(1f, leg.capPerturbationStrength, perturbT, capPerturbationCurve, true);
					shakeAmplitude *= shakeAmplitudeFactor;
				}
			}
			
			
			Vector3 pos = wheelCap.localPosition;
			// Only y changes; the chosen transform keeps its x and z.
			pos.y = localCapHeight + shakeAmplitude * Mathf.Sin(leg.totalWalked);
			wheelCap.localPosition = pos;
			
			//Eye rolling machine
			float newAngle;
			
			// Moving left gives a positive angle and moving right a negative one: xDif -0.05 with
			// wheelAngle 0.1 gives atan2(0.05, 0.1) ≈ 0.46 rad, and half of that, 0.23, is the
			// target.
			if (leg.xDif < -0.01f) //Moving to the left
			{
				newAngle = Mathf.Atan2(-leg.xDif, wheelAngle);
			}
			else if (leg.xDif > 0.01f)
			{
				newAngle = -Mathf.Atan2(leg.xDif, wheelAngle);
			}
			else
			{
				newAngle = 0f;
			}
			
			// Each frame moves about 10 × deltaTime of the way toward the target.
			float smoothedAngle = Mathf.Lerp(leg.currentAngle, (0.5f) * newAngle, 10f * Time.deltaTime);
			
			// Tiny changes skip the rotation write, and the middle leg's tilt is copied to the
			// head.
			if (Mathf.Abs(smoothedAngle - leg.currentAngle) > 0.001f)
			{
				leg.referencePoint.rotation = Quaternion.AngleAxis(smoothedAngle * Mathf.Rad2Deg, Vector3.forward);
				
				if (leg == middleLeg)
				{
					head.rotation = leg.referencePoint.rotation;
				}
			}
			
			
			leg.currentAngle = smoothedAngle;
		}
		
		if (headHandling.autoHeadHeight)
		{
			// Wider outer wheels lower the head: with limits 2 and 4, a distance of 3 gives
			// interpByDist 0.5, and distances outside the limits clamp to 0 or 1.
			float totalDist = Vector3.Distance(leftLeg.referencePoint.position, rightLeg.referencePoint.position);
			totalDist = Mathf.Clamp(totalDist, headHandling.wheelDistForMaxHeight, headHandling.wheelDistForMinHeight);
			float interpByDist = ((totalDist - headHandling.wheelDistForMaxHeight) / (headHandling.wheelDistForMinHeight - headHandling.wheelDistForMaxHeight));
			
			headHeight = DevoidUtil.CurveLerp(headHandling.maxHeadHeight, headHandling.minHeadHeight, 
				interpByDist, headHandling.movementCurve, true);
		}
		
		// The head moves only when its height changed, to the stored offset rotated by the middle
		// leg's tilt.
		if (headHeight != lastHeadHeight)
		{
			head.position = middleLeg.referencePoint.position + middleLeg.referencePoint.rotation * (baseHeadDif + Vector3.up * headHeight);
		}
		
		// A side leg re-aims only when it or the middle leg moves, or when the head height
		// changed.
		if (!leftLeg.resting || !middleLeg.resting || headHeight != lastHeadHeight)
			leftLeg.model.LookAt(head.position);
		
		if (!rightLeg.resting || !middleLeg.resting || headHeight != lastHeadHeight)
			rightLeg.model.LookAt(head.position);
		
		if (!leftLeg.resting || !middleLeg.resting)
		{
			// x and y stay at 1; only z tracks the distance to the head.
			leftLeg.model.localScale = new Vector3(1f, 1f, 0f) + 
			Vector3.forward * (leftLeg.baseScale * Vector3.Distance(leftLeg.referencePoint.position, head.position));
		}
		
		if (!rightLeg.resting || !middleLeg.resting)
		{
			rightLeg.model.localScale = new Vector3(1f, 1f, 0f) + 
			Vector3.forward * (rightLeg.baseScale * Vector3.Distance(rightLeg.referencePoint.position, head.position));
		}
		
		if (headHeight != lastHeadHeight)
		{
			middleLeg.model.localScale = new Vector3(1f, 1f, 0f) + 
			Vector3.forward * (middleLeg.baseScale * Vector3.Distance(middleLeg.model.position, head.position));
		}
		
		lastHeadHeight = headHeight;
	}
	
	void LateUpdate()
	{
		// Runs after every Update, so the shadows use this frame's final leg positions.
		UpdateShadows();
	}
	
	public void UpdateShadows()
	{
		float leftDif = middleLeg.referencePoint.position.x - leftLeg.referencePoint.position.x;
		float rightDif = rightLeg.referencePoint.position.x - middleLeg.referencePoint.position.x;
		
		// Scale is 1 at the Start spacing: base spacing 1.4, shadowFactor 0.4 and current spacing
		// 0.9 give 0.5 / 1.0 = 0.5.
		leftLeg.legShadow.localScale = new Vector3((leftDif - shadowFactor) / (baseLeftDist - shadowFactor), 1f, 1f);
		rightLeg.legShadow.localScale = new Vector3((rightDif - shadowFactor) / (baseRightDist - shadowFactor), 1f, 1f);
	}
	
	public void PerturbLeg(Leg leg, float strength, float time)
	{
		leg.capPerturbationStrength = strength;
		leg.capPerturbationTime = time;
		leg.capPerturbationTimeProgress = 0f;
		leg.perturbing = true;
	}
}
