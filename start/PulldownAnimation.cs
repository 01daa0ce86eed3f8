// Stands in for the landing pull-down's animation clip, which switched the pull-down button's
// "secondary collider" on while the menu is open (SessionController reads it to know the menu state).
using UnityEngine;

public class PulldownAnimation : MonoBehaviour
{
	public Collider secondaryCollider;

	void OnPress(bool pressed)
	{
		if (pressed) secondaryCollider.enabled = !secondaryCollider.enabled;
	}
}
