/*
 * Base for bot input components; UpdateSecondary is an empty hook that subclasses override.
 */
using UnityEngine;

public abstract class BotInputBase : MonoBehaviour
{
	public virtual void UpdateSecondary()
	{
	}
}
