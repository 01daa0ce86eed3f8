/*
 * Spins the object by rotate degrees per second, and Sample rebuilds that pose for a given time.
 */
using UnityEngine;

public class Rotator : SpritePackerAnimation
{
	public Vector3 rotate;

	public override void Sample(float time, Vector3 camPos)
	{
		transform.rotation = Quaternion.identity;
		float tick = 0.01f;
		while(time > 0.0f)
		{
			transform.Rotate(rotate*tick);
			time -= tick;
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(rotate*Time.deltaTime);
	}
}
