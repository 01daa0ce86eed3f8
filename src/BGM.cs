/*
 * The first BGM to run Start becomes the static instance and is kept across scene loads; later
 * copies leave instance unchanged and destroy their own object, so the music plays once.
 */
using UnityEngine;

/// <summary>
/// Background Music class for the menus.
/// It keeps itself alive using a singleton.
/// </summary>
public class BGM : MonoBehaviour
{
    public static BGM instance = null;

    void Start()
    {
        bool shouldCreateNew = ( instance == null );
        if( shouldCreateNew )
        {
            instance = this;
            DontDestroyOnLoad( this );
        }
        else
            Destroy( gameObject );
    }
    
    void Update()
    {
    }
}
