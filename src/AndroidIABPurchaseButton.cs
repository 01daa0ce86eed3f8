/*
 * Passes its product name to the store controller's PurchaseProduct when CallHomer is invoked,
 * which StoreKitPurchaseButton does by message.
 */
using UnityEngine;

public class AndroidIABPurchaseButton : MonoBehaviour {

	public AndroidIABController storeController;
	public string googleProductName = "com.ellevo.tribot.gempack1";

	void CallHomer(){
		storeController.PurchaseProduct(googleProductName);
	}
}
