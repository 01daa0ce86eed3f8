/*
 * Stores the last key that NGUI's OnKey delivered to this object in the static lastKey, shared by
 * all instances, and logs it.
 */
using UnityEngine;

public class UILastKey : MonoBehaviour
{
    public static KeyCode lastKey;

    void OnKey( KeyCode key )
    {
        Debug.Log( name + ".UILastKey.OnKey(" + key + ")" );
        lastKey = key;
    }
}
