/*
 * Shows the sprite fitted inside the screen without distortion while a scene loads asynchronously.
 * OnEnable sizes the stretch and starts the loading coroutine, which sets the static loaded flag;
 * Update then fades the panel over fadingTime, sets doneMyThing, and destroys the enclosing UI
 * root on the next frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Simple sprite-based fade out splash screen. Add this component to an object with a UISprite to show the sprite
/// while the next level loads in the background. Once the level has loaded the sprite fades out and the splash
/// UI root is destroyed.
/// </summary>
public class FadingSplash : MonoBehaviour
{
    private static bool loaded;
    private static bool loading;

    private float elapsedTime;
	private UISprite sprite; 
	// Set this inside the inspector.

	public float fadingTime = 0.8f;
	
    // Cache sprite reference on awake
	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}


	// Fit the sprite to the screen and start loading the next level.
	static bool doneMyThing = false;
	void OnEnable()
	{
		// Keep the splash UI alive across the level load
		DontDestroyOnLoad(NGUITools.FindInParents<UIRoot>(gameObject));		

		// Get screen width/height ratio
        float canvasRatio = (float)Screen.width / (float)Screen.height;
		
		// Work out whether it's wider/taller than screen
        float textureRatio = sprite.GetAtlasSprite().inner.width / sprite.GetAtlasSprite().inner.height;
		
		// If it's wider, make the height 100% and resize width accordingly
		// If it's taller, make the width 100% and resize height accordingly
        UIStretch stretch = GetComponent<UIStretch>();
        if (textureRatio < canvasRatio)
        {
			// Texture is taller than it is wide
            stretch.relativeSize.y = 1f;
            // Example: on a 16:9 screen (about 1.78) with a 4:3 sprite (about 1.33), x = 1.33 /
            // 1.78 = 0.75 and the height stays full.
            stretch.relativeSize.x = textureRatio / canvasRatio;
        }
        else
        {
			// Texture is wider than it is tall
			stretch.relativeSize.x = 1f;
			// Example: a 2.0 sprite on a 1.78 screen gives y = 1.78 / 2.0 = 0.89 with full width.
			stretch.relativeSize.y = canvasRatio / textureRatio;
        }

		
		StartCoroutine(LoadGameCR());
	}
	
	IEnumerator LoadGameCR ()
	{
		// The coroutine resumes one frame later, so the splash is drawn before loading starts.
		yield return null;
		yield return Application.LoadLevelAsync("tribot");	
		loaded = true;
	}
	
	// Timestep event handling.
	void Update()
	{
		if (doneMyThing)
		{
			sprite.panel.alpha = 0;
			// Destroys the root that OnEnable kept alive across the load.
			Destroy(NGUITools.FindInParents<UIRoot>(gameObject).gameObject);
			return;
		}
        if (loaded)
		{
			sprite.enabled = true;
			
	        elapsedTime += Time.deltaTime;
	        // Example: with fadingTime 0.8, alpha is 0.5 at 0.4 seconds; Lerp clamps t, so alpha
	        // never drops below zero.
	        sprite.panel.alpha = Mathf.Lerp(1f, 0f, elapsedTime / fadingTime);

	        // If we're done fading then mark the splash as finished
	        if (elapsedTime > fadingTime)
			{	
				doneMyThing = true;				
			}
		}
	}
}
