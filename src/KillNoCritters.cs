/*
 * Completes the mission when the distance summed this session passes howMuch while the bot's
 * crittersKilled is still zero; SessionStart zeroes both counters.
 */
using UnityEngine;

public class KillNoCritters : Mission
{
	public float howMuch = 300;

	float lastDistance;
	float totalDistance;

	void Update()
	{
		totalDistance += BotController.instance.distance - lastDistance;
		lastDistance = BotController.instance.distance;

		// The comparison is strict, so with the default 300, exactly 300m is not enough.
		if (totalDistance > howMuch && BotController.instance.crittersKilled == 0)
			progress = 1;
	}

	public override string GetDescription()
	{
		return string.Format("Squish no critters in the first {0}m", howMuch);
	}

	public override void Reset ()
	{
		totalDistance = lastDistance = 0;

		progress = 0;
		forceCompleted = false;
	}

	public override void SessionStart()
	{
		totalDistance = 0;

		lastDistance = 0;
	}

	public override void SessionEnd()
	{
	}
}
