/*
 * Keeps a static reference to the most recently enabled instance and returns a random hint from
 * the first ScreenHint whose screen matches; if none matches, a fixed garage hint is returned.
 */
using UnityEngine;

public class RandomHint : MonoBehaviour
{
	public enum GameScreen
	{
		EndGame,
		Garage,
		Utilities,
		PimpMyBot,
		Upgrades,
		Any
	}
	
	[System.Serializable]
	public class ScreenHint
	{
		public GameScreen screen;
		public string[] hints;
		
		public string RandomHint()
		{
			return DevoidUtil.RandomPick(hints);
		}
	}

	public static RandomHint instance;
	public ScreenHint[] screenHints;
	
	void OnEnable()
	{
		instance = this;
	}
	
	// returns a random hint of the first screen hint matching the given screen
	public static string GetRandomHint(GameScreen screen)
	{
		return instance._GetRandomHint(screen);
	}
	
	
	string _GetRandomHint(GameScreen screen)
	{
		foreach (var scrHint in screenHints)
			if (scrHint.screen == screen)
				return scrHint.RandomHint();

		// Any is matched like every other screen value, not as a wildcard.
		return "Check out the garage!";
	}
}
