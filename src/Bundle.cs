/*
 * A store item that adds quantity units of another utility to the owned count, keyed by that
 * utility's name. Its own name and description templates are filled with that utility's store
 * name.
 */
using UnityEngine;

public class Bundle : Utility {
	
	public Utility bundleOf;
	public int quantity;
	
	void OnBuy(){
		PlayerInventory.ownedUtilities[bundleOf.name] += quantity;
	}
	
	public override string GetDescription(){
		return string.Format(storeDescription,bundleOf.GetStoreName());
	}
	
	public override string GetStoreName(){
		return string.Format(storeName,bundleOf.GetStoreName());
	}
}
