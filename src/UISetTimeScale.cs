/*
 * Toggles the global time scale: with the default of 2, one click sets 2 and the next click
 * returns it to 1.
 */
using UnityEngine;

public class UISetTimeScale : MonoBehaviour
{
    public float timeScaleToSet = 2f;

    void OnClick ()
    {
        if( !Mathf.Approximately( Time.timeScale, timeScaleToSet ) )
            Time.timeScale = timeScaleToSet;
        else
            Time.timeScale = 1f;
    }
}
