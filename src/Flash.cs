/*
 * Shows the flash panel only once per GlobalController.showFlash request: enabling it consumes the
 * flag, and if the flag was already clear, it deactivates itself.
 */
using UnityEngine;

/// <summary>
/// Turns itself off when GlobalController.showFlash is false.
/// This allows all levels to have their own flash panel, without duplicating logic.
/// </summary>
public class Flash : MonoBehaviour
{
	void OnEnable()
    {
        if( GlobalController.showFlash )
            GlobalController.showFlash = false;
        else
            gameObject.active = false;
    }
}
