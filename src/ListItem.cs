/*
 * A store row that previews and buys its decoration and keeps controller navigation consistent.
 * OpenClose toggles the preview and uses static currentlyOpened to close any other open row first.
 * It also resets every sibling's hint text. Preview dresses GarageBot.instance with the decoration
 * and splices the buy button into the UIButtonKeys chain under the preview button, undoing this on
 * close. Buy toggles equip for owned items, or charges coins and records ownership. It then saves,
 * resets decorations and has the parent ListFiller refresh every row.
 */
using System.Collections;
using UnityEngine;

public class ListItem : MonoBehaviour {
	public BotDecoration decoration;
	
	public bool opened = false;

	public GameObject notEnoughGemsGambiButton;
	
	public UILabel	tapToPreview;
	public Transform previewButton;
	public Transform buyButton;

	/// <summary>
	/// Hint text switches to the MOGA button label while a MOGA controller is connected.
	/// </summary>
	public static string tapToPreviewText {
		get {
			if (MOGAController.isConnected || MOGAController.isConnectedAsHID){
				return "[MOGA_A] to preview";
			} else {
				return "tap to preview";
			}
		}
	}
	
	public static string tapToCloseText {
		get {
			if (MOGAController.isConnected || MOGAController.isConnectedAsHID){
				return "[MOGA_A] to close";
			} else {
				return "tap to close";
			}
		}
	}
	
	/// <summary>
	/// Tracks the single open row, so opening one closes the other.
	/// </summary>
	static ListItem currentlyOpened;

	void OpenClose () {
		opened = !opened;

		if (opened) {
			if (currentlyOpened != null) {
				// Preview(false) restores the old row's key chain before this row splices its own.
				currentlyOpened.Preview(false);
				currentlyOpened.opened = false;
			}
			
			foreach(var li in transform.parent.GetComponentsInChildren<ListItem>()){
				li.tapToPreview.text = tapToPreviewText;
			}
			
			tapToPreview.text = tapToCloseText;
			
			currentlyOpened = this;
		} else {
			currentlyOpened = null;
			tapToPreview.text = tapToPreviewText;
		}
		
		PlayerInventory.ResetPlayerDecorations(true, true);
		Preview(opened);
	}
	
	void Preview (bool show)
	{
		var garageBot = GarageBot.instance.transform;
		
		var previewButtonKeys = previewButton.GetComponent<UIButtonKeys>();
		var buyButtonKeys = buyButton.GetComponent<UIButtonKeys>();
		
		if (show){
			PlayerInventory.ClearPlayerDecorationsOfGroup(decoration.decorationGroup, true, true);

			var garageDecoration = PlayerInventory.FindDecoration(garageBot, decoration);

			garageDecoration.Activate();

			// Only affordable items are marked as viewed, so the "new" badge stays on items the
			// player cannot yet afford.
			if (decoration.GetPrice() <= PlayerInventory.totalCoins){
				PlayerInventory.viewedDecorations.Add(decoration.name);
				PlayerInventory.Save();
			}
			
			// link the button keys so it still works
			var oldDown = previewButtonKeys.selectOnDown;
			
			buyButtonKeys.selectOnUp = previewButtonKeys;
			buyButtonKeys.selectOnDown = oldDown;
			
			previewButtonKeys.selectOnDown = buyButtonKeys;
			
			oldDown.selectOnUp = buyButtonKeys;
		} else {
			PlayerInventory.ResetPlayerDecorations(true, true);
			
			// link the button keys so it still works
			previewButtonKeys.selectOnDown = buyButtonKeys.selectOnDown;
			previewButtonKeys.selectOnDown.selectOnUp = previewButtonKeys;
		}
	}
	
	void Buy ()
	{
		// Locked items return before any save or refresh.
		if (decoration.locked) return;
		
		if (decoration.owned) {
			if (decoration.equipped){
				decoration.equipped = false;
				SoundTable.PlaySound("shop unequip");
			} else {
				decoration.equipped = true;
				SoundTable.PlaySound("shop equip");
			}
		} else {
			if (decoration.GetPrice() > PlayerInventory.totalCoins){
				notEnoughGemsGambiButton.SendMessage("OnClick");
				
				// With a controller, focus goes to the yes button and the no button returns focus
				// to this buy button.
				if (SessionController.usingController){
					var yesButton = GameObject.Find("Button_moreGems_yes_BUTTONKEYS").GetComponent<UIButtonKeys>();
					var noButton  = GameObject.Find("Button_moreGems_nope_BUTTONKEYS").GetComponent<UIButtonKeys>();

					var selfButton = buyButton.GetComponent<UIButtonKeys>();
					
					if (yesButton && yesButton.enabled){
						UICamera.selectedObject = yesButton.gameObject;
						
						noButton.selectOnClick = selfButton;
						
						SessionController.instance.garage.lastBuyButton = selfButton;
					}
				}
			} else {
				PlayerInventory.totalCoins -= decoration.GetPrice();
				
				// Upgrades and PimpMyBot items become owned and equipped in their group. Utilities
				// gain one unit of stock. Other categories are only charged.
				switch (decoration.storeCategory){
					case BotDecoration.StoreCategory.PimpMyBot:
					case BotDecoration.StoreCategory.Upgrades:
						PlayerInventory.ownedDecorations.Add(decoration.name);
						PlayerInventory.equippedDecorationByGroup[decoration.decorationGroup] = decoration;
						break;
					case BotDecoration.StoreCategory.Utilities:
						PlayerInventory.ownedUtilities[decoration.name]++;
						break;
				}
				
				decoration.SendMessage("OnBuy", SendMessageOptions.DontRequireReceiver);
				SessionController.instance.InventoryChanged();

				SoundTable.PlaySound("shop buy");
				// Non-utility purchases also play the equip sound, since they are equipped on
				// purchase.
				if (!(decoration as Utility)) {
					SoundTable.PlaySound("shop equip");
				}
				
				if (decoration as UnlockMission) {
					// selectedobject is null now, mission panel doesnt exist yet
					// > wait for it in a coroutine
					UICamera.selectedObject = null;
					StartCoroutine(SetContinueButtonKeysCR());
					
					SessionController.instance.sellMissions.noButton.GetComponent<UIButtonKeys>().selectOnClick = buyButton.GetComponent<UIButtonKeys>();
				}
			}
		}
		
		// Every path that gets past the locked check saves and refreshes all rows.
		PlayerInventory.Save();
		PlayerInventory.ResetPlayerDecorations(true, true);
		
		NGUITools.FindInParents<ListFiller>(gameObject).UpdateBuyButtons();
	}
	
	IEnumerator SetContinueButtonKeysCR()
	{
		// Polls once per frame until the continue button exists, then links it back to this buy
		// button.
		for (;;){
			
			var obj = GameObject.Find("missions_continue_button_BUTTONKEYS");
			
			if (obj){
				obj.GetComponent<UIButtonKeys>().selectOnClick = buyButton.GetComponent<UIButtonKeys>();
				
				break;
			}
			
			yield return null;
		}
	}

}
