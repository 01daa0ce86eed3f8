/*
 * When switched on, this sinks every object tagged Obstacle that enters the trigger. It moves the
 * object ten units straight down over half a second, clearing the path.
 */
using UnityEngine;
using Prime31;

public class ObstacleRemover : MonoBehaviour {
    public bool enabled = false;
    void OnTriggerEnter(Collider other) {
        if (!enabled) {
            return;
        }
        if (other.tag.Equals("Obstacle")) {
            iTween.MoveTo(other.gameObject, iTween.Hash("position", other.transform.position + 10 * Vector3.down, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad, "isLocal", false));
        }
    }
}
