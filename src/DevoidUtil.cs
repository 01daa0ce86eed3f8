/*
 * Static helpers for recursive transform searches, a scene-wide message broadcast, random picks
 * and curve-shaped interpolation. It also holds Simpson integration of a curve, delayed calls and
 * animation fade-outs. Delayed calls and fades run as coroutines on a MonoBehaviour passed in by
 * the caller. A static list of running fades stops two fades of the same clip from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DevoidUtil : MonoBehaviour
{
	
	public delegate void		InvokeLaterFunc( params System.Object[] parameters );
	public delegate void		InvokeLaterFuncNoParams();
	/// <summary>
	/// Shared by every caller; an entry is added when a fade starts and removed when its weight
	/// reaches zero. An entry whose coroutine was stopped with its owner no longer steps and so
	/// no longer counts as running.
	/// </summary>
	private static List<Crossfade> crossfades = new List<Crossfade>();
	
	
	/* utility functions */
	
	// Search a transform below the given node tree to find a transform with the given name (recursive)
	public static Transform FindBelow( Transform node, string name )
	{
		// Direct children are checked first, then each child's subtree depth-first, so a direct
		// child wins over a deeper match with the same name.
		Transform retVal = node.Find( name );
		if( retVal != null )
			return retVal;
		
		for( int i = 0; i < node.childCount; i++ )
		{
			retVal = FindBelow( node.GetChild(i), name );
			if( retVal != null )
				return retVal;
		}
		
		return null;
	}
	
	// {generic} Search an item in given array and return its index, or -1 if not found
	public static int GetIndexOf<T>( T item, T[] array )
	{
		for( int i = 0; i < array.Length; i++ )
		{
			if( array[i].Equals( item ) )
				return i;
		}
		
		return -1;
	}

	// {generic} Search recursively upper the transform tree to find a component of the specified type
	public static T GetComponentInParents<T>( Transform node ) where T: Component
	{
		T retVal = node.GetComponent<T>();
		
		if( retVal != null )
			return retVal;
		
		if( node.parent != null ) return GetComponentInParents<T>( node.parent );
		
		return null;
	}
	
	// Function similar to BroadcastMessage, but works without needing the sender ( is static )
	public static void BroadcastAll( string fun, System.Object param = null, SendMessageOptions options = SendMessageOptions.DontRequireReceiver )
	{
		// FindObjectsOfType returns only active objects; sending only from roots lets
		// BroadcastMessage reach each object in a hierarchy once.
		GameObject[] gos = (GameObject[])FindObjectsOfType( typeof(GameObject) );
		
		foreach( GameObject go in gos )
		{
			if( go && go.transform.parent == null )
			{
				go.gameObject.BroadcastMessage( fun, param, options );
			}
		}
	}

	// return all disabled or enabled components of the given type contained in child transforms
	private static void GetComponentsInChildrenIncludeDisabled_step<T>( GameObject go, List<T> list ) where T : Component
	{
		// Collects at most one component of the type per object, walking the tree in pre-order.
		T c = go.GetComponent<T>();
		if( c )
			list.Add( c );

		foreach( Transform t in go.transform )
			GetComponentsInChildrenIncludeDisabled_step<T>( t.gameObject, list );
	}

	public static List<T> GetComponentsInChildrenIncludeDisabled<T>( GameObject obj ) where T : Component
	{
		List<T> retVal = new List<T>();
		GetComponentsInChildrenIncludeDisabled_step( obj, retVal );
		return retVal;
	}

	public static T GetComponentInChildrenIncludeDisabled<T>( GameObject obj ) where T : Component
	{
		// Expects at least one match; with none, indexing the empty list throws.
		return GetComponentsInChildrenIncludeDisabled<T>(obj)[0];
	}

	// Return the difference between 2 quaternions, will be a positive always, linear (no PI problems), rotation independant
	public static float QuaternionFastDist( Quaternion a, Quaternion b )
	{
		// Squared Euclidean distance over the four components, zero only when all four are equal.
		return (a.x - b.x)*(a.x - b.x) + (a.y - b.y)*(a.y - b.y) + (a.z - b.z)*(a.z - b.z) + (a.w - b.w)*(a.w - b.w);
	}
	
	// {generic} return an array equal to the given two arrays concatented
	public static T[] JoinArrays<T>( T[] v1, T[] v2 )
	{
		T[] retVal = new T[v1.Length+v2.Length];
		v1.CopyTo( retVal, 0 );
		v2.CopyTo( retVal, v1.Length );
		return retVal;
	}
	
	// {generic} return a random item of the given vector
	public static T RandomPick<T>( List<T> v, int startIndex = 0 )
	{
		// The int Range excludes its upper bound, so indices run from startIndex to Count minus
		// one.
		return v[UnityEngine.Random.Range( startIndex, v.Count )];
	}
	
	// return a random item of the given vector
	public static T RandomPick<T>( T[] v )
	{
		return RandomPick<T>( v, 0 );
	}
	
	// return a random item of the given vector, starting at the given index, until the last vector index
	public static T RandomPick<T>( T[] v, int startIndex )
	{
		int r = UnityEngine.Random.Range( startIndex, v.Length );
		
		// When startIndex equals the length, Range returns startIndex, so this guard returns the
		// first item instead.
		if( r > v.Length-1 )
			return v[0];

		return v[r];
	}

	// {generic} return a random item of the given vector excluding the given items from the randomization
	public static T RandomPick<T>( T[] v, params T[] excludeItems )
	{
		if( excludeItems.Length == 0 )
			return v[UnityEngine.Random.Range(0, v.Length)];
		
		// At least one item must remain after exclusion, since the final pick indexes goodIndexes.
		List<int> goodIndexes = new List<int>();
		
		for( int i = 0; i < v.Length; i++ )
		{
			if( GetIndexOf<T>(v[i],excludeItems) == -1 )
				goodIndexes.Add( i );
		}
		
		return v[goodIndexes[UnityEngine.Random.Range(0,goodIndexes.Count)]];
	}
	

	// Linear interpolation with parameter t from a at t=0 to b at t=1 continuing linearly for t > 1 and t < 0
	public static float LerpNoClamp( float a, float b, float t )
	{
		// Example: a 0, b 10, t 1.5 gives 15; t -0.5 gives -5.
		return ((1-t)*a + t*b);
	}
	
	// Linear interpolation with parameter t from a at t=0 to b at t=1 continuing linearly for t > 1 and t < 0
	public static Vector3 LerpNoClamp( Vector3 a, Vector3 b, float t )
	{
		return ((1-t)*a + t*b);
	}

	// Lerp a and b with parameter t, transforming t by the given curve
	public static Vector3 CurveLerp( Vector3 a, Vector3 b, float t, AnimationCurve curve, bool clamp=true )
	{
		t = curve.Evaluate( t );
		if( clamp ) {
			return Vector3.Lerp( a, b, t );
		}
		return LerpNoClamp( a, b, t );
	}

	// Lerp A and B with parameter t, transforming t by the given curve, and force output rgba fit between 0 and 1 interval (do not exceed)
	public static Color CurveLerp( Color a, Color b, float t, AnimationCurve curve, bool rescale=false )
	{
		t = curve.Evaluate( t );
		if( rescale ) {
			// Maps a curve output from -1..1 onto 0..1: -1 gives 0, 0 gives 0.5, 1 gives 1.
			t = (1+t) / 2;
		}
		return Color.Lerp( a, b, t );
	}
	
	// Lerp a and b with parameter t, transforming t by the given curve
	public static float CurveLerp( float a, float b, float t, AnimationCurve curve, bool clamp=true )
	{
		t = curve.Evaluate( t );
		if( clamp ) {
			return Mathf.Lerp( a, b, t );
		}
		return LerpNoClamp( a, b, t );
	}
	
	// Calculate the value of the definite integration of an animation curve
	public static float Integrate( AnimationCurve curve, float a = 0, float b = 1, int precision = 16 )
	{
		// Using simpsons rule ( for each tiny interval of delta (b-a), we can say the curve integral of that interval
		// is a Quadratic curve and calculate its integral

		// precision must be even for the alternating weights to follow Simpson's rule. Example: a
		// constant curve of 1 with precision 16 sums 1+1 at the ends, 4 times 8 odd points and 2
		// times 7 even points, 48 in all, and 48 times 1/16 divided by 3 gives 1.
		float dif = (b - a) / precision;
		float res = 0;

		for( int i = 0; i <= precision; i++ )
		{
			float height = curve.Evaluate( a + dif * i );
			
			if( i == 0 || i == precision )
			{
				res += height;
				continue;
			}
			
			if( i % 2 == 1 )
			{
				res += 4*height;
				continue;
			}
			
			res += 2*height;
		}

		return res * dif / 3;
	}
	
	public static int BiasedRandom( float[] chances )
	{
		float rand = UnityEngine.Random.value;
		int i = 0;
		// Subtracts each chance from the random value until the value falls inside one. With
		// chances {0.2, 0.5, 0.3} and 0.6, index 0 fails, 0.4 is under 0.5 and 1 is returned; a
		// value beyond the sum returns chances.Length.
		for( ; i < chances.Length; rand -= chances[i], i++ )
		{
			if( rand < chances[i] )
				return i;
		}
		return i;
	}
	
	private static IEnumerator CrossfadeStopCR( Animation anim, string clip, float time = 0.3f )
	{
		AnimationState state = anim[clip];
		float elapsed = 0f;
		float startWeight = state.weight;
		
		Crossfade cf = new Crossfade(anim, clip);
		crossfades.Add(cf);

		while( state != null && state.weight > 0.0001f )
		{
			cf.frame = Time.frameCount;
			elapsed += Time.deltaTime;
			
			// Weight falls linearly from its start value to zero over time seconds: with time 0.3
			// and start 1 it is 0.5 after 0.15 seconds.
			state.weight = Mathf.Lerp( startWeight, 0, elapsed / time );
			
			yield return null;
		}
		
		if( state != null )
			state.weight = 0;
		crossfades.Remove (cf);
		if( state != null )
		{
			anim.Stop( clip );
			anim.Rewind( clip );
		}
	}
	
	public static void CrossfadeStop( MonoBehaviour owner, Animation anim, string clip, float time = 0.3f )
	{
		// A fade already running (it stepped this frame or the last) for the same animation and
		// clip is left alone and no second one starts.
		foreach( Crossfade cf in crossfades )
		{
			if( cf.IsEqual( anim, clip ) && cf.frame >= Time.frameCount - 1 )
			{
				return;
			}
		}
		
		owner.StartCoroutine( CrossfadeStopCR( anim, clip, time ) );
	}

	private static IEnumerator InvokeLaterCR( YieldInstruction wall, InvokeLaterFunc func, params System.Object[] parameters )
	{
		yield return wall;
		func( parameters );
	}
	
	private static IEnumerator InvokeLaterNoParamsCR( YieldInstruction wall, InvokeLaterFuncNoParams func )
	{
		yield return wall;
		func();
	}

	public static void InvokeLater( MonoBehaviour owner, float time, InvokeLaterFunc func, params System.Object[] parameters )
	{
		// The coroutine belongs to owner, so the call is dropped if owner's object is destroyed or
		// deactivated before the wait ends.
		owner.StartCoroutine( InvokeLaterCR( new WaitForSeconds(time), func, parameters ) );
	}

	public static void InvokeLater( MonoBehaviour owner, float time, InvokeLaterFuncNoParams func )
	{
		owner.StartCoroutine( InvokeLaterNoParamsCR( new WaitForSeconds(time), func ) );
	}
	
	public static void InvokeLater( MonoBehaviour owner, YieldInstruction wall, InvokeLaterFunc func, params System.Object[] parameters )
	{
		owner.StartCoroutine( InvokeLaterCR( wall, func, parameters ) );
	}
	
	public static void InvokeLater( MonoBehaviour owner, YieldInstruction wall, InvokeLaterFuncNoParams func )
	{
		owner.StartCoroutine( InvokeLaterNoParamsCR( wall, func ) );
	}
	
	class Crossfade
	{
		Animation anim;
		string clip;
		public int frame;
		
		public Crossfade( Animation anim, string clip )
		{
			this.anim = anim;
			this.clip = clip;
		}
		
		public bool IsEqual( Animation anim, string clip )
		{
			return this.anim.Equals(anim) && this.clip.Equals(clip);
		}
		
		/// <summary>
		/// Matches other Crossfade objects by animation and clip, which is how crossfades.Remove
		/// finds the entry.
		/// </summary>
		public override bool Equals (System.Object obj)
		{
			if( obj.GetType() != typeof( DevoidUtil.Crossfade ) )
				return false;
			Crossfade aobj = obj as Crossfade;
			return IsEqual( aobj.anim, aobj.clip );
		}

	    public override int GetHashCode()
	    {
	        return base.GetHashCode();
	    }
	}
}

// Extension forms of the DevoidUtil searches, for callers that write them as Transform/GameObject methods
public static class DevoidUtilExtensions
{
	public static Transform FindBelow( this Transform node, string name ) { return DevoidUtil.FindBelow( node, name ); }
	public static List<T> GetComponentsInChildrenIncludeDisabled<T>( this GameObject obj ) where T : Component { return DevoidUtil.GetComponentsInChildrenIncludeDisabled<T>( obj ); }
	public static T GetComponentInChildrenIncludeDisabled<T>( this GameObject obj ) where T : Component { return DevoidUtil.GetComponentInChildrenIncludeDisabled<T>( obj ); }
}
