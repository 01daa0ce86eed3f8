/*
 * On click, resets the player's decorations through PlayerInventory.ResetPlayerDecorations, with
 * both flags set to true.
 */
using UnityEngine;

public class UIButtonShopBack : MonoBehaviour
{
    void OnClick ()
    {
        PlayerInventory.ResetPlayerDecorations( true, true );
    }
}
