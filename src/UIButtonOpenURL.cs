/*
 * Opens its URL when clicked, sending the player out of the app.
 */
using UnityEngine;

public class UIButtonOpenURL : MonoBehaviour {

	public string url;

	void OnClick(){
		if(enabled) Application.OpenURL(url);
	}
}
