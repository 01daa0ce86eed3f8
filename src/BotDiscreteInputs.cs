/*
 * Turns discrete commands into grid-snapped moves of a three-wheel bot: each command picks which
 * of the left, middle and right wheels step one snap left or right through their GridSnap. Update
 * measures, in world x, each outer wheel's gap to the middle wheel and whether that wheel is
 * inside its edge bound. The command methods branch on those stored values, so they see whatever
 * Update last computed. LateUpdate then pushes any outer wheel that came closer than the minimum
 * gap back out. A static instance lets the input components reach the last enabled copy.
 */
using UnityEngine;

public class BotDiscreteInputs : MonoBehaviour
{
	/// <summary>
	/// Smallest gap allowed between an outer wheel and the middle wheel; LateUpdate enforces it.
	/// </summary>
	const float minWheelDist = 0.65f;

	/// <summary>
	/// Per-wheel state. The command methods treat a wheel as closed when innerDistance is below
	/// innerBoundary, and as open otherwise.
	/// </summary>
	[System.Serializable]
	public class Wheel
	{
		/// <summary>
		/// The grid snapper attached to the wheel.
		/// </summary>
		public GridSnap snapper;
		
		/// <summary>
		/// The reference point of the movement.
		/// </summary>
		public Transform referencePoint;
		
		/// <summary>
		/// Whether or not the wheel is still inside the movement bounds.
		/// </summary>
		[HideInInspector]
		public bool canMove;
		
		/// <summary>
		/// The distance between this wheel and the middle wheel.
		/// </summary>
		[HideInInspector]
		public float innerDistance; 	
		
		/// <summary>
		/// Basically how wide one wheel can open.
		/// </summary>
		[HideInInspector]
		public float innerBoundary;
	}
	
	public Wheel leftWheel;
	public Wheel middleWheel;
	public Wheel rightWheel;
	
	public static int toggleCounter = 0;
	/// <summary>
	/// Assigned in OnEnable, so when several are enabled the last one enabled wins.
	/// </summary>
	public static BotDiscreteInputs instance = null;
	
	void OnEnable()
	{
		instance = this;
		// Reset to 1.4 on every enable, overwriting any serialized value.
		leftWheel.innerBoundary = 1.4f;
		rightWheel.innerBoundary = 1.4f;
	}

	void Update()
	{
		// Gaps are positive while the outer wheel is on its own side. For example, middle at x 3
		// and left at x 1.5 gives 1.5, which is at least 1.4, so the left wheel counts as open.
		leftWheel.innerDistance = middleWheel.referencePoint.position.x - leftWheel.referencePoint.position.x;
		rightWheel.innerDistance = rightWheel.referencePoint.position.x - middleWheel.referencePoint.position.x;
		// Edge bounds are fixed world x values: the left wheel may step left only while past 0.5,
		// and the right wheel may step right only while under 5.5.
		leftWheel.canMove = leftWheel.referencePoint.position.x > 0.5f;
		rightWheel.canMove = rightWheel.referencePoint.position.x < 5.5f;
	}

	void LateUpdate()
	{
		// Keep each outer wheel at least the minimum distance from the middle wheel.
		if (leftWheel.innerDistance < minWheelDist)
		{
			// Only x is checked, but the whole middle-wheel position is copied, so the outer wheel
			// also takes its y and z.
			leftWheel.referencePoint.position = middleWheel.referencePoint.position + minWheelDist * Vector3.left;
		}
		if (rightWheel.innerDistance < minWheelDist)
		{
			rightWheel.referencePoint.position = middleWheel.referencePoint.position + minWheelDist * Vector3.right;
		}
	}

	/// <summary>
	/// Moves the left wheel to the left, or the whole bot if the wheel
	/// is already fully open.
	/// </summary>
	public void MoveLeftWheelToTheLeft()
	{
		if (!leftWheel.canMove)
		{
			return;
		}
		// A closed wheel opens by one snap. An already open wheel moves the whole bot instead,
		// which may itself fall back to other moves. At the left edge the press does nothing.
		if (leftWheel.innerDistance < leftWheel.innerBoundary)
		{
			leftWheel.snapper.Snap(Vector3.left);
		}
		else
		{
			MoveBotToTheLeft();
		}
	}
	
	/// <summary>
	/// Moves the left wheel to the right.
	/// </summary>
	public void MoveLeftWheelToTheRight()
	{		
		// An open left wheel closes by one snap. Otherwise the bot shifts right, and if the right
		// side is at its edge, the right gap is closed by moving the left and middle wheels toward
		// it.
		if (leftWheel.innerDistance > leftWheel.innerBoundary)
		{
			leftWheel.snapper.Snap(Vector3.right);
		}
		else if (rightWheel.canMove)
		{
			MoveBotToTheRight();
		}
		else if (rightWheel.innerDistance > rightWheel.innerBoundary)
		{
			leftWheel.snapper.Snap(Vector3.right);
			middleWheel.snapper.Snap(Vector3.right);
		}
	}
	
	/// <summary>
	/// Mirror of MoveLeftWheelToTheLeft for the right wheel and the right edge.
	/// </summary>
	public void MoveRightWheelToTheRight()
	{
		if (!rightWheel.canMove)
		{
			return;
		}
		if (rightWheel.innerDistance < rightWheel.innerBoundary)
		{
			rightWheel.snapper.Snap(Vector3.right);
		}
		else
		{
			MoveBotToTheRight();
		}
	}
	/// <summary>
	/// Mirror of MoveLeftWheelToTheRight: close the right wheel, else shift the bot left, else,
	/// with the left wheel at its edge, bring the middle and right wheels toward it.
	/// </summary>
	public void MoveRightWheelToTheLeft()
	{
		if (rightWheel.innerDistance > rightWheel.innerBoundary)
		{
			rightWheel.snapper.Snap(Vector3.left);
		}
		else if (leftWheel.canMove)
		{
			MoveBotToTheLeft();
		}
		else if (leftWheel.innerDistance > leftWheel.innerBoundary)
		{
			middleWheel.snapper.Snap(Vector3.left);
			rightWheel.snapper.Snap(Vector3.left);
		}
	}
	
	/// <summary>
	/// Falls back in steps when the left wheel is at the edge. First it closes the left gap by
	/// moving the middle and right wheels. If the left side is already closed, it closes the right
	/// gap alone. If both are closed, nothing moves.
	/// </summary>
	public void MoveBotToTheLeft()
	{
		if (leftWheel.canMove)
		{
			leftWheel.snapper.Snap(Vector3.left);
			middleWheel.snapper.Snap(Vector3.left);
			rightWheel.snapper.Snap(Vector3.left);
		}
		else if (leftWheel.innerDistance > leftWheel.innerBoundary)
		{
			middleWheel.snapper.Snap(Vector3.left);
			rightWheel.snapper.Snap(Vector3.left);
		}
		else if (rightWheel.innerDistance > rightWheel.innerBoundary)
		{
			rightWheel.snapper.Snap(Vector3.left);
		}
	}
	
	/// <summary>
	/// Mirror of MoveBotToTheLeft for the right edge.
	/// </summary>
	public void MoveBotToTheRight()
	{
		if (rightWheel.canMove)
		{
			leftWheel.snapper.Snap(Vector3.right);
			middleWheel.snapper.Snap(Vector3.right);
			rightWheel.snapper.Snap(Vector3.right);
		}
		else if (rightWheel.innerDistance > rightWheel.innerBoundary)
		{
			leftWheel.snapper.Snap(Vector3.right);
			middleWheel.snapper.Snap(Vector3.right);
		}
		else if (leftWheel.innerDistance > leftWheel.innerBoundary)
		{
			leftWheel.snapper.Snap(Vector3.right);
		}
	}
	
	/// <summary>
	/// Opens a closed wheel or closes an open one. At the left edge a closed left wheel cannot step
	/// out, so the middle and right wheels step right to widen the gap from the other side.
	/// </summary>
	public void ToggleLeftWheel()
	{
		if (leftWheel.innerDistance < leftWheel.innerBoundary)
		{
			if (leftWheel.canMove)
			{
				MoveLeftWheelToTheLeft();
			}
			else
			{
				middleWheel.snapper.Snap(Vector3.right);
				rightWheel.snapper.Snap(Vector3.right);
			}
		}
		else
		{
			MoveLeftWheelToTheRight();
		}
	}
	
	/// <summary>
	/// Same as ToggleLeftWheel with the sides swapped.
	/// </summary>
	public void ToggleRightWheel()
	{
		if (rightWheel.innerDistance < rightWheel.innerBoundary)
		{
			if (rightWheel.canMove)
			{
				MoveRightWheelToTheRight();
			}
			else
			{
				leftWheel.snapper.Snap(Vector3.left);
				middleWheel.snapper.Snap(Vector3.left);
			}
		}
		else
		{
			MoveRightWheelToTheLeft();
		}
	}
	
	/// <summary>
	/// Tweens the local position to pos over 0.1 seconds with ease-in-out, bypassing the GridSnap
	/// components.
	/// </summary>
	void MoveTo(Transform tf, Vector3 pos)
	{
		iTween.MoveTo(tf.gameObject, iTween.Hash(
			"position", pos,
			"time", 0.1f,
			"easetype", iTween.EaseType.easeInOutQuad,
			"islocal", true
			));
	}
	
	void OpenLegs()
	{
		// The middle wheel goes to a whole local x within -1..1, with the outer wheels two units
		// out, so they stay within -3..3. For example, middle at 1.6 rounds to 2 and clamps to 1,
		// giving left -1 and right 3.
		Vector3 p = middleWheel.referencePoint.localPosition;
		p.x = Mathf.Round(p.x);
		p.x = Mathf.Clamp(p.x, -1, 1);
		MoveTo(middleWheel.referencePoint, p);
		MoveTo(leftWheel.referencePoint, p + 2 * Vector3.left);
		MoveTo(rightWheel.referencePoint, p + 2 * Vector3.right);
	}
	
	void CloseLegs()
	{
		// The closed layout puts the outer wheels one unit out, so the middle may range over -2..2
		// while the outer wheels still stay within -3..3.
		Vector3 p = middleWheel.referencePoint.localPosition;
		p.x = Mathf.Round(p.x);
		p.x = Mathf.Clamp(p.x, -2, 2);
		MoveTo(middleWheel.referencePoint, p);
		MoveTo(leftWheel.referencePoint, p + 1 * Vector3.left);
		MoveTo(rightWheel.referencePoint, p + 1 * Vector3.right);
	}

	public void ToggleBothWheels()
	{
		// Counts every call; nothing in this class reads it.
		toggleCounter++;
		// Opens both wheels if either side is closed, so a half-open bot opens fully; only a fully
		// open bot closes.
		if (leftWheel.innerDistance < leftWheel.innerBoundary || rightWheel.innerDistance < rightWheel.innerBoundary)
		{
			OpenLegs();
		}
		else
		{
			CloseLegs();
		}
	}

	public void Jump()
	{
		// Ignores the request while BotController reports a jump in progress.
		if (!BotController.instance.jumping)BotController.instance.DoJump();
	}
}
