/*
 * Completes the mission once the distance summed from per-frame deltas reaches howMuch while the
 * bot's scrapMetal count is below howLittleGems; nothing here lowers progress again except Reset.
 */
using UnityEngine;

public class GetNoGems : Mission
{
	public float howMuch = 300; // how many meters to get
	public int howLittleGems = 16; // the maximum amount of gems you should have

	float lastDistance;
	float totalDistance;
	float bestDistance;

	void Update()
	{
		totalDistance += BotController.instance.distance - lastDistance;
		lastDistance = BotController.instance.distance;

		if (totalDistance >= howMuch && BotController.instance.scrapMetal < howLittleGems)
			progress = 1;
	}

	public override string GetDescription()
	{
		// The placeholders are numbered out of order, so {1} shows howMuch and {0} shows
		// howLittleGems.
		return string.Format("Get to {1}m with less than {0} gems", howLittleGems, howMuch);
	}

	public override void Reset ()
	{
		totalDistance = lastDistance = 0;

		progress = 0;
		forceCompleted = false;
	}

	public override void SessionStart()
	{
		totalDistance = lastDistance = 0;
	}
}
