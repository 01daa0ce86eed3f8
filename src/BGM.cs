/*
 * The first BGM to run Start becomes the static instance and is kept across scene loads; later
 * copies leave instance unchanged and are not made persistent.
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
    }
    
    void Update()
    {
    }
}
