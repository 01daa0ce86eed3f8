/*
 * Scrolls a draggable panel on target so the widget bounds of a watched transform come into view,
 * started by the input event picked in trigger. DoStuff chooses the watched transform, measures
 * and pads its bounds, and passes them to the panel. Update then re-runs DoStuff on each frame the
 * watched local position changes. It stops watching after three unchanged frames in a row. Until a
 * trigger has fired, watched is null and Update does nothing.
 */
using UnityEngine;

public class EnsureDescriptionVisible : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public enum PositionType
	{
		NoChange,
		Absolute,
		RelativeToSelf,
		RelativeToParent,
		RelativeToTarget,
	}

	public Trigger trigger;

	public GameObject target;

	public Vector3 targetPosition;

	public PositionType positionType;

	public Transform objectToWatch;
	Transform watched;

	Vector3 lastWatchedPosition;
	
	int watchedCounter;

	public Vector3 scale = Vector3.one;

	public float springStrength = 15f;

	/// <summary>
	/// Bounds are measured relative to watched and then offset by its local position. Height is
	/// padded by 20%. When the center is below zero and the padded half-height passes the center's
	/// distance from zero, the half-height is clamped to that distance. Example: center.y -50 with
	/// extents.y 40 pads to 48 and is kept; with extents.y 50 it pads to 60 and is clamped to 50.
	/// </summary>
	void DoStuff ()
	{
		if ( !objectToWatch ) {
			watched = transform.parent;
		} else {
			watched = objectToWatch;
		}
		
		lastWatchedPosition = watched.localPosition;
		
		// Restarting the count here means only unbroken runs of unchanged frames end the watch.
		watchedCounter = 0;

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(watched, watched);
		b.center += watched.localPosition;
		
		var extents = b.extents;
		
		extents.y *= 1.2f;

		if (extents.y > Mathf.Abs(b.center.y)){
			if (b.center.y < 0){
				extents.y = Mathf.Abs(b.center.y);
			}
		}		
		
		b.extents = extents;
		
		target.GetComponent<UIDraggablePanel_devoid>().EnsureVisible(b);
		target.GetComponent<UIDraggablePanel_devoid>().RestrictWithinBounds(false);
	}
	
	void Update ()
	{
		if (watched) {
			if (watched.localPosition != lastWatchedPosition){
				DoStuff();
				lastWatchedPosition = watched.localPosition;
			} else {
				watchedCounter++;
				
				// The counter reaches 3 on the third unchanged frame in a row, since each DoStuff
				// resets it.
				if (watchedCounter> 2) {
					watched = null;
				}
			}
		}
	}
	

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if (isOver && trigger == Trigger.OnMouseOver) DoStuff();
			if (!isOver && trigger == Trigger.OnMouseOut) DoStuff();
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if (isPressed && trigger == Trigger.OnPress) DoStuff();
			if (!isPressed && trigger == Trigger.OnRelease) DoStuff();
		}
	}

	void OnClick ()
	{
		if (enabled) { if (trigger == Trigger.OnClick) DoStuff(); }
	}
}
