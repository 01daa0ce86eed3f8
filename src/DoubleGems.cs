/*
 * A utility that doubles the gems each pick-up is worth for the run it is used in. It starts on
 * SessionStart while enabled and stops when disabled (every utility is disabled at the next run
 * start). While it runs, KeepStuffColored tints the gems in the scene, which TileGenerator calls
 * after spawning each new formation; the tints are taken back when it stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoubleGems : Utility {

	public int multiplier = 2;
	public Color doubledColor = new Color(1f, 0.5f, 1f, 1f);

	static DoubleGems running;
	Dictionary<Renderer, Color> tinted = new Dictionary<Renderer, Color>();

	public static int gemValue {
		get { return running != null ? running.multiplier : 1; }
	}

	void SessionStart(){
		if(!enabled) return;

		running = this;
		KeepStuffColored();
	}

	void OnDisable(){
		if(running == this) running = null;

		foreach(KeyValuePair<Renderer, Color> pair in tinted){
			if(pair.Key != null) pair.Key.material.color = pair.Value;
		}
		tinted.Clear();
	}

	public void KeepStuffColored(){
		if(running != this) return;

		foreach(ScrapMetal gem in FindObjectsOfType(typeof(ScrapMetal))){
			foreach(Renderer r in gem.GetComponentsInChildren<Renderer>()){
				if(tinted.ContainsKey(r)) continue;
				tinted[r] = r.material.color;
				r.material.color = doubledColor;
			}
		}
	}
}
