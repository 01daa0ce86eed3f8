/*
 * Loops localScale from minScale to maxScale along curve, restarting every period seconds.
 */
using UnityEngine;

public class ScaleGlow : MonoBehaviour {
	public Vector3 minScale;
	public Vector3 maxScale;
	public AnimationCurve curve;
	public float period = 1.5f;

	private float time;

	void Update () {
		time = Mathf.Repeat (time + Time.deltaTime, period);
		transform.localScale = DevoidUtil.CurveLerp (minScale, maxScale, time / period, curve);
	}
}
