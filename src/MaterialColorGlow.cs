/*
 * Cycles the renderer's material color between minColor and maxColor along curve once every period
 * seconds.
 */
using UnityEngine;

public class MaterialColorGlow : MonoBehaviour {
	
	public Color minColor = Color.white;
	public Color maxColor = Color.white;
	public float period = 1.5f;
	public AnimationCurve curve;
	public bool ignoreTimeScale = false;
	
	float time;
	Material material;

	// Use this for initialization
	void Start () {
		// Reading renderer.material gives this renderer its own material instance.
		material = renderer.material;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!ignoreTimeScale){
			time = Mathf.Repeat(time + Time.deltaTime, period);
		} else {
			time = Mathf.Repeat(Time.realtimeSinceStartup, period);
		}
		
		// Phase is time divided by period; for example, 0.75 of 1.5 gives 0.5.
		material.color = DevoidUtil.CurveLerp(minColor, maxColor, time/period, curve, true);
		
	}
}
