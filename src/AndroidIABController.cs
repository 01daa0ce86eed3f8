/*
 * Buys a product through the Google billing plug-in. The answer goes back to the purchase button
 * that asked for the product (the StoreKitPurchaseButton beside an AndroidIABPurchaseButton that
 * names this controller and that product) through TransactionDone.
 */
using UnityEngine;

public class AndroidIABController : MonoBehaviour {

	public void PurchaseProduct(string productId){
		StoreKitPurchaseButton button = FindButton(productId);

		Prime31.IABPlugin.purchaseProduct(productId, delegate(bool paid, string message) {
			button.TransactionDone(!paid, message);
		});
	}

	StoreKitPurchaseButton FindButton(string productId){
		foreach(AndroidIABPurchaseButton b in FindObjectsOfType(typeof(AndroidIABPurchaseButton))){
			if(b.storeController == this && b.googleProductName == productId) return b.GetComponent<StoreKitPurchaseButton>();
		}
		return null;
	}
}
