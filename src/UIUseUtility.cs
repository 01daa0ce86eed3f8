/*
 * A button that spends one owned unit of a utility. It keeps the "x" count label current and, on
 * click, decrements and saves the inventory. It then turns the utility on and tells the parent
 * button group to hide and that an item was used. Session-start items get their start messages
 * immediately.
 */
using UnityEngine;
using Prime31;

public class UIUseUtility : MonoBehaviour {
    public Utility utility;
    public UILabel countLabel;

	void SessionStart() {
        OnEnable();
	}
	
	void OnEnable() {
        int count = PlayerInventory.ownedUtilities[utility.name];
        countLabel.text = "x" + count;
	}
	
	void CheckEnable() {
        // A count of zero disables the button and any other count enables it; the label is
        // refreshed inside the same callback.
        DevoidUtil.InvokeLater(this, null, delegate() {
            int count = PlayerInventory.ownedUtilities[utility.name];
            UIButton button = GetComponent<UIButton>();
            if (count == 0) {
                button.isEnabled = false;
            } else {
                button.isEnabled = true;
            }
            countLabel.text = "x" + count;
        });
	}
	
	void OnClick() {
        // Clicks are ignored while the component or its button is disabled, so a panel whose
        // buttons were switched off cannot spend items.
        if (!enabled || !GetComponent<UIButton>().isEnabled) {
            return;
        }
        if (PlayerInventory.ownedUtilities[utility.name] > 0) {
            PlayerInventory.ownedUtilities[utility.name]--;
            PlayerInventory.Save();
            int count = PlayerInventory.ownedUtilities[utility.name];
            countLabel.text = "x" + count;

            utility.enabled = true;
            // usedItem stops the group's clock coroutines early, and Update then flags the end
            // game for reset.
            DevoidUtil.GetComponentInParents<UtilityButtons>(transform).shouldHide = true;
            DevoidUtil.GetComponentInParents<UtilityButtons>(transform).usedItem = true;
            if (utility.momentToUse == Utility._MomentToUse.SessionStart) {
                utility.SendMessage("SessionStart", SendMessageOptions.DontRequireReceiver);
                utility.SendMessage("SessionStartFinal", SendMessageOptions.DontRequireReceiver);
            } else if (utility.momentToUse == Utility._MomentToUse.SessionEnd) {

            }

            UICamera.selectedObject = null;
        }
	}
}
