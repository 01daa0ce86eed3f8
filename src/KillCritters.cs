using UnityEngine;

public class KillCritters : Mission
{
	public int howMany = 50;
	public bool inOneRun;

	int kills;
	int lastCritters;
	int bestCritters;

	void Update()
	{
		var critters = BotController.instance.crittersKilled;

		if (critters - lastCritters > 0)
		{
			kills += critters - lastCritters;
			
			SaveInt("critterKills", kills);

			lastCritters = critters;
		}

		progress = (float) kills / (float) howMany;

		if (kills > bestCritters)
			bestCritters = kills;
	}
	
	public override string GetDescription()
	{
		if (!inOneRun)
			return string.Format("Squish {0} critters", howMany);
		else
			return string.Format("Squish {0} critters in a single game", howMany);
	}

	public override string GetProgressString()
	{
		if (inOneRun)
			return "Best: " + bestCritters + " / " + howMany;
		else
			return "Progress: " + kills + " / " + howMany;
	}

	public override void Reset ()
	{
		kills = lastCritters = bestCritters = 0;
		
		SaveInt("critterKills", kills);
		SaveInt("bestCritters", bestCritters);

		progress = 0;
		forceCompleted = false;
	}

	void OnEnable()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			kills = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			kills = GetInt("critterKills", 0);
	}

	public override void SessionStart()
	{
		if (inOneRun)
			// default = 0 because we're counting for a single run
			kills = 0;
		else
			// default = 0 because of course there can't be progress already the first time
			kills = GetInt("critterKills", 0);
		
		progress = (float) kills / (float) howMany;

		lastCritters = 0;

		bestCritters = GetInt("bestCritters", 0);
	}

	public override void SessionEnd()
	{
		SaveInt("critterKills", kills);
		SaveInt("bestCritters", bestCritters);
	}
}
