/*
 * The player's saved state and the catalogue of what the game offers. Gems, best distance, level,
 * experience and the options are written to PlayerPrefs as soon as they change; the collections
 * (owned, viewed and equipped items, utility counts, offers, current and cleared missions) are
 * written by Save. Load reads them back, and with nothing saved it gives a new player: level 1,
 * the tutorial on (stage 0), every utility at 0 and three fresh missions.
 * The catalogue comes from the scene on each load of it: the decorations under decorationsRoot
 * (the player bot) and the missions under missionsRoot, whose objects are active only while they
 * hold a current slot. Static state lives on across scene reloads; Awake ties it to the new scene.
 * Gems given "slowly" are counted into the total over the given time, while flying gem objects
 * travel from origin to target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerInventory : MonoBehaviour
{
	public static PlayerInventory instance;

	public Transform decorationsRoot;
	public Transform missionsRoot;
	// Cloned for each flying gem
	public Transform flyingGemPrefab;
	public float gemFlightTime = 0.5f;
	// Gems promised by the "slowly" methods and not yet counted in
	int coinsOwed = 0;

	// Experience needed to pass, and gems given on passing, each internal level
	public int[] expPerLevel = new int[] { 5, 8, 12, 16, 20, 25, 30, 40, 50, 60 };
	public int[] cashPerLevel = new int[] { 250, 500, 750, 1000, 1250, 1500, 2000, 2500, 3000, 4000 };

	public static bool loaded = false;
	public static bool shouldResetScene = false;
	public static int magicBoxes = 0;

	public static int[] currentMissions = new int[] { -1, -1, -1 };
	public static Dictionary<int, Mission> missionsById = new Dictionary<int, Mission>();
	public static Dictionary<BotDecoration.StoreCategory, List<BotDecoration>> decorationsByType = new Dictionary<BotDecoration.StoreCategory, List<BotDecoration>>();

	public static List<string> ownedDecorations = new List<string>();
	public static List<string> viewedDecorations = new List<string>();
	public static List<string> utilitiesDueNextRun = new List<string>();
	public static Dictionary<string, int> ownedUtilities = new Dictionary<string, int>();
	public static Dictionary<int, BotDecoration> equippedDecorationByGroup = new Dictionary<int, BotDecoration>();
	public static Dictionary<string, bool> shouldShowOffers = new Dictionary<string, bool>();

	static List<int> clearedMissions = new List<int>();
	static int mTutorialStage = -1;

	#region values saved as they change

	public static int totalCoins
	{
		get { return PlayerPrefs.GetInt("totalCoins", 0); }
		set
		{
			PlayerPrefs.SetInt("totalCoins", value);
			UpdateGemLabels();
		}
	}

	public static int highScore
	{
		get { return PlayerPrefs.GetInt("highScore", 0); }
		set { PlayerPrefs.SetInt("highScore", value); }
	}

	public static int currentLevel
	{
		get { return PlayerPrefs.GetInt("currentLevel", 1); }
		set { PlayerPrefs.SetInt("currentLevel", value); }
	}

	public static int currentExp
	{
		get { return PlayerPrefs.GetInt("currentExp", 0); }
		set { PlayerPrefs.SetInt("currentExp", value); }
	}

	public static bool musicEnabled
	{
		get { return PlayerPrefs.GetInt("musicEnabled", 1) != 0; }
		set { PlayerPrefs.SetInt("musicEnabled", value ? 1 : 0); }
	}

	public static bool soundEnabled
	{
		get { return PlayerPrefs.GetInt("soundEnabled", 1) != 0; }
		set { PlayerPrefs.SetInt("soundEnabled", value ? 1 : 0); }
	}

	public static bool helpersEnabled
	{
		get { return PlayerPrefs.GetInt("helpersEnabled", 0) != 0; }
		set { PlayerPrefs.SetInt("helpersEnabled", value ? 1 : 0); }
	}

	// The tutorial option: turning it on puts the next run at the tutorial's start, turning it off
	// ends the tutorial.
	public static bool tutorialEnabled
	{
		get { return PlayerPrefs.GetInt("tutorialEnabled", 1) != 0; }
		set
		{
			if (value != tutorialEnabled)
			{
				mTutorialStage = value ? 0 : -1;
				// The track ahead was laid for the old choice: SessionController.CheckSceneReset reloads it
				shouldResetScene = true;
			}
			PlayerPrefs.SetInt("tutorialEnabled", value ? 1 : 0);
		}
	}

	// -1 when no tutorial runs; the tutorial setting it to -1 at its end turns the option off.
	public static int tutorialStage
	{
		get { return mTutorialStage; }
		set
		{
			mTutorialStage = value;
			if (value == -1)
				PlayerPrefs.SetInt("tutorialEnabled", 0);
		}
	}

	#endregion

	#region what is equipped

	public static int lives
	{
		get
		{
			int total = 0;
			foreach (BotDecoration d in equippedDecorationByGroup.Values)
				if (d as Armor) total += (d as Armor).livesToGive;
			return total;
		}
	}

	public static int fuel
	{
		get
		{
			int total = 0;
			foreach (BotDecoration d in equippedDecorationByGroup.Values)
				if (d as FuelTank) total += (d as FuelTank).fuelToGive;
			return total;
		}
	}

	public static bool hasJump
	{
		get
		{
			foreach (BotDecoration d in equippedDecorationByGroup.Values)
				if (d as Jump) return true;
			return false;
		}
	}

	#endregion

	// Index into expPerLevel and cashPerLevel: the level, from 0, held at the last entry
	public static int currentInternalLevel
	{
		get
		{
			int count = Mathf.Min(instance.expPerLevel.Length, instance.cashPerLevel.Length);
			return Mathf.Clamp(currentLevel - 1, 0, Mathf.Max(count - 1, 0));
		}
	}

	void Awake()
	{
		instance = this;
		FillCatalogue();

		if (!loaded)
		{
			Load();
		}
		else
		{
			UndoCutCashIn();
			Attach();
			// A reloaded scene's sounds follow the saved choices too
			VolumeControl.UpdateVolumes(true);
		}
	}

	#region load and save

	public static void Load()
	{
		loaded = true;
		UndoCutCashIn();

		mTutorialStage = tutorialEnabled ? 0 : -1;
		utilitiesDueNextRun.Clear();

		ownedDecorations = ReadList("ownedDecorations");
		viewedDecorations = ReadList("viewedDecorations");

		ownedUtilities = new Dictionary<string, int>();
		foreach (KeyValuePair<string, string> pair in ReadPairs("ownedUtilities"))
			ownedUtilities[pair.Key] = int.Parse(pair.Value);

		shouldShowOffers = new Dictionary<string, bool>();
		foreach (KeyValuePair<string, string> pair in ReadPairs("shouldShowOffers"))
			shouldShowOffers[pair.Key] = pair.Value == "1";

		clearedMissions = new List<int>();
		foreach (string id in ReadList("clearedMissions"))
			clearedMissions.Add(int.Parse(id));

		currentMissions = new int[] { -1, -1, -1 };
		List<string> saved = ReadList("currentMissions");
		for (int i = 0; i < saved.Count && i < currentMissions.Length; i++)
			currentMissions[i] = int.Parse(saved[i]);

		Attach();
		// The saved music and sound choices apply from the start
		VolumeControl.UpdateVolumes(true);
	}

	// SessionController notes the level and experience before it cashes in completed missions and
	// drops the note once their slots have new missions. A note still there means the cash-in was
	// cut short with the missions still current, so the experience goes back to what it was and
	// they pay once when cashed in again.
	static void UndoCutCashIn()
	{
		if (!PlayerPrefs.HasKey("__transaction"))
			return;

		string[] parts = PlayerPrefs.GetString("__transaction").Split('$');
		int level, exp;
		if (parts.Length >= 2 && int.TryParse(parts[0], out level) && int.TryParse(parts[1], out exp))
		{
			currentLevel = level;
			currentExp = exp;
		}
		PlayerPrefs.DeleteKey("__transaction");
	}

	public static void Save()
	{
		PlayerPrefs.SetString("ownedDecorations", string.Join("|", ownedDecorations.ToArray()));
		PlayerPrefs.SetString("viewedDecorations", string.Join("|", viewedDecorations.ToArray()));

		List<string> entries = new List<string>();
		foreach (KeyValuePair<string, int> pair in ownedUtilities)
			entries.Add(pair.Key + "=" + pair.Value);
		PlayerPrefs.SetString("ownedUtilities", string.Join("|", entries.ToArray()));

		entries.Clear();
		foreach (KeyValuePair<string, bool> pair in shouldShowOffers)
			entries.Add(pair.Key + "=" + (pair.Value ? "1" : "0"));
		PlayerPrefs.SetString("shouldShowOffers", string.Join("|", entries.ToArray()));

		entries.Clear();
		foreach (KeyValuePair<int, BotDecoration> pair in equippedDecorationByGroup)
			if (pair.Value != null) entries.Add(pair.Key + "=" + pair.Value.name);
		PlayerPrefs.SetString("equippedDecorations", string.Join("|", entries.ToArray()));

		SaveMissions();
		PlayerPrefs.Save();
	}

	static void SaveMissions()
	{
		List<string> ids = new List<string>();
		foreach (int id in currentMissions)
			ids.Add(id.ToString());
		PlayerPrefs.SetString("currentMissions", string.Join("|", ids.ToArray()));

		ids.Clear();
		foreach (int id in clearedMissions)
			ids.Add(id.ToString());
		PlayerPrefs.SetString("clearedMissions", string.Join("|", ids.ToArray()));
	}

	static List<string> ReadList(string key)
	{
		List<string> list = new List<string>();
		foreach (string s in PlayerPrefs.GetString(key, "").Split('|'))
			if (s.Length > 0) list.Add(s);
		return list;
	}

	static Dictionary<string, string> ReadPairs(string key)
	{
		Dictionary<string, string> pairs = new Dictionary<string, string>();
		foreach (string s in ReadList(key))
		{
			int eq = s.LastIndexOf('=');
			if (eq > 0) pairs[s.Substring(0, eq)] = s.Substring(eq + 1);
		}
		return pairs;
	}

	// Builds the catalogue from the scene this instance belongs to.
	void FillCatalogue()
	{
		decorationsByType = new Dictionary<BotDecoration.StoreCategory, List<BotDecoration>>();
		foreach (BotDecoration.StoreCategory category in System.Enum.GetValues(typeof(BotDecoration.StoreCategory)))
			decorationsByType[category] = new List<BotDecoration>();
		foreach (BotDecoration d in decorationsRoot.GetComponentsInChildren<BotDecoration>(true))
			decorationsByType[d.storeCategory].Add(d);

		missionsById = new Dictionary<int, Mission>();
		foreach (Mission m in missionsRoot.GetComponentsInChildren<Mission>(true))
			missionsById[m.id] = m;
	}

	// Ties the loaded state to the scene's catalogue: equipped items become its objects, every
	// utility gets a count, a slot whose mission is missing or is NoMoreMissions gets a new one
	// when there is one, and only the current missions are active.
	static void Attach()
	{
		if (instance == null)
			return;

		equippedDecorationByGroup = new Dictionary<int, BotDecoration>();
		foreach (KeyValuePair<string, string> pair in ReadPairs("equippedDecorations"))
		{
			BotDecoration d = FindDecoration(instance.PlayerRoot(), pair.Value);
			if (d != null) equippedDecorationByGroup[int.Parse(pair.Key)] = d;
		}

		foreach (List<BotDecoration> list in decorationsByType.Values)
			foreach (BotDecoration d in list)
				if (d as Utility && !ownedUtilities.ContainsKey(d.name)) ownedUtilities[d.name] = 0;

		bool changed = false;
		for (int i = 0; i < currentMissions.Length; i++)
		{
			Mission m;
			if (!missionsById.TryGetValue(currentMissions[i], out m) || m as NoMoreMissions)
			{
				currentMissions[i] = -1;
				changed = true;
			}
		}
		for (int i = 0; i < currentMissions.Length; i++)
			if (currentMissions[i] == -1) currentMissions[i] = GetNewMission();

		foreach (Mission m in missionsById.Values)
			m.gameObject.SetActive(System.Array.IndexOf(currentMissions, m.id) >= 0);

		if (changed) SaveMissions();
	}

	#endregion

	#region missions

	// A mission for a freed slot (set to -1 by the caller): the lowest id that is not cleared, not
	// current and fit for the level, else the NoMoreMissions one. Its object is turned on.
	public static int GetNewMission()
	{
		Mission found = null;
		foreach (Mission m in missionsById.Values)
		{
			if (m as NoMoreMissions || clearedMissions.Contains(m.id) || System.Array.IndexOf(currentMissions, m.id) >= 0)
				continue;
			if (currentLevel < m.minLevel || currentLevel > m.maxLevel)
				continue;
			if (found == null || m.id < found.id)
				found = m;
		}

		if (found == null)
			found = noMoreMissions;
		if (found == null)
			return -1;

		found.gameObject.SetActive(true);
		return found.id;
	}

	static Mission noMoreMissions
	{
		get
		{
			foreach (Mission m in missionsById.Values)
				if (m as NoMoreMissions) return m;
			return null;
		}
	}

	public static void ClearMission(int id)
	{
		Mission m;
		if (missionsById.TryGetValue(id, out m) && m as NoMoreMissions)
			return;
		if (!clearedMissions.Contains(id))
			clearedMissions.Add(id);
		SaveMissions();
	}

	// True when every slot holds the NoMoreMissions mission: GetNewMission had nothing else to give.
	public static bool allMissionsDone
	{
		get
		{
			foreach (int id in currentMissions)
			{
				Mission m;
				if (missionsById.TryGetValue(id, out m) && !(m as NoMoreMissions))
					return false;
			}
			return true;
		}
	}

	public static void ResetAllMissions()
	{
		clearedMissions.Clear();
		SaveMissions();
	}

	#endregion

	#region decorations

	Transform PlayerRoot()
	{
		return decorationsRoot;
	}

	public static BotDecoration FindDecoration(Component root, string decorationName)
	{
		if (root == null) return null;
		foreach (BotDecoration d in root.GetComponentsInChildren<BotDecoration>(true))
			if (d.name == decorationName) return d;
		return null;
	}

	// The decoration under root that matches the given one (same name and kind), e.g. the garage
	// bot's copy of a shop item.
	public static BotDecoration FindDecoration(Component root, BotDecoration decoration)
	{
		if (root == null || decoration == null) return null;
		foreach (BotDecoration d in root.GetComponentsInChildren<BotDecoration>(true))
			if (d.name == decoration.name && d.GetType() == decoration.GetType()) return d;
		return FindDecoration(root, decoration.name);
	}

	// The bots the two flags stand for: the garage bot and the player's bot.
	static List<Transform> Bots(bool garageBot, bool playerBot)
	{
		List<Transform> bots = new List<Transform>();
		if (garageBot && GarageBot.instance != null) bots.Add(GarageBot.instance.transform);
		if (playerBot && instance != null) bots.Add(instance.PlayerRoot());
		return bots;
	}

	// Takes the looks of one group off the bots (before a preview of an item of that group).
	public static void ClearPlayerDecorationsOfGroup(int decorationGroup, bool garageBot, bool playerBot)
	{
		foreach (Transform bot in Bots(garageBot, playerBot))
			foreach (BotDecoration d in bot.GetComponentsInChildren<BotDecoration>(true))
				if (d.decorationGroup == decorationGroup) d.Deactivate();
	}

	// Puts the bots back to what is equipped (after a preview, a purchase, leaving the shop).
	public static void ResetPlayerDecorations(bool garageBot, bool playerBot)
	{
		foreach (Transform bot in Bots(garageBot, playerBot))
			ApplyEquipped(bot);
	}

	// Dresses the player's bot in what is equipped, at each run start.
	public void ReloadDecorations()
	{
		ApplyEquipped(PlayerRoot());
	}

	static void ApplyEquipped(Transform bot)
	{
		BotDecoration[] decorations = bot.GetComponentsInChildren<BotDecoration>(true);
		// everything off first, so a look shared by a group ends up with the equipped one
		foreach (BotDecoration d in decorations)
			if (!d.equipped) d.Deactivate();
		foreach (BotDecoration d in decorations)
			if (d.equipped) d.Activate();
	}

	#endregion

	#region gems given over time

	public static void GiveMoneySlowly(int amount, float delay, float duration)
	{
		MakeFlyingGemsAndGiveThemSlowly(amount, delay, duration, null, null, null, 0);
	}

	public static void MakeFlyingGemsAndGiveThemSlowly(int amount, float delay, float duration, Transform origin, Transform target, Transform parent, int gemCount)
	{
		if (instance == null || !instance.gameObject.active)
		{
			totalCoins += amount;
			return;
		}
		if (origin == null || target == null)
			gemCount = 0;
		instance.coinsOwed += amount;
		instance.StartCoroutine(instance.GiveSlowlyCR(amount, delay, duration, origin, target, parent, gemCount));
	}

	// Runs on real time, so gems keep coming while the game is paused. With flying gems, each gem
	// adds its share of the amount when it lands; without, the amount is counted up evenly.
	IEnumerator GiveSlowlyCR(int amount, float delay, float duration, Transform origin, Transform target, Transform parent, int gemCount)
	{
		float start = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < start)
			yield return null;

		int given = 0;
		if (gemCount <= 0)
		{
			while (given < amount)
			{
				float t = duration > 0f ? (Time.realtimeSinceStartup - start) / duration : 1f;
				int due = t >= 1f ? amount : Mathf.FloorToInt(amount * t);
				if (due > given)
				{
					Credit(due - given);
					given = due;
				}
				if (given < amount) yield return null;
			}
			yield break;
		}

		float flight = Mathf.Clamp(gemFlightTime, 0.01f, Mathf.Max(duration, 0.01f));
		float gap = gemCount > 1 ? Mathf.Max(duration - flight, 0f) / (gemCount - 1) : 0f;
		Transform[] gems = new Transform[gemCount];
		int landed = 0;
		while (landed < gemCount)
		{
			float elapsed = Time.realtimeSinceStartup - start;
			for (int i = landed; i < gemCount; i++)
			{
				float t = (elapsed - i * gap) / flight;
				if (t < 0f) break;

				if (gems[i] == null) gems[i] = MakeGem(parent);
				if (t >= 1f && i == landed)
				{
					Destroy(gems[i].gameObject);
					landed++;
					int due = amount * landed / gemCount;
					Credit(due - given);
					given = due;
				}
				else if (origin != null && target != null)
				{
					gems[i].position = Vector3.Lerp(origin.position, target.position, Mathf.Clamp01(t));
				}
			}
			if (landed < gemCount) yield return null;
		}
	}

	void Credit(int gems)
	{
		coinsOwed -= gems;
		totalCoins += gems;
	}

	// A scene change cuts the counting short; what is still owed is given at once.
	void OnDestroy()
	{
		if (coinsOwed > 0)
			PlayerPrefs.SetInt("totalCoins", totalCoins + coinsOwed);
		coinsOwed = 0;
	}

	Transform MakeGem(Transform parent)
	{
		Transform gem = Instantiate(flyingGemPrefab) as Transform;
		gem.parent = parent;
		gem.localScale = flyingGemPrefab.localScale;
		return gem;
	}

	// The labels that show the total follow it.
	static void UpdateGemLabels()
	{
		SessionController session = SessionController.instance;
		if (session == null) return;
		if (BotController.instance != null) session.UpdateGemsLabels();
		if (session.garage != null && session.garage.totalGemsLabel != null)
			session.garage.totalGemsLabel.text = string.Empty + totalCoins;
	}

	#endregion
}
