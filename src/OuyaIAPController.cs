/*
 * Holds a static instance slot and a list of purchase buttons; its own code neither sets nor reads
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

public class OuyaIAPController : MonoBehaviour {
	
    public List<OuyaIAPPurchaseButton> purchaseButtons;

    public static OuyaIAPController instance;
}
