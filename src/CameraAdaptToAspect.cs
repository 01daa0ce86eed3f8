/*
 * Moves the camera to the mapped position whose aspect ratio is closest to the screen's. Positions
 * in mappings ignore the parent's z, which is added back when placing the camera. Start and the
 * SessionStart handlers snap straight to the choice. AdaptCR eases toward it instead. Update only
 * reports aspect changes to PlatformDisable.manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Modifies a camera's position to fit several possible aspects.
/// </summary>
public class CameraAdaptToAspect : MonoBehaviour
{
    [System.Serializable]
    public class CameraAspectMapping
    {
        public float aspectRatio;
        public Vector3 position;
    }
    public CameraAspectMapping[] mappings;

    private int lastIndex = -1;
    private Vector3 basePosition;
    private float lastAspect = -1;

    void Adapt( bool firstTime=false )
    {
        int selectedIndex = 0;
        float currentAspect = (float)Screen.width / (float)Screen.height;
        for( int i = 0; i < mappings.Length; i++ )
        {
            // The comparison is strict, so ties keep the earlier mapping; with mappings of 1.33
            // and 1.78, a 1.6 screen picks 1.78.
            if( Mathf.Abs( currentAspect - mappings[ i ].aspectRatio ) < Mathf.Abs( currentAspect - mappings[ selectedIndex ].aspectRatio ) )
                selectedIndex = i;
        }
        
        // lastIndex starts at -1, so the first call always moves the camera; later calls move it
        // only when the choice changes.
        if( selectedIndex != lastIndex )
        {
            lastIndex = selectedIndex;
            if( firstTime )
                transform.position = mappings[ selectedIndex ].position + transform.parent.position.z * Vector3.forward;
            else
                StartCoroutine( AdaptCR( mappings[ selectedIndex ].position ) );
        }
    }
    
    IEnumerator AdaptCR( Vector3 newPosition )
    {
        float t = 0f;
        Vector3 oldPosition = transform.position - transform.parent.position.z * Vector3.forward;
        while( t < 0.99 )
        {
            // Each frame closes deltaTime of the remaining gap; at 60 fps, t passes 0.99 after
            // about 275 frames, or roughly 4.6 seconds.
            t = Mathf.Lerp( t, 1f, 1f * Time.deltaTime );
            
            Vector3 pos = Vector3.Lerp( oldPosition, newPosition, t );
            transform.position = pos + transform.parent.position.z * Vector3.forward;
            
            yield return null;
        }
    }
    
    void Update ()
    {
        if( camera.aspect != lastAspect )
        {
            PlatformDisable.manager.UpdateOrientation();
            lastAspect = camera.aspect;
        }
    }

    void SessionStart()
    {
        Adapt( true );
    }

    void SessionStartFinal()
    {
        Adapt( true );
    }

    void Start()
    {
        Adapt( true );
    }
}
