/*
 * Enables componentToBlink for the first half of each period and disables it for the second half;
 * with period 1, that is 0.5 s on and 0.5 s off.
 */
using UnityEngine;

public class ComponentBlink : MonoBehaviour
{
    public Behaviour componentToBlink;
    public float period = 1f;

    private float time;
    
    void Update ()
    {
        time = Mathf.Repeat( time + Time.deltaTime, period );
        if( ( time / period ) < 0.5f )
            componentToBlink.enabled = true;
        else
            componentToBlink.enabled = false;
    }
}
