using UnityEngine;

public class FinishBetween : Mission
{
	public float minDistance = 500;
	public float maxDistance = 600;

	public override string GetDescription()
	{
		return string.Format("Finish between {0}m and {1}m", minDistance, maxDistance);
	}

	public override void Reset ()
	{
		progress = 0;
		forceCompleted = false;
	}

	public override void SessionEnd()
	{
		// this one only checks distance at the end, not along the way
		var bot = BotController.instance;

		if (bot.distance >= minDistance && bot.distance <= maxDistance)
			progress = 1;
	}
}
