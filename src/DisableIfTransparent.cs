/*
 * Deactivates the object on the frame its UISprite's alpha drops to zero from a higher value.
 */
using UnityEngine;

public class DisableIfTransparent : MonoBehaviour {


    /// <summary>
    /// Starting at -1 means a sprite already at zero on the first frame stays active, because zero
    /// is not below -1.
    /// </summary>
    float lastAlpha=-1;
	// Update is called once per frame
	void Update () {
        float alpha = GetComponent<UISprite>().color.a;
        if(alpha<lastAlpha && alpha==0.0f)
        {
            gameObject.active = false;
        }
        lastAlpha = alpha;
	}
}
