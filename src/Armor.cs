/*
 * Strips armor off in stages. Each Drop call hides the next group of renderers and leaves a
 * short-lived copy that slides away. When the armor is equipped, Reset shows every group again and
 * restarts from the first stage.
 */
using UnityEngine;

public class Armor : ActivateMesh {

	[System.Serializable]
	public class _PropList{
		public Renderer[] props;
	}
	
	public _PropList[] propsToDrop;
	public int livesToGive = 1;
	
	/// <summary>
	/// Index of the next group Drop will remove; it runs from 0 up to propsToDrop.Length, and once
	/// it reaches that value further Drop calls do nothing.
	/// </summary>
	private int currentDropLevel = 0;
	
	public override void Reset(){
		
		if(!equipped) return;
		
		for(int i=0; i < propsToDrop.Length ;i++){
			foreach(Renderer p in propsToDrop[i].props){
				p.enabled = true;
			}
		}
		
		currentDropLevel = 0;
	}
	
	public void Drop(){
		
		if(currentDropLevel < propsToDrop.Length){
			
			foreach(Renderer p in propsToDrop[currentDropLevel].props){
				
				// The copy's target is 4 units up and 5 back from the prop, pushed forward by the
				// bot's current speed; with speed 10 the net forward shift is +5.
				Vector3[] pos = new Vector3[] {
					p.transform.position + (4f * Vector3.up) + (1f*Vector3.back) + (1 * BotController.instance.speed * Vector3.forward),
					p.transform.position + (4f * Vector3.up) + (5f*Vector3.back) + (1 * BotController.instance.speed * Vector3.forward)
				};
				
				// The copy takes the prop's parent and local pose so it starts exactly where the
				// hidden original sits.
				GameObject clone = Instantiate(p.gameObject) as GameObject;
				clone.transform.parent = p.transform.parent;
				clone.transform.localPosition = p.transform.localPosition;
				clone.transform.localRotation = p.transform.localRotation;
				clone.transform.localScale = p.transform.localScale;
				
				iTween.MoveTo(clone,iTween.Hash(
					"position", pos[1],
					"time", 1f));
				
				// Marking the copy as excluded from blinking and destroying it after 5 seconds
				// keeps the falling piece a short, independent effect.
				clone.AddComponent<ExcludeFromBlink>();
				
				Destroy(clone,5f);
				
				p.enabled = false;
			}
			
			currentDropLevel++;
		}
	}
}
