/*
 * Counts DoubleTap messages received, starting from zero in Start and after Reset.
 */
using UnityEngine;

public class DoubleTapCounter : MonoBehaviour {

    public int doubleTapCounter;

    void Start () {
        doubleTapCounter = 0;
    }

    void DoubleTap (Touch touch) {
        ++doubleTapCounter;
    }

    public void Reset () {
        doubleTapCounter = 0;
    }
}
