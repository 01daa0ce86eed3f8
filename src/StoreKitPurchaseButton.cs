/*
 * Runs a purchase from a button click. DoTransactionCR sends OnClick to the background and
 * please-wait objects and asks a component on this object to buy through a CallHomer message, then
 * polls until TransactionDone reports the outcome. On error it sends OnClick to the wait and error
 * objects and shows the reported text. On success it sends OnClick to the background and wait
 * objects again, then animates gemQuantity gems flying into the inventory. Selection for keys or a
 * controller is handled only when an enabled UIButtonKeys sits on this object.
 */
using UnityEngine;
using System.Collections;

public class StoreKitPurchaseButton : MonoBehaviour {
	
	public StoreKitController storeController;
	public string itunesProductName = "com.ellevo.tribot.gempack1";
	public int gemQuantity = 5000;
	public Transform flyingGemsOrigin;
	public Transform flyingGemsTarget;
	
	public Transform bgButton;
	public Transform pleaseWaitButton;
	public Transform errorButton;
	public Transform tryAgainButton;
	
	public UILabel errorLabel;
	
	[HideInInspector]
	public bool transactionDone;
	[HideInInspector]
	public bool transactionError;
	[HideInInspector]
	public string errorString;
	
	// used to be able to move to OK button on an error
	private UIButtonKeys buttonKeys;
	
	void OnEnable(){
		buttonKeys = GetComponent<UIButtonKeys>();
		
		// A disabled UIButtonKeys counts as none, so all later selection handling is skipped.
		if(buttonKeys && !buttonKeys.enabled){
			buttonKeys = null;
		}
	}

	void OnClick(){
		
		StartCoroutine(DoTransactionCR());
		
		if(buttonKeys){
			UICamera.selectedObject = null;
		}
		
	}
	
	IEnumerator DoTransactionCR(){
		
		// Flags are cleared first so a result left from an earlier attempt isn't read as this
		// one's.
		transactionDone = false;
		transactionError = false;
		
		// kick off the store buying process
		bgButton.SendMessage("OnClick");
		pleaseWaitButton.SendMessage("OnClick");
		
		// SendMessage reaches every component on this GameObject that has CallHomer, such as
		// AndroidIABPurchaseButton, which starts the store purchase.
		SendMessage("CallHomer");
		
		// hopefully this'll be enough time for the store dialog to pop up
		yield return new WaitForSeconds(0.5f);
		
		// Waits frame by frame until TransactionDone sets the flag; there is no timeout in this
		// loop.
		while(!transactionDone){
			yield return null;
		}
		
		if(transactionError){
			
			pleaseWaitButton.SendMessage("OnClick");
			errorButton.SendMessage("OnClick");
			errorLabel.text = errorString;
			
			if(buttonKeys){
				if(SessionController.usingController){
					UICamera.selectedObject = tryAgainButton.gameObject;
				}
				
				// Sets the try-again button's UIButtonKeys so that clicking it moves selection
				// back to this button.
				tryAgainButton.GetComponent<UIButtonKeys>().selectOnClick = buttonKeys;
			}
			
		}else{
			
			bgButton.SendMessage("OnClick");
			pleaseWaitButton.SendMessage("OnClick");
			
			yield return new WaitForSeconds(0.3f);
			
			float duration = 3f;
			float delay = 0.3f;
			
			// granted everyone who bought gems so they can see the effect
			PlayerInventory.MakeFlyingGemsAndGiveThemSlowly(gemQuantity,delay,duration,flyingGemsOrigin,flyingGemsTarget,transform.parent,30);
			
			if(buttonKeys && SessionController.usingController){
				UICamera.selectedObject = gameObject;
			}
			
		}
		
	}
	
	/// <summary>
	/// Reports the outcome that releases the waiting coroutine; errorString defaults to "Success!"
	/// when no text is passed.
	/// </summary>
	public void TransactionDone(bool error, string errorString="Success!"){
		
		transactionDone = true;
		transactionError = error;
		
		this.errorString = errorString;
		
	}
}
