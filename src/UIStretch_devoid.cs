/*
 * Each frame, unless this object's animation is playing, measures a container rectangle and writes
 * a stretched size into this object's local scale. The container is the first one set: a panel
 * (the screen, or its clip area), then a widget (from its position, pivot and scale), then the
 * camera's pixel rectangle. If none is set, nothing changes. Start finds the camera and root that
 * Update uses, and a root with a fixed height rescales the measured size to that height.
 */
using UnityEngine;

/// <summary>
/// Stretch the specified target to fill the area of the relative widget.
/// </summary>

[AddComponentMenu("NGUI/UI/Stretch (deVoid)")]
[ExecuteInEditMode]
public class UIStretch_devoid : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
	}

	/// <summary>
	/// Camera used to draw the widgets. Necessary when the container widget resides within a different camera's view.
	/// </summary>

	public Camera uiCamera;

	/// <summary>
	/// Widget with which to stretch the target.
	/// </summary>

	public UIWidget widgetContainer;

	/// <summary>
	/// Panel with which to stretch the target. UIPanel is faster to work with than UIWidget.
	/// </summary>

	public UIPanel panelContainer;

	/// <summary>
	/// How the widget will be stretched.
	/// </summary>

	public Style style = Style.None;

	/// <summary>
	/// How much the relative size will be multiplied when calculating the final size.
	/// </summary>

	public Vector2 relativeSize = Vector2.one;

	/// <summary>
	/// How many pixels will be added or subtracted from the final size obtained by stretching.
	/// </summary>

	public Vector2 border = Vector2.zero;

	Transform mTrans;
	UIRoot mRoot;
	Animation mAnim;

	/// <summary>
	/// The animation is cached once, and Update skips all stretching while it plays.
	/// </summary>
	void Awake () { mAnim = animation; }

	/// <summary>
	/// Perform the initial stretching regardless of update rate.
	/// </summary>

	void Start ()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	/// <summary>
	/// Stretch the object every Update.
	/// </summary>

	void Update ()
	{
		// An animated object keeps whatever scale its clip gives it until the clip stops.
		if (mAnim != null && mAnim.isPlaying) return;

		if (style != Style.None)
		{
			if (mTrans == null) mTrans = transform;
			Rect rect = new Rect();

			// Figure out the size of the container
			if (panelContainer != null)
			{
				// An unclipped panel stands for the whole screen centered on the origin, so
				// 800x600 gives -400..400 by -300..300.
				if (panelContainer.clipping == UIDrawCall.Clipping.None)
				{
					float w = Screen.width * 0.5f;
					float h = Screen.height * 0.5f;

					rect.xMin = -w;
					rect.yMin = -h;
					rect.xMax = w;
					rect.yMax = h;
				}
				else
				{
					Vector4 pcr = panelContainer.clipRange;

					// The clip range holds the center in x,y and the size in z,w, so center (10,0)
					// with size (200,100) gives a corner at (-90,-50).
					rect.x = pcr.x - pcr.z * 0.5f;
					rect.y = pcr.y - pcr.w * 0.5f;
					rect.width = pcr.z;
					rect.height = pcr.w;
				}
			}
			else if (widgetContainer != null)
			{
				Transform wt = widgetContainer.cachedTransform;
				Vector3 scale = wt.localScale;

				Vector3 ls = widgetContainer.relativeSize;
				Vector3 center = wt.localPosition;
				Vector3 os = widgetContainer.pivotOffset;
				// The pivot offset is shifted down by one, then scaled by the widget's size and
				// scale, which turns it into the distance from the widget's position to the
				// rectangle's corner.
				os.y -= 1f;
				os.x *= widgetContainer.relativeSize.x * scale.x;
				os.y *= widgetContainer.relativeSize.y * scale.y;
				rect.x = (center.x + os.x);
				rect.y = (center.y + os.y);
				rect.width = ls.x * scale.x;
				rect.height = ls.y * scale.y;
			}
			else if (uiCamera != null)
			{
				rect = uiCamera.pixelRect;
			}
			else
			{
				return;
			}

			float rectWidth = rect.width;
			float rectHeight = rect.height;

			// For a root with a fixed height, 1024x768 with manualHeight 720 gives a factor of
			// 0.9375 and a size of 960x720. Heights of 1 or less skip this, which avoids dividing
			// by zero.
			if (mRoot != null && !mRoot.automatic && rectHeight > 1f)
			{
				float scaleFactor = (float)mRoot.manualHeight / rectHeight;
				rectWidth *= scaleFactor;
				rectHeight *= scaleFactor;
			}

			// Calculate the final size
			Vector3 size = mTrans.localScale;

			if (style == Style.BasedOnHeight)
			{
				// Both axes follow the height, so the result keeps the aspect set by relativeSize.
				size.x = relativeSize.x * rectHeight - border.x;
				size.y = relativeSize.y * rectHeight - border.y;
			}
			else
			{
				// An axis that is not stretched keeps its current scale.
				if (style == Style.Both || style == Style.Horizontal) size.x = relativeSize.x * rectWidth - border.x;
				if (style == Style.Both || style == Style.Vertical) size.y = relativeSize.y * rectHeight - border.y;
			}

			// Set the new final size
			if (mTrans.localScale != size) mTrans.localScale = size;
		}
	}
}
