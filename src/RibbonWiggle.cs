/*
 * Swings the local Z rotation between minZ and maxZ on a sine wave, optionally only on Android.
 */
using UnityEngine;

public class RibbonWiggle : MonoBehaviour {

	public float minZ;
	public float maxZ;
	public float period;
	public bool onlyOnAndroid = false;
	
	float currentTime = 0;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(onlyOnAndroid && Application.platform != RuntimePlatform.Android)
			return;
		
		// With period 2, at 0.5 seconds t is 0.25 and the angle reaches maxZ. At 1 second t is
		// 0.5, sin is 0 and the angle sits midway.
		currentTime = Mathf.Repeat(currentTime + Time.deltaTime, period);
		
		float t = currentTime/period;
		float mul = Mathf.Sin(t * 2*Mathf.PI);
		float newZ = Mathf.Lerp(minZ, maxZ, (mul+1)/2f);
		
		// The X and Y Euler angles are kept; only Z is replaced.
		Vector3 r = transform.localRotation.eulerAngles;
		r.z = newZ;
		
		transform.localRotation = Quaternion.Euler(r);
	}
}
