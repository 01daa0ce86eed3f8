/*
 * Writes message to the Unity console whenever the object is clicked.
 */
using UnityEngine;

public class UIDebugLogOnClick : MonoBehaviour
{
    public string message;

    void OnClick ()
    {
        Debug.Log( message );
    }
}
