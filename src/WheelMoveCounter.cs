/*
 * Counts horizontal steps of this transform once BotTouchInput has assigned wheelInput, and only
 * while that wheel is held unless needsTouch is off. A step is a move of more than threshold from
 * the last recorded x, which then resets to the current x. In absolute mode every step adds one;
 * otherwise rightward steps add one and leftward steps subtract one.
 */
using UnityEngine;

public class WheelMoveCounter : MonoBehaviour {

    public int moveCounter;

    [HideInInspector]
    public BotTouchInput.WheelInput wheelInput;

    public float threshold = 0.7f;
    public bool needsTouch = true;

    public bool useAbsolute = true;
    private float lastX;
    void Start () {
        lastX = transform.position.x;
    }

    void Update () {
        if(wheelInput != null) {
            if(wheelInput.hasTouch || !needsTouch) {
                if(useAbsolute) {
                    if(Mathf.Abs(transform.position.x - lastX) > threshold) {
                        ++moveCounter;
                        lastX = transform.position.x;
                    }
                } else {
                    if(transform.position.x - lastX > threshold) {
                        ++moveCounter;
                        lastX = transform.position.x;
                    }
                    if(transform.position.x - lastX < -threshold) {
                        --moveCounter;
                        lastX = transform.position.x;
                    }
                }
            }
        }
    }

    public void Reset () {
        moveCounter = 0;
    }
}
