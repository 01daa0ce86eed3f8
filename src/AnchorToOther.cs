/*
 * Each LateUpdate, copies the chosen world axes of target's position onto this transform and
 * leaves the other axes as they are.
 */
using UnityEngine;

/// <summary>
/// By default, NGUI's UIAnchors will only anchor to a
/// Vector3(0f, 0f, 0f) position, which isn't always ideal.
/// With this modified class, the position the component is anchored
/// at can be configured to anchor to any transform.
/// </summary>
public class AnchorToOther : MonoBehaviour
{
    public Transform target;

    public bool anchorX;
    public bool anchorY;
    public bool anchorZ;

    /// <summary>
    /// LateUpdate runs after the frame's Update calls, so target's moves from that frame are
    /// already applied.
    /// </summary>
    void LateUpdate ()
    {
        Vector3 newPos = transform.position;
        // With only anchorX set, x follows the target while y and z keep their own values.
        if( anchorX ) newPos.x = target.position.x;
        if( anchorY ) newPos.y = target.position.y;
        if( anchorZ ) newPos.z = target.position.z;
        transform.position = newPos;
    }
}
