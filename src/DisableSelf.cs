/*
 * DisableSelfIfTransparent deactivates the GameObject once the UIWidget's alpha drops below 0.001.
 */
using UnityEngine;

/// <summary>
/// I thought that reusing PlatformDisable could yield better results,
/// but reusing the custom inspector of UIButton is terrifying.
/// </summary>
public class DisableSelf : MonoBehaviour
{
    void DisableSelfIfTransparent()
    {
        UIWidget w = GetComponent<UIWidget>();
        if( w.color.a < 0.001f )
            gameObject.active = false;
    }
}
