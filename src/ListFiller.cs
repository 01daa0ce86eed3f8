/*
 * Builds and refreshes a store list of BotDecoration rows inside a UITable. Fill optionally clears
 * the table, then in a deferred callback clones templateItem for each decoration in the category
 * and attaches each decoration to the clone's ListItem. It then calls UpdateBuyButtons, sends
 * TweenFill, and chains the preview buttons' UIButtonKeys by storeOrderInList, wrapping both ends
 * to listBackButton. UpdateBuyButtons rewrites every row's labels, icons, metric names and button
 * text from the current inventory, and ListItem calls it after each purchase. Setting fillTable
 * makes Update rebuild the list on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListFiller : MonoBehaviour {

	public UITable tableTarget;
	public UIDraggablePanel_devoid panelTarget;
	public Transform templateItem;
	public BotDecoration.StoreCategory category;
	public UIFont plainFont, numberFont;
	public Transform listBackButton;
	
	/// <summary>
	/// Set by UpdateBuyButtons when an unlock mission has run out, so the next Update rebuilds the
	/// list without that row.
	/// </summary>
	public bool fillTable = false;
	public string itemNameKey = "name_text";
	public string priceKey = "price_text";
	public string ownedKey = "owned_text";
	public string newKey = "new_text";
	public string iconKey = "item_icon";
	/// <summary>
	/// FindBelow results are used directly, so every key here must name a child under every row.
	/// </summary>
	public string[] smallIconKeys = new string[] {"item_icon_small1","item_icon_small2","item_icon_small3"};
	public string missionIconKey = "mission_icon";
	public string descriptionBlobKey = "description";
	public string descriptionKey = "description_text";
	public string buyButtonTextKey = "equip_button_text";
	public string gemKey = "gem_mesh";
	public string previewButtonKey = "preview_button";
	public string buyButtonKey = "buy_button";
	public bool clearTableBeforeFilling = true;
	
	public void UpdateBuyButtons ()
	{
		var listItems = GetComponentsInChildren<ListItem>();
		
		foreach(var li in listItems){
			var decoration = li.decoration;
			
			var container = li.transform;
			
			var unlockMission = decoration as UnlockMission;
			
			// The first row whose current mission is NoMoreMissions is scaled to zero and the
			// method returns at once. Later rows are left unchanged, the deferred reposition is
			// skipped, and the rebuild triggered by fillTable drops the row.
			if (unlockMission) {
				var m = PlayerInventory.missionsById[PlayerInventory.currentMissions[unlockMission.missionIndex]];
				
				if (m.GetType() == typeof(NoMoreMissions)){
					container.localScale = Vector3.zero;
					
					fillTable = true;
					
					return;
				}
			}
			
			// Category word used in metric names. Utility gives "Utility"; Armor, Jump or FuelTank
			// give "Upgrade"; anything else gives "Decoration". For example, an Armor named X gets
			// preview level name "Upgrade - X".
			string decorTypeName = "Decoration";
			
			if (decoration as Utility) {
				decorTypeName = "Utility";
			} else if (
				decoration as Armor ||
				decoration as Jump ||
				decoration as FuelTank) {
				decorTypeName = "Upgrade";
			}
			
			// Cached on the ListItem so Preview can relink these buttons' key navigation.
			li.previewButton = container.FindBelow(previewButtonKey);
			li.buyButton = container.FindBelow(buyButtonKey);
			
			// Mission rows take the current mission's name for their metrics instead of the
			// decoration's name.
			if (decoration as UnlockMission) {
				var missionIndex = PlayerInventory.currentMissions[(decoration as UnlockMission).missionIndex];
				
				var m = PlayerInventory.missionsById[missionIndex];
				
				container.FindBelow(previewButtonKey).GetComponent<UIButtonMetric>().name = "ViewedUnlockMission" + decorTypeName;
				container.FindBelow(previewButtonKey).GetComponent<UIButtonMetric>().levelName = "Mission - " + m.name;
				container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().levelName = "Mission - " + m.name;
			} else {
				container.FindBelow(previewButtonKey).GetComponent<UIButtonMetric>().name = "Viewed" + decorTypeName;
				container.FindBelow(previewButtonKey).GetComponent<UIButtonMetric>().levelName = decorTypeName + " - " + decoration.name;
				container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().levelName = decorTypeName + " - " + decoration.name;
			}
			container.FindBelow(itemNameKey).GetComponent<UILabel>().text = decoration.GetStoreName();
			container.FindBelow(descriptionKey).GetComponent<UILabel>().text = decoration.GetDescription();
			container.FindBelow(iconKey).GetComponent<UISprite>().spriteName = decoration.storeIconName;
			
			// Small icons get the same sprite as the main icon; bundles show them below.
			foreach(var smallIconKey in smallIconKeys){
				container.FindBelow(smallIconKey).GetComponent<UISprite>().spriteName = decoration.storeIconName;
			}
			
			// Unlike the as-casts above, this matches UnlockMission exactly and not its
			// subclasses. It hides the main icon, shows the mission icon and shrinks all item
			// icons to 1%.
			if (decoration.GetType() == typeof(UnlockMission)) {
				container.FindBelow(iconKey).GetComponent<UISprite>().enabled = false;
				container.FindBelow(missionIconKey).GetComponent<UISprite>().enabled = true;
			
				container.FindBelow(iconKey).transform.localScale = Vector3.one * .01f;
				
				foreach(var smallIconKey in smallIconKeys){
					container.FindBelow(smallIconKey).transform.localScale =Vector3.one * .01f;
				}
			}
			
			// Bundles show the small icons in place of the main icon.
			if (decoration as Bundle) {
				container.FindBelow(iconKey).GetComponent<UISprite>().enabled = false;
				foreach(var smallIconKey in smallIconKeys){
					container.FindBelow(smallIconKey).GetComponent<UISprite>().enabled = true;
				}
			}
			
			if (decoration.GetType() == typeof(UnlockMission)) {
				var missionIndex = PlayerInventory.currentMissions[(decoration as UnlockMission).missionIndex];

				var m = PlayerInventory.missionsById[missionIndex];

				container.FindBelow(missionIconKey).GetComponent<UISprite>().spriteName = m.spriteName;
			}
			
			// Owned rows hide the price and gem, show the owned label, and make the buy button
			// toggle between equip and unequip.
			if (decoration.owned) {
				container.FindBelow(priceKey).GetComponent<UILabel>().enabled = false;
				container.FindBelow(ownedKey).GetComponent<UILabel>().enabled = true;

				container.FindBelow(gemKey).renderer.enabled = false;
				
				if (!decoration.equipped) {
					container.FindBelow(buyButtonTextKey).GetComponent<UILabel>().text = "equip";
					
					// The metric name is assigned in a deferred callback that looks up the button
					// again through the captured container.
					DevoidUtil.InvokeLater(this, null, 
						delegate() {
							container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().name = "Equipped" + decorTypeName;
						}
					);
				} else {
					container.FindBelow(buyButtonTextKey).GetComponent<UILabel>().text = "unequip";
					
					DevoidUtil.InvokeLater(this, null, 
						delegate() {
							container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().name = "Unequipped" + decorTypeName;
						}
					);
				}
				container.FindBelow(buyButtonTextKey).parent.GetComponent<UIButton>().isEnabled = true;
			} else {
				container.FindBelow(priceKey).GetComponent<UILabel>().text = "" + decoration.GetPrice();
				container.FindBelow(priceKey).GetComponent<UILabel>().enabled = true;
				// An unowned utility that is not used on purchase shows its stock count, e.g.
				// "owned: 3". The cast to Utility relies on this category holding Utility items.
				if (decoration.storeCategory == BotDecoration.StoreCategory.Utilities && (decoration as Utility).momentToUse != Utility._MomentToUse.OnBuy && PlayerInventory.ownedUtilities[decoration.name] > 0){
				 	container.FindBelow(ownedKey).GetComponent<UILabel>().enabled = true;
					container.FindBelow(ownedKey).GetComponent<UILabel>().text = "owned: " + PlayerInventory.ownedUtilities[decoration.name];
				} else if (decoration as Bundle && PlayerInventory.ownedUtilities[(decoration as Bundle).bundleOf.name] > 0){
					container.FindBelow(ownedKey).GetComponent<UILabel>().enabled = true;
					container.FindBelow(ownedKey).GetComponent<UILabel>().text = "owned: " + PlayerInventory.ownedUtilities[(decoration as Bundle).bundleOf.name];
				} else {
					container.FindBelow(ownedKey).GetComponent<UILabel>().enabled = false;
				}
				container.FindBelow(gemKey).renderer.enabled = true;
				
				if (decoration.locked) {
					container.FindBelow(buyButtonTextKey).GetComponent<UILabel>().text = "locked";
					
					// The description names the first unowned dependency. If none is found, the
					// name stays empty and the text reads "locked. buy  to unlock.".
					var dependencyName = "";
					foreach (var d in decoration.dependencies){
						if (!d.owned){
							dependencyName = d.GetStoreName();
							break;
						}
					}

					container.FindBelow(descriptionKey).GetComponent<UILabel>().text = "locked. buy " + dependencyName + " to unlock.";
				} else {
					container.FindBelow(buyButtonTextKey).GetComponent<UILabel>().text = "buy";
					
					container.FindBelow(buyButtonTextKey).parent.GetComponent<UIButton>().isEnabled = true;
					
					if (decoration as UnlockMission) {
						container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().name = "BoughtUnlockMission";
					} else {
						container.FindBelow(buyButtonKey).GetComponent<UIButtonMetric>().name = "Bought" + decorTypeName;
					}
				}
			}

			// The "new" badge stays until the name is in viewedDecorations, which ListItem.Preview
			// adds to only for affordable items.
			if (PlayerInventory.viewedDecorations.Contains(decoration.name)){
				container.FindBelow(newKey).GetComponent<UILabel>().enabled = false;
			} else {
				container.FindBelow(newKey).GetComponent<UILabel>().enabled = true;
			}
			
		}

		// Repositioning and panel clamping are deferred until after the labels change.
		DevoidUtil.InvokeLater(this, null, delegate() {
			tableTarget.Reposition();
			panelTarget.RestrictWithinBounds(false);
		});		
	}
	
	/// <summary>
	/// The parameterless overload focuses the first row.
	/// </summary>
	public void Fill()
	{
		Fill(true);
	}
	
	public void Fill (bool setSelected)
	{
		var table = tableTarget.transform;
		
		if (clearTableBeforeFilling){
			foreach(Transform c in table) {
				// Unity's Destroy removes objects at the end of the frame, not immediately.
				Destroy(c.gameObject);
			}
		}
		
		GameObject first = null;
		int firstOrder = 999999999;
		// Preview buttons keyed by storeOrderInList. Rows sharing an order overwrite each other
		// here, so only the last one of them joins the key chain.
		Dictionary<int, Transform> buttons = new Dictionary<int, Transform>();
		
		DevoidUtil.InvokeLater(this, null, delegate() {
			foreach(BotDecoration b in PlayerInventory.decorationsByType[category]){
				var utility = b as Utility;
				
				// Utilities that are used on a magic box win are never listed.
				if (utility && utility.momentToUse == Utility._MomentToUse.OnMagicBoxWin) continue;
				
				var unlockMission = b as UnlockMission;
				
				if (unlockMission) {
					var m = PlayerInventory.missionsById[PlayerInventory.currentMissions[unlockMission.missionIndex]];
					
					if (m.GetType() == typeof(NoMoreMissions)){
						continue;
					}
				}
				
				var container = Instantiate(templateItem) as Transform;
				
				container.parent = table;
				container.localPosition = Vector3.zero;
				container.localScale = Vector3.one;
				// Rows are named by store order, e.g. "__item_3".
				container.name = "__item_" + b.storeOrderInList;
				
				if (b.storeOrderInList < firstOrder) {
					firstOrder = b.storeOrderInList;
					first = container.gameObject;
				}
				
				buttons[b.storeOrderInList] = container.FindBelow(previewButtonKey);
				
				container.GetComponentInChildren<ListItem>().decoration = b;
				container.GetComponentInChildren<ListItem>().tapToPreview.text = ListItem.tapToPreviewText;
				
				// Each row starts with its description blob hidden.
				NGUITools.SetActive(container.FindBelow(descriptionBlobKey).gameObject, false);
			}

			// Runs once all rows exist, so every row gets its text in one pass.
			UpdateBuyButtons();

			SendMessage("TweenFill");

			List<int> keys = new List<int>();
			
			foreach(var k in buttons.Keys) keys.Add(k);
			
			// Sorting gives key navigation in store order. Example: orders 2, 5 and 9 link 2 up to
			// the back button and back down to 2, chain 2-5-9, and link 9 down to back and back up
			// to 9.
			keys.Sort();
			
			for (int index = 0;index < keys.Count;index++) {
				var b = buttons[keys[index]];
				UIButtonKeys bk = b.GetComponent<UIButtonKeys>();
				
				if (bk) {
					if (index > 0) {
						bk.selectOnUp = buttons[keys[index - 1]].GetComponent<UIButtonKeys>();
					} else {
						bk.selectOnUp = listBackButton.GetComponent<UIButtonKeys>();
						listBackButton.GetComponent<UIButtonKeys>().selectOnDown = bk;
						
						// Only the first row is ever given focus, and only when setSelected is
						// true.
						if (setSelected) UICamera.selectedObject = bk.gameObject;
					}
					
					if (index < keys.Count - 1) {
						bk.selectOnDown = buttons[keys[index + 1]].GetComponent<UIButtonKeys>();
					} else {
						bk.selectOnDown = listBackButton.GetComponent<UIButtonKeys>();
						listBackButton.GetComponent<UIButtonKeys>().selectOnUp = bk;
					}
				}
			}
			
			tableTarget.Reposition();
		});
	}
	
	void Update ()
	{
		// The flag is cleared before Fill, so one request causes one rebuild.
		if (fillTable){
			fillTable = false;
			Fill();
		}
	}
}
