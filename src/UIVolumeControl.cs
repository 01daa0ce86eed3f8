/*
 * Mirrors and toggles the music or sound flag stored in PlayerInventory, depending on soundType.
 * The checkbox is synced on enable, and each click flips the matching flag and then applies it via
 * VolumeControl.UpdateVolumes.
 */
using UnityEngine;

public class UIVolumeControl : MonoBehaviour
{
    public VolumeControl.SoundType soundType;
    public UICheckbox checkbox;

    void OnEnable()
    {
        if( checkbox )
        {
            // The checkbox is set through InvokeLater only when one is assigned; soundType values
            // other than Music and Sound leave it unchanged.
            DevoidUtil.InvokeLater( this, null, delegate() {
                if( soundType == VolumeControl.SoundType.Music )
                    checkbox.isChecked = PlayerInventory.musicEnabled;
                else if( soundType == VolumeControl.SoundType.Sound )
                    checkbox.isChecked = PlayerInventory.soundEnabled;
            });
        }
    }

    void OnClick ()
    {
        if( soundType == VolumeControl.SoundType.Music )
            PlayerInventory.musicEnabled = !PlayerInventory.musicEnabled;
        else if( soundType == VolumeControl.SoundType.Sound )
            PlayerInventory.soundEnabled = !PlayerInventory.soundEnabled;

        // Volumes are reapplied even when soundType matched neither branch.
        VolumeControl.UpdateVolumes();
    }
}
