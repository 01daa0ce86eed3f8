/*
 * Keeps the NGUI interface inside an aspect ratio no wider than maxAspectRatio. Each frame it
 * reads the screen or manual ratio and caps it. When the uncapped ratio changes, it resizes the
 * UIRoot height and narrows and centres the UI camera's viewport. It then sizes the cover sprites
 * to fill the uncovered margins. startRect, captured in Start, is the viewport width that the
 * narrowing scales from.
 */
using UnityEngine;

/// <summary>
/// NGUI camera layer panning
/// This version will keep the interface always inside a constant aspect ratio.
/// </summary>
[RequireComponent( typeof( UIRoot ) )]
public class UIAdaptToAspect : MonoBehaviour
{
    public int referenceWidth = 480;

    //The mode for runtime
    public bool automaticAspectRatio = true;
    public float manualAspectRatio = 1.333f;
    public float maxAspectRatio = 0.75f;

    public UIFilledSprite leftCover;
    public UIFilledSprite rightCover;
    public UIFilledSprite upCover;
    public UIFilledSprite downCover;

    private UIRoot root;
    private Rect startRect;
    /// <summary>
    /// -1 can never match a real ratio, so the first Update always applies the layout.
    /// </summary>
    private float lastRatio = -1;

    void Start ()
    {
        root = GetComponent<UIRoot>();
        startRect = GetComponentInChildren<UICamera>().camera.rect;
    }
    
    void Update ()
    {
        float ratio;
        if( automaticAspectRatio )
            ratio = (float)Screen.width / (float)Screen.height;
        else
            ratio = manualAspectRatio;

        float cappedRatio;
        // The smaller of the two ratios is used; for example, a 1.78 landscape screen with
        // maxAspectRatio 0.75 lays out as 0.75.
        if( ratio < maxAspectRatio )
            cappedRatio = ratio;
        else
            cappedRatio = maxAspectRatio;

        if( ratio != lastRatio ) //Only update coverings when the ratio is different
        {
            // With referenceWidth 480 and a capped ratio of 0.75, the root's manual height becomes
            // 640.
            root.manualHeight = (int)( referenceWidth / cappedRatio );
            lastRatio = ratio;

            Camera camera = GetComponentInChildren<UICamera>().camera;
            Rect rect = camera.rect;
            // On a 1920x1080 screen with a capped ratio of 0.75 and a start width of 1, the width
            // is 0.75 × 1080 / 1920 ≈ 0.42, and x ≈ 0.29 centres it.
            rect.width = startRect.width * cappedRatio * Screen.height / Screen.width;
            rect.x = ( 1f - rect.width ) / 2f;
            camera.rect = rect;

            if( rect.width < 1f ) //If this is below maximum, sides are already uncovered
                SessionController.instance.landing.shouldDisableStartCamera = false; //No point in the animations, wallpapers are covering

            UIFilledSprite[] coverX = { leftCover, rightCover };
            foreach( UIFilledSprite c in coverX )
            {
                if( c )
                {
                    float normalFillAmount = c.GetComponent<UIStretch>().relativeSize.x;
                    float halfPixel = 0.5f / Screen.width;

                    if( c == rightCover ) //Because it is MirroredHorizontally, the fill is inversed
                        halfPixel *= -1f;

                    // The cover fills half of the gap left by the viewport: with a normal size of
                    // 1 and a width of 0.42, each side fills about 0.29, which is nudged by half a
                    // pixel.
                    c.fillAmount = ( normalFillAmount - ( rect.width - halfPixel ) ) / ( 2f * normalFillAmount );
                }
            }

            UIFilledSprite[] coverY = { downCover, upCover };
            foreach( UIFilledSprite c in coverY )
            {
                if( c )
                {
                    float normalFillAmount = c.GetComponent<UIStretch>().relativeSize.y;
                    float halfPixel = 0.5f / Screen.height;

                    if( c == downCover ) //Because it is MirroredHorizontally, the fill is inversed
                        halfPixel *= -1f;

                    c.fillAmount = ( normalFillAmount - ( rect.height - halfPixel ) ) / ( 2f * normalFillAmount );
                    // The vertical covers are also stretched to 5% wider than the viewport so that
                    // they span it horizontally.
                    c.GetComponent<UIStretch>().relativeSize.x = 1.05f * rect.width;
                }
            }
        }
    }
}
