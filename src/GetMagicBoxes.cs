using UnityEngine;

public class GetMagicBoxes : Mission
{
	public int howMany = 3;
	public bool inOneRun;

	int collected;
	int lastBoxes;
	int bestBoxes;

	void Update()
	{
		var boxes = PlayerInventory.magicBoxes;
		
		if (boxes - lastBoxes > 0)
		{
			collected += boxes - lastBoxes;

			SaveInt("collected", collected);
			
			lastBoxes = boxes;
		}

		progress = (float) collected / (float) howMany;
		
		if (collected > bestBoxes)
			bestBoxes = collected;
	}
	
	public override string GetDescription()
	{
		if (!inOneRun)
			return string.Format("Get {0} magic boxes", howMany);
		else
			return string.Format("Get {0} magic boxes in a single game", howMany);
	}

	public override string GetProgressString()
	{
		if (inOneRun)
			return "Best: " + bestBoxes + " / " + howMany;
		else
			return "Progress: " + collected + " / " + howMany;
	}

	public override void Reset ()
	{
		collected = lastBoxes = bestBoxes = 0;
		
		SaveInt("collected", collected);
		SaveInt("bestBoxes", bestBoxes);
		
		progress = 0;
		forceCompleted = false;
	}

	void OnEnable()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			collected = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			collected = GetInt("collected", 0);
	}
	
	public override void SessionStart()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			collected = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			collected = GetInt("collected", 0);
		
		progress = (float) collected / (float) howMany;

		lastBoxes = 0;
		
		bestBoxes = GetInt("bestBoxes", 0);
	}
	
	public override void SessionEnd()
	{
		SaveInt("collected", collected);
		SaveInt("bestBoxes", bestBoxes);
	}
}
