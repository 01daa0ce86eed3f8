/*
 * A copy of NGUI's draggable panel, reduced to what the garage lists use. It scrolls the
 * clipped UIPanel on its object: the panel's transform moves and its clip range moves back by the
 * same amount, so the clip area stays where it is while the content slides under it.
 * RestrictWithinBounds pulls the content back so it fills the clip area (lists shorter than the
 * area keep to its top-left). EnsureVisible (an addition) scrolls so the given bounds, in the
 * panel's space, lie inside the clip area, their top-left first when they do not fit. Moves that
 * are not instant spring there over real time, so they also run while the game is paused.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel_devoid : IgnoreTimeScale
{
	public float springStrength = 13f;

	UIPanel mPanel;
	// Content shift, relative to the clip area, still to be made by the spring.
	Vector3 mPending = Vector3.zero;

	UIPanel panel
	{
		get
		{
			if( mPanel == null )
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool RestrictWithinBounds( bool instant )
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds( transform, transform );
		if( panel.clipping == UIDrawCall.Clipping.None || (b.size.x <= 0f && b.size.y <= 0f) )
			return false;

		Vector3 min = b.min + mPending;
		Vector3 max = b.max + mPending;
		Vector4 clip = ClipArea();

		Vector3 shift = Vector3.zero;
		// x keeps to the left edge, y to the top edge, when the content is smaller than the area
		if( max.x - min.x <= clip.z - clip.x ) shift.x = clip.x - min.x;
		else if( min.x > clip.x ) shift.x = clip.x - min.x;
		else if( max.x < clip.z ) shift.x = clip.z - max.x;

		if( max.y - min.y <= clip.w - clip.y ) shift.y = clip.w - max.y;
		else if( max.y < clip.w ) shift.y = clip.w - max.y;
		else if( min.y > clip.y ) shift.y = clip.y - min.y;

		if( shift.sqrMagnitude < 0.0001f )
		{
			if( instant ) Finish();
			return false;
		}

		Scroll( shift, instant );
		return true;
	}

	public void EnsureVisible( Bounds b )
	{
		if( panel.clipping == UIDrawCall.Clipping.None )
			return;

		Vector3 min = b.min + mPending;
		Vector3 max = b.max + mPending;
		Vector4 clip = ClipArea();

		Vector3 shift = Vector3.zero;
		if( max.x > clip.z ) shift.x = clip.z - max.x;
		if( min.x + shift.x < clip.x ) shift.x = clip.x - min.x;
		if( min.y < clip.y ) shift.y = clip.y - min.y;
		if( max.y + shift.y > clip.w ) shift.y = clip.w - max.y;

		if( shift.sqrMagnitude > 0.0001f )
			Scroll( shift, false );
	}

	// The visible area in the panel's space as (xMin, yMin, xMax, yMax), inside the soft edges.
	Vector4 ClipArea()
	{
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		if( panel.clipping == UIDrawCall.Clipping.SoftClip )
		{
			hx = Mathf.Max( 0f, hx - panel.clipSoftness.x );
			hy = Mathf.Max( 0f, hy - panel.clipSoftness.y );
		}
		return new Vector4( cr.x - hx, cr.y - hy, cr.x + hx, cr.y + hy );
	}

	void Scroll( Vector3 shift, bool instant )
	{
		mPending += shift;
		if( instant )
			Finish();
	}

	void Finish()
	{
		MoveRelative( mPending );
		mPending = Vector3.zero;
	}

	void MoveRelative( Vector3 relative )
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		if( mPending == Vector3.zero )
			return;

		Vector3 step = mPending * (1f - Mathf.Exp( -springStrength * delta ));
		if( (mPending - step).sqrMagnitude < 0.01f )
			step = mPending;
		MoveRelative( step );
		mPending -= step;
	}
}
