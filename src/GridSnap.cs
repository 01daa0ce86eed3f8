/*
 * Moves this transform to the nearest grid point on each axis whose step is nonzero, easing over
 * snapTime with snapCurve. Snap computes the target with GetSnapTarget, optionally biased in grid
 * units, while SnapToPos takes an explicit target. Both record startPos and endPos, stop any
 * running coroutine and start SnapCR. snapping is true while SnapCR runs, and clearing it from
 * outside ends the animation early. Ticking snap in the inspector runs one Snap on the next
 * Update.
 */
using UnityEngine;
using System.Collections;

public class GridSnap : MonoBehaviour {

    public AnimationCurve snapCurve;

    public Vector3 snapBase = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// A zero step leaves that axis untouched in both the target and the animation.
    /// </summary>
    public Vector3 snapStep = new Vector3(1f, 1f, 1f);

    public float snapTime = 0.3f;

    public bool snap = false;

    [HideInInspector]
    public bool snapping;

    [HideInInspector]
    public Vector3 startPos;

    [HideInInspector]
    public Vector3 endPos;

    /// <summary>
    /// Converts val to grid units plus bias and rounds to the nearest step, with an exact half
    /// rounding down. Example: base 0, step 1, bias 0: val 2.5 gives coords 2.5, f 0.5, result 2,
    /// while val 2.6 gives 3.
    /// </summary>
    float snapDim (float val, float baseVal, float step, float bias) {
        float coords = (val - baseVal) / step + bias;
        float f = coords - Mathf.Floor(coords);
        if(f <= 0.5f) {
            return baseVal + (0f + Mathf.Floor(coords)) * step;
        } else {
            return baseVal + (1f + Mathf.Floor(coords)) * step;
        }
    }

    public void Snap() {
        Snap(Vector3.zero);
    }

    public Vector3 GetSnapTarget () {
        return GetSnapTarget(Vector3.zero);
    }

    public Vector3 GetSnapTarget (Vector3 bias) {
        Vector3 startPos = transform.position;
        Vector3 endPos = transform.position;

        if (snapStep.x != 0f) {
            endPos.x = snapDim (startPos.x, snapBase.x, snapStep.x, bias.x);
        }
        if (snapStep.y != 0f) {
            endPos.y = snapDim (startPos.y, snapBase.y, snapStep.y, bias.y);
        }
        if (snapStep.z != 0f) {
            endPos.z = snapDim (startPos.z, snapBase.z, snapStep.z, bias.z);
        }

        return endPos;
    }

    public void Snap(Vector3 bias) {
        // Warns but still replaces the running snap; StopAllCoroutines below ends the old SnapCR.
        if (snapping) {
            Debug.LogWarning ("[GridSnap.Snap] Already snaping; overriding snap!");
        }

        startPos = transform.position;
        endPos = GetSnapTarget(bias);
                
        StopAllCoroutines();
        StartCoroutine(SnapCR());
    }

    public void SnapToPos(Vector3 pos) {
        if (snapping) {
            Debug.LogWarning ("[GridSnap.SnapToPos] Already snaping; overriding snap!");
        }

        startPos = transform.position;
        endPos = pos;
        
        StopAllCoroutines();
        StartCoroutine(SnapCR());
    }

    IEnumerator SnapCR() {
        float elapsed = 0f;
        snapping = true;

        // Waits one frame first, so the position is unchanged in the frame the snap was requested.
        yield return null;
        // Runs at least once, and stops when elapsed reaches snapTime or when snapping is cleared
        // from outside, as BotTouchInput does when it moves the wheel itself.
        do {
            elapsed += Time.deltaTime;

            float snapX = transform.position.x;
            float snapY = transform.position.y;
            float snapZ = transform.position.z;

            if (snapStep.x != 0f) {
                snapX = DevoidUtil.CurveLerp (startPos.x, endPos.x, elapsed / snapTime, snapCurve, true);
            }

            if (snapStep.y != 0f) {
                snapY = DevoidUtil.CurveLerp (startPos.y, endPos.y, elapsed / snapTime, snapCurve, true);
            }

            if (snapStep.z != 0f) {
                snapZ = DevoidUtil.CurveLerp (startPos.z, endPos.z, elapsed / snapTime, snapCurve, true);
            }

            transform.position = new Vector3(snapX, snapY, snapZ);

            // HACK
            BotController.instance.GetComponent<BotAnatomy>().UpdateShadows();

            yield return null;
        } while (snapping && elapsed < snapTime);
        snapping = false;
    }

    void Update() {
        if(snap) {
            Snap();
            snap = false;
        }
    }
}
