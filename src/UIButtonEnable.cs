/*
 * On click, changes the active state of its objects; Toggle flips each one.
 */
using UnityEngine;

public class UIButtonEnable : MonoBehaviour {

	public enum Action { Toggle }

	public GameObject[] objects;
	public Action action = Action.Toggle;

	void OnClick(){
		if(!enabled) return;

		foreach(GameObject obj in objects){
			if(action == Action.Toggle) NGUITools.SetActive(obj, !obj.active);
		}
	}
}
