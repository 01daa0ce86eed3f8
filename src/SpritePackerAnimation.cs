/*
 * Base for animations, with empty Init and Sample hooks that subclasses override.
 */
using UnityEngine;

public class SpritePackerAnimation : MonoBehaviour
{

	public bool loop;
	public float animationLength = 1.0f;

	public virtual void Init()
	{
	}

	public virtual void Sample(float time, Vector3 cameraPos)
	{
	}
}
