/*
 * Each LateUpdate, copies the alpha of the most opaque active sprite in spritesToConsider onto
 * this sprite; if none are active, it fades to zero.
 */
using UnityEngine;

/// <summary>
/// What it says on the tin.
/// Used to make the final line on the Inventory screen.
/// </summary>
public class UICopyColorFromMostOpaque : MonoBehaviour
{
    public UISprite[] spritesToConsider;
    private UISprite self;

    void OnEnable()
    {
        self = GetComponent<UISprite>();
    }
    
    void LateUpdate ()
    {
        UISprite mostOpaqueActiveSprite = null;
        float max = -1;
        bool hadActive = false;
        foreach( UISprite s in spritesToConsider )
        {
            if( s.gameObject.active )
            {
                hadActive = true;
                // Sprites whose alpha already equals ours are ignored, so with our alpha at 0.5
                // and candidates at 0.5 and 0.3, 0.3 is chosen.
                if( s.alpha > max && s.alpha != self.alpha ) //Avoid shimmering
                {
                    mostOpaqueActiveSprite = s;
                    max = s.alpha;
                }
            }
        }

        // When active sprites exist but all of them match our alpha, nothing is picked and the
        // alpha stays unchanged.
        if( mostOpaqueActiveSprite )
            self.alpha = mostOpaqueActiveSprite.alpha;
        else if( !hadActive )
            self.alpha = 0f;
    }
}
