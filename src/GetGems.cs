using UnityEngine;

public class GetGems : Mission
{
	public int howMany = 1000;
	public bool inOneRun;

	int collected;
	int lastGems;
	int bestGems;

	void Update()
	{
		var gems = BotController.instance.scrapMetal;
		
		if (gems - lastGems > 0)
		{
			collected += gems - lastGems;

			SaveInt("collected", collected);
			
			lastGems = gems;
		}

		progress = (float) collected / (float) howMany;
		
		if (collected > bestGems)
			bestGems = collected;
	}
	
	public override string GetDescription()
	{
		if (!inOneRun)
			return string.Format("Get {0} gems in total", howMany);
		else
			return string.Format("Get {0} gems in a single game", howMany);
	}

	public override string GetProgressString()
	{
		if (inOneRun)
			return "Best: " + bestGems + " / " + howMany;
		else
			return "Progress: " + collected + " / " + howMany;
	}

	public override void Reset ()
	{
		collected = lastGems = bestGems = 0;
		
		SaveInt("collected", collected);
		SaveInt("bestGems", bestGems);
		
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

		lastGems = 0;
		
		bestGems = GetInt("bestGems", 0);
	}
	
	public override void SessionEnd()
	{
		SaveInt("collected", collected);
		SaveInt("bestGems", bestGems);
	}
}
