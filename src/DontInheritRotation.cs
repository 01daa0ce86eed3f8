/*
 * Each frame sets the local rotation to the inverse of the parent's local rotation.
 */
using UnityEngine;

public class DontInheritRotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
		if( transform.parent != null )
			transform.localRotation = Quaternion.Inverse( transform.parent.localRotation );

	}
}
