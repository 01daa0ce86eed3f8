/*
 * Stores an editor resolution, a keep-aspect flag and a ScaleType for each axis, and caches the
 * required GUITexture whenever the object is enabled.
 */
using UnityEngine;

/// <summary>
/// Deprecated.
/// </summary>
[RequireComponent( typeof(GUITexture) )]
public class GUIAdaptToAspect : MonoBehaviour
{
    /// <summary>
    /// Each axis either anchors to its low edge, anchors to its high edge, or scales.
    /// </summary>
    public enum ScaleType
    {
        AnchorLeftTop,
        AnchorRightBottom,
        Scale,
    }

    public Vector2 editorResolution;
    public bool keepAspectRatio = true;
    public ScaleType horizontalScaling = ScaleType.Scale;
    public ScaleType verticalScaling = ScaleType.Scale;
    private GUITexture texture;
    
    void OnEnable()
    {
        texture = GetComponent<GUITexture>();
    }
}
