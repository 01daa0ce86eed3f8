/*
 * Stores the product identifier a purchase button asks for, editable in the inspector.
 */
using UnityEngine;

public class OuyaIAPPurchaseButton : MonoBehaviour {
	
	public string ouyaProductName = "com.ellevo.tribot.gempack1";
	
}
