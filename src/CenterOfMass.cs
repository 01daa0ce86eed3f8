/*
 * Applies localCenterOfMass to the required Rigidbody each time the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CenterOfMass : MonoBehaviour
{
	public Vector3 localCenterOfMass = Vector3.zero;
	
	void OnEnable ()
    {
        rigidbody.centerOfMass = localCenterOfMass;
	}

}
