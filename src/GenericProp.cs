/*
 * Carries grid size and safezone values for a placed prop; Reset switches every Renderer and
 * Collider found on it and its children back on.
 */
using UnityEngine;

public class GenericProp : MonoBehaviour
{
    public int safezoneLeft;
    public int safezoneRight;
    public int safezoneForward;
    public int safezoneBack;

    public int horizontalSize = 1;
    public int verticalSize = 1;
	
	void Reset ()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = true;
        }
        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            c.enabled = true;
        }
	}
}
