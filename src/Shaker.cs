/*
 * Shakes a transform (the params' target, else the main camera) by a random offset within an
 * amplitude per axis, as a coroutine on the caller. Shake is a one-off whose amplitude fades to
 * zero over the duration. StartShake keeps running and returns a handle: the caller may change
 * currentAmplitude each frame, and setting shouldEndShake stops it. The offset is taken back off
 * the transform when a shake ends.
 */
using UnityEngine;
using System.Collections;

public static class Shaker
{
	[System.Serializable]
	public class ShakeParams
	{
		public Transform target;
		public Vector3 amplitude = 0.2f * Vector3.one;
		public float duration = 0.5f;
	}

	public class WorkingShake
	{
		public Vector3 currentAmplitude;
		public bool shouldEndShake = false;
	}

	public static void Shake( MonoBehaviour owner, ShakeParams shakeParams )
	{
		Run( owner, shakeParams, true );
	}

	public static WorkingShake StartShake( MonoBehaviour owner, ShakeParams shakeParams )
	{
		return Run( owner, shakeParams, false );
	}

	static WorkingShake Run( MonoBehaviour owner, ShakeParams shakeParams, bool fadeOut )
	{
		WorkingShake shake = new WorkingShake();
		shake.currentAmplitude = shakeParams.amplitude;
		owner.StartCoroutine( ShakeCR( shakeParams, shake, fadeOut ) );
		return shake;
	}

	static IEnumerator ShakeCR( ShakeParams shakeParams, WorkingShake shake, bool fadeOut )
	{
		Transform target = shakeParams.target;
		if( target == null && Camera.main != null )
			target = Camera.main.transform;
		if( target == null )
			yield break;

		Vector3 offset = Vector3.zero;
		float elapsed = 0f;
		while( !shake.shouldEndShake && target != null )
		{
			if( fadeOut )
			{
				elapsed += Time.deltaTime;
				if( elapsed >= shakeParams.duration )
					break;
				shake.currentAmplitude = shakeParams.amplitude * (1f - elapsed / shakeParams.duration);
			}

			Vector3 a = shake.currentAmplitude;
			Vector3 next = new Vector3( (Random.value * 2f - 1f) * a.x, (Random.value * 2f - 1f) * a.y, (Random.value * 2f - 1f) * a.z );
			target.localPosition += next - offset;
			offset = next;
			yield return null;
		}

		if( target != null )
			target.localPosition -= offset;
	}
}
