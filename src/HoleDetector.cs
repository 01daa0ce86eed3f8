/*
 * Tracks whether this object is inside a trigger tagged Hole. justGotOnHole is true for a single
 * Update after entering, and leaving clears both flags so the next entry fires again.
 */
using UnityEngine;

public class HoleDetector : MonoBehaviour {

    [HideInInspector]
    public bool isOnHole = false;

    [HideInInspector]
    public bool justGotOnHole = false;

    bool wasOnHole;

    void SessionStart () {
        isOnHole = false;
        justGotOnHole = false;
        wasOnHole = false;
    }

    void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "Hole") {
            isOnHole = true;
        }
    }

    void Update () {
        if(!wasOnHole && isOnHole) {
            justGotOnHole = true;
            wasOnHole = true;
        } else {
            justGotOnHole = false;
        }
    }

    void OnTriggerExit(Collider other) {
        if(other.gameObject.tag == "Hole") {
            isOnHole = false;
            wasOnHole = false;
        }
    }
}
