/*
 * The iOS store controller that StoreKitPurchaseButton names as its storeController. Nothing in the
 * game calls it.
 */
using UnityEngine;

public class StoreKitController : MonoBehaviour {
}
