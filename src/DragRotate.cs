/*
 * Turns mouse drags into torque on this object's rigidbody. While the left button is held, screen
 * movement becomes a rotation axis and speed. On release, a filtered speed is applied as a
 * velocity change so the object keeps spinning.
 */
using UnityEngine;

public class DragRotate : MonoBehaviour
{
	public Camera camera;
	bool dragging = false;
	Vector3 axis;
	float speed = 0, filteredSpeed = 0;
	Vector2 lastPos;
	public float degreesPerScreen = 180;
	public float speedOnRelease = 100;
	
	// Update is called once per frame
	void Update () {
		Vector2 mousePos = Input.mousePosition;
		// Normalizing by screen size makes speed independent of resolution: a drag of a tenth of
		// the screen with degreesPerScreen 180 gives speed 18.
		Vector2 normMousePos = new Vector2(mousePos.x / Screen.width, mousePos.y / Screen.height);
		
		if(!dragging && Input.GetMouseButtonDown(0))
		{

			dragging = true;
			filteredSpeed = 0;
			
			lastPos = normMousePos;
		}
		
		if (dragging)
		{
			if(Input.GetMouseButtonUp(0))
			{
				dragging = false;
				// On release the push is filteredSpeed times 5 along the last axis, as a velocity
				// change that ignores mass.
				rigidbody.AddTorque(axis.normalized*filteredSpeed * 5, ForceMode.VelocityChange);
				filteredSpeed = 0;
			}
			else
			{
				Vector2 diff = normMousePos-lastPos;
				// Lerp with t = 1 returns its target, so speed is just this frame's drag length
				// times degreesPerScreen.
				speed = Mathf.Lerp(speed, diff.magnitude * degreesPerScreen, 1f);
				// For near-zero movement the previous axis is kept rather than recomputed.
				if (speed > 0.001f)
					axis = Vector3.Cross(camera.cameraToWorldMatrix * (Vector4)diff, camera.transform.forward);
				
				rigidbody.AddTorque(axis.normalized * speed);
				
				// The first sample seeds the filter; later samples move it 40 percent toward the
				// current speed, which smooths jitter before release.
				if(filteredSpeed == 0)
					filteredSpeed = speed;
				else
					filteredSpeed = Mathf.Lerp(filteredSpeed, speed, 0.4f);
			}
		}
		
		lastPos = normMousePos;
	}
}
