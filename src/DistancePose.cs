using UnityEngine;

public class DistancePose : Mission
{
	public enum WheelPose
	{
		FullyOpen,
		FullyClosed,
		RightOnly,
		LeftOnly
	}

	public float howMuch = 300; // how many meters to get
	public WheelPose pose;
	public bool inOneRun;

	public float closedThreshold = 2.3f;
	public float openThreshold = 3.7f;
	public float onlyOneOpenThreshold = 1.8f;

	float lastDistance;
	float totalDistance;
	float bestDistance;
	
	bool CheckWheelPose(WheelPose pose)
	{
		var inp = BotController.instance.GetComponent<BotTouchInput>();
		var l = inp.leftWheel.referencePoint.position.x;
		var r = inp.rightWheel.referencePoint.position.x;
		var m = inp.middleWheel.referencePoint.position.x;

		if (pose == WheelPose.FullyClosed && r - l < closedThreshold)
			return true;
		else if (pose == WheelPose.FullyOpen && r - l > openThreshold)
			return true;
		else if (pose == WheelPose.LeftOnly && Mathf.Abs(m - l) > onlyOneOpenThreshold
				 && r - l < openThreshold)
			return true;
		else if (pose == WheelPose.RightOnly && r - l < openThreshold
				 && Mathf.Abs(r - m) > onlyOneOpenThreshold)
			return true;

		return false;
	}

	void Update()
	{
		// If the pose is correct, add distance to the total
		if (CheckWheelPose(pose))
			totalDistance += BotController.instance.distance - lastDistance;
		// Always keep lastDistance current so distance run in another pose isn't counted later
		lastDistance = BotController.instance.distance;

		progress = Mathf.Clamp01(totalDistance / howMuch);

		if (totalDistance > bestDistance)
			bestDistance = totalDistance;
	}

	public override string GetDescription()
	{
		var str = string.Format("Run {0}m", howMuch);

		switch (pose)
		{
			case WheelPose.FullyOpen:
				str += " with both legs open";
				break;
			case WheelPose.FullyClosed:
				str += " with both legs closed";
				break;
			case WheelPose.LeftOnly:
				str += " with only your left leg open";
				break;
			case WheelPose.RightOnly:
				str += " with only your right leg open";
				break;
			default:
				Debug.Log("[DistancePose] WheelPose not set?");
				break;
		}

		if (inOneRun)
			str += " in one game";

		return str;
	}

	public override string GetProgressString()
	{
		if (inOneRun)
			return "Best: " + (int) bestDistance + " / " + howMuch;
		else
			return "Progress: " + (int) totalDistance + " / " + howMuch;
	}

	public override void Reset ()
	{
		totalDistance = lastDistance = bestDistance = 0;

		SaveFloat("totalDistance", totalDistance);
		SaveFloat("bestDistance", bestDistance);

		progress = 0;
		forceCompleted = false;
	}

	void OnEnable()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			totalDistance = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			totalDistance = GetFloat("totalDistance", 0);
	}

	public override void SessionStart()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			totalDistance = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			totalDistance = GetFloat("totalDistance", 0);

		bestDistance = GetFloat("bestDistance", 0);

		lastDistance = 0;
	}

	public override void SessionEnd()
	{
		SaveFloat("totalDistance", totalDistance);
		SaveFloat("bestDistance", bestDistance);
	}
}
