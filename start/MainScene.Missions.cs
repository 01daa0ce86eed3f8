// The main scene's mission catalogue and the player's inventory: one object per mission (active
// only while it holds a current slot), ids and level ranges as the scene set them, and the
// PlayerInventory that reads them and the bot's decorations.
using UnityEngine;

public partial class MainScene
{
	public Transform missionsRoot;

	void BuildMissions()
	{
		missionsRoot = Scenes.Obj("Missions").transform;
		// id, experience, first level it is offered at (it stays open at higher levels), icon
		Mission<Distance>(1, 1, 1, "distance", m => m.howMuch = 300);
		Mission<GetGems>(2, 1, 1, "gems", m => m.howMany = 50);
		Mission<GetMagicBoxes>(3, 1, 1, "box", m => m.howMany = 2);
		Mission<KillCritters>(4, 2, 2, "critter", m => m.howMany = 3);
		Mission<Distance>(5, 2, 2, "distance", m => { m.howMuch = 500; m.inOneRun = true; });
		Mission<WheelOverHole>(6, 2, 2, "hole", m => { m.howMany = 10; m.leftWheel = m.middleWheel = m.rightWheel = true; });
		Mission<VisitBiome>(7, 2, 2, "biome", m => m.biomeToVisit = TileGenerator.TileTheme.Jungle);
		Mission<PlayNGames>(8, 1, 1, "games", m => m.howMany = 3);
		Mission<FinishBetween>(9, 3, 3, "finish", m => { m.minDistance = 100; m.maxDistance = 200; });
		Mission<DistancePose>(10, 3, 3, "pose", m => { m.howMuch = 200; m.pose = DistancePose.WheelPose.FullyOpen; });
		Mission<GetNoGems>(11, 3, 3, "nogems", m => { m.howMuch = 300; m.howLittleGems = 5; });
		Mission<KillNoCritters>(12, 3, 3, "nocritter", m => m.howMuch = 300);
		Mission<NearMiss>(13, 2, 2, "nearmiss", m => { m.howMany = 10; m.leftWheel = m.rightWheel = true; });
		Mission<NoMoreMissions>(99, 0, 0, "nomore", m => { });

		GameObject inv = Scenes.Obj("PlayerInventory");
		inventory = inv.AddComponent<PlayerInventory>();
		inventory.decorationsRoot = decorationsRoot;
		inventory.missionsRoot = missionsRoot;
		inventory.flyingGemPrefab = Scenes.Prefab(Scenes.Obj("flying gem")).transform;
	}

	void Mission<T>(int id, int exp, int minLevel, string sprite, System.Action<T> set) where T : Mission
	{
		GameObject go = Scenes.Obj("mission " + id, missionsRoot);
		T m = go.AddComponent<T>();
		m.id = id;
		m.expValue = exp;
		m.spriteName = sprite;
		m.minLevel = minLevel;
		m.maxLevel = 99;
		set(m);
		go.SetActive(false);
	}
}
