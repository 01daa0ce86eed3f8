/*
 * Spins this object's rigidbody with torque every frame, driven by the magic-box rotate values
 * read from SessionController's secondary inputs.
 */
using UnityEngine;

public class AxisRotate : MonoBehaviour {

    public float speed = 500;
    public string horizontalAxis = "Horizontal";
    public string verticalAxis = "Vertical";
    public string ouyaHorizontalAxis = "LX";
    public string ouyaVerticalAxis = "LY";
	
	// Update is called once per frame
	void Update () {
        float rotX = SessionController.instance.secondaryInputs.magicBoxRotateX;
		float rotY = SessionController.instance.secondaryInputs.magicBoxRotateY;

		// Horizontal input turns about world down and vertical input about world right. Scaling by
		// speed and Time.deltaTime makes each push proportional to frame length: input 1, speed
		// 500 and deltaTime 0.02 give torque of magnitude 10.
		rigidbody.AddTorque(rotX * speed * Time.deltaTime * -Vector3.up);
        rigidbody.AddTorque(rotY * speed * Time.deltaTime * Vector3.right); 
	}
}
