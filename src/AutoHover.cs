/*
 * Bobs the object's local y around its starting height, sampling curve at t/period over a looping
 * period and scaling by amplitude; x and z are left untouched.
 */
using UnityEngine;

public class AutoHover : MonoBehaviour
{
	public float amplitude = 0.3f;
	public AnimationCurve curve;
	public float period = 1.5f;
	private Vector3 pivot;
	private float t;

	private void Start()
	{
		pivot = transform.localPosition;

		t = 0;
	}

	private void Update()
	{
		t = Mathf.Repeat(t + Time.deltaTime, period);

		float noise = (curve.Evaluate(t/period));
		Vector3 pos = transform.localPosition;
		pos.y = pivot.y + noise*amplitude;
		transform.localPosition = pos;
	}
}
