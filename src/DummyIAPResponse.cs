/*
 * Holds inspector settings for a simulated purchase result: success, error text and the delay
 * before answering.
 */
using UnityEngine;

public class DummyIAPResponse : MonoBehaviour {

	public bool success = true;
	public string errorMsg = "This is a test error message. Please disregard me!";
	public float timeUntilResponse = 2f;
	
}
