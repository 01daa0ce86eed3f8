/*
 * Renders the camera into the RenderTexture behind targetTexture and uses only a sub-rectangle of
 * it. When autoAdjust is on, currentSize (the width in pixels) shrinks or grows with a smoothed
 * frame time. It is then clamped, the height is derived from the screen aspect, and the camera
 * rect and the texture's uvRect are set to the same fraction so that only the rendered area is
 * shown.
 */
using UnityEngine;

/// <summary>
/// Lowers resolution if nice framerate couldn't be sustained.
/// </summary>
[RequireComponent( typeof( Camera ) )]
public class DynamicScreenResolution : MonoBehaviour
{
    public UITexture targetTexture;
    public bool autoAdjust;
    public int currentSize;
    public float targetFrameRate = 60f;
    public int minScreenSize = 1000;
    public int maxScreenSize = 2048;
	public float adaptSpeed = 1f;
	public float pixelRatio = 1f;

	private float lastRealTime=-1f;
	private float filteredFrameTime=-1f;

    void Start()
    {
        camera.targetTexture = targetTexture.mainTexture as RenderTexture;
    }

    void Update()
    {
        // The displayed texture follows the camera's enabled state, and the resizing runs only
        // while both are on.
        targetTexture.enabled = camera.enabled;

        if( targetTexture.enabled )
        {
            if( autoAdjust )
            {
                // The first frame seeds the filter at the target frame time; after that, each real
                // frame time is blended in with a weight of 0.05.
                if( lastRealTime < 0f )
                    filteredFrameTime = 1f / targetFrameRate;
                else
                    filteredFrameTime = Mathf.Lerp( filteredFrameTime, Time.realtimeSinceStartup - lastRealTime, 0.05f );
            
                lastRealTime = Time.realtimeSinceStartup;
            
                float targetFrameTime = 1f / targetFrameRate;
                float ratio = filteredFrameTime / targetFrameTime;
                // At a 60 fps target with a 20 ms filtered frame time, the ratio is 1.2; with
                // adaptSpeed 1 and a 0.02 s delta, effect ≈ 0.9967, so 1500 becomes 1495.
                float effect = Mathf.Lerp( 1f, 1f / ratio, adaptSpeed * Time.deltaTime );
                currentSize = Mathf.RoundToInt( currentSize * effect );
            }
            
            if( currentSize < minScreenSize )
                currentSize = minScreenSize;
            if( currentSize > maxScreenSize )
                currentSize = maxScreenSize;
            
            float aspect = (float)Screen.width / (float)Screen.height;
            int width = currentSize;
            // With currentSize 1500 on a 16:9 screen and pixelRatio 1, the height is 844.
            int height = Mathf.RoundToInt( currentSize / aspect * pixelRatio );

            if( width > camera.targetTexture.width )
                width = camera.targetTexture.width;
            if( height > camera.targetTexture.height )
                height = camera.targetTexture.height;
            
            // These are fractions of the whole texture: 1500 of a 2048-wide texture gives about
            // 0.73.
            float sizeX = (float)width / (float)targetTexture.mainTexture.width;
            float sizeY = (float)height / (float)targetTexture.mainTexture.height;
            
            camera.aspect = aspect;
            Rect rect = camera.rect;
            rect.width = sizeX;
            rect.height = sizeY;
            camera.rect = rect;
            
            Rect uvRect = targetTexture.uvRect;
            uvRect.width = sizeX;
            uvRect.height = sizeY;
            targetTexture.uvRect = uvRect;
        }
    }
}
