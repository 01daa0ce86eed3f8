using System;
using UnityEngine;

public class Distance : Mission
{
	public float howMuch = 300; // how many meters to get
	public bool inOneRun;

	float lastDistance;
	float totalDistance;
	float bestDistance;

	void Update()
	{
		totalDistance += BotController.instance.distance - lastDistance;
		lastDistance = BotController.instance.distance;

		progress = Mathf.Clamp01(totalDistance / howMuch);

		if (totalDistance > bestDistance)
			bestDistance = totalDistance;
	}

	public override string GetDescription()
	{
		if (!inOneRun)
			return string.Format("Run {0}m in total", howMuch);
		else
			return string.Format("Run {0}m in a single game", howMuch);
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
