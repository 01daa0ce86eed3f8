/*
 * Publishes the last GarageBot to start through a static instance.
 */
using UnityEngine;

public class GarageBot : MonoBehaviour {

	public static GarageBot instance;
	
	void Start () {
		instance = this;
	}

}
