/*
 * Binds an on/off checkbox pair to one of two static PlayerInventory flags, chosen by optionToSet.
 * The callback given to DevoidUtil.InvokeLater on enable copies the flag into the checkboxes, and
 * UpdateSettings writes the on box back into the flag.
 */
using UnityEngine;

public class BinaryOption : MonoBehaviour {

    public enum _MenuOptions { Tutorial, Helpers }
    public _MenuOptions optionToSet;

    public UICheckbox_devoid onButton;
    public UICheckbox_devoid offButton;

    void OnEnable() {
        DevoidUtil.InvokeLater(this, null, () =>
        {
            if (optionToSet == _MenuOptions.Tutorial)
            {
                onButton.isChecked = PlayerInventory.tutorialEnabled;
            }
            else if (optionToSet == _MenuOptions.Helpers)
            {
                onButton.isChecked = PlayerInventory.helpersEnabled;
            }
            
            // The off box always mirrors the on box, so the pair shows a single choice. If no
            // option matches, the on box keeps whatever state it had.
            offButton.isChecked = !onButton.isChecked;
        });
    }

    /// <summary>
    /// Only onButton is read, so the flag follows the on box whatever the off box shows.
    /// </summary>
    private void UpdateSettings()
    {
        if (optionToSet == _MenuOptions.Tutorial)
        {
            PlayerInventory.tutorialEnabled = onButton.isChecked;
        }
        else if (optionToSet == _MenuOptions.Helpers)
        {
            PlayerInventory.helpersEnabled = onButton.isChecked;
        }
    }
}
