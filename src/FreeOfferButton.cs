/*
 * Gives a coin reward for a free offer and then hides its button. OnClick arms waitForPause. If
 * there is no UIButtonOpenURL, the reward is paid at once; otherwise it is paid when the app
 * resumes. The reward marks the offer as used in PlayerInventory.shouldShowOffers, saves, launches
 * flying gems and disables the button. After delays it plays a tween, sends OnKey, and reruns
 * OnEnable, which squashes the used button and asks the parent UITable to reposition.
 */
using UnityEngine;

public class FreeOfferButton : MonoBehaviour {
	
	public Transform flyingGemsOrigin, flyingGemsTarget;
	public string offerKeyName = "facebook";
	public bool updateTable = true;
	public int coinsToGive = 500;
	
	bool waitForPause = false;
	
	void OnApplicationPause (bool paused)
	{
		Debug.Log("OnAppPause");
		// Clearing waitForPause first means later resumes do not pay again.
		if (waitForPause && !paused){
			waitForPause = false;
			var flyingGemsStartTime = 1f;
			var flyingGemsDelayTime = .3f;
			
			PlayerInventory.shouldShowOffers[offerKeyName] = false;
			PlayerInventory.Save();
			
			PlayerInventory.MakeFlyingGemsAndGiveThemSlowly(
				coinsToGive,
				flyingGemsDelayTime,
				flyingGemsStartTime,
				flyingGemsOrigin,
				flyingGemsTarget,
				transform.parent,
				10
			);
			
			
			GetComponent<UIButton>().isEnabled = false;
			// The flying gems start after 1 second with 0.3 seconds between them, so this fires at
			// 1.3 seconds and the OnEnable call below at 1.8 seconds.
			DevoidUtil.InvokeLater(
				this,
				flyingGemsStartTime + flyingGemsDelayTime,
				delegate () {
					GetComponent<TweenScale>().Play(true);
					SendMessage("OnKey", KeyCode.UpArrow);
				}
			);
			
			DevoidUtil.InvokeLater(
				this,
				flyingGemsStartTime + flyingGemsDelayTime + .5f,
				delegate() {
					OnEnable();
				}
			);
		}
	}
	
	void OnEnable ()
	{
		DevoidUtil.InvokeLater(
			this,
			null,
			delegate () {
				// An offer key not yet in the dictionary defaults to shown.
				if (!PlayerInventory.shouldShowOffers.ContainsKey(offerKeyName)) PlayerInventory.shouldShowOffers[offerKeyName] = true;
				
				if (!PlayerInventory.shouldShowOffers[offerKeyName]){
					// The button is scaled to 0.001 rather than deactivated, so it stays in the
					// table and in key navigation.
					transform.localScale = Vector3.one * .001f;
					
					if ( updateTable ) {
						UITable t = NGUITools.FindInParents<UITable>(gameObject);
						
						if (t != null){
							t.repositionNow = true;
						}
					}
				}
				
			}
		);	
	}
	
	void OnHover (bool isOver)
	{
		if (isOver && UICamera.selectedObject == gameObject){
			// When a squashed button gets keyboard focus, the last key is sent again so focus
			// moves past it.
			if (transform.localScale.y < 0.1f){
				Debug.Log(name + " is squished, repeating OnKey(" + UILastKey.lastKey + ")");
				SendMessage("OnKey", UILastKey.lastKey);
			}
		}
	}
	
	void OnClick () {
		waitForPause = true;
		
		if (GetComponent<UIButtonOpenURL>() == null){
			OnApplicationPause(false);
		}
	}
}
