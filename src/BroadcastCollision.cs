/*
 * Relays physics contacts and trigger events on this object to configured receivers by
 * SendMessage, filtered by the other object's tag. OnEnable sorts the configs into trigger and
 * contact lists, so each callback scans only its own kind. With uniqueOnFrame, an other GameObject
 * fires at most once per frame across every instance, because the frame stamp and the fired list
 * are static. An enter can also destroy the other object or disable this collider, after which
 * further enter callbacks return early.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroadcastCollision : MonoBehaviour {

    [System.Serializable]
    public class CollisionConfig {
        public bool onTrigger;
        public string ifTagEquals;
        public GameObject receiver;
        public string messageToSendOnEnter = "OnRemoteCollisionEnter";
        public string messageToSendOnExit = "OnRemoteCollisionExit";
        public bool destroyOtherOnEnter;
        public bool disableColliderOnEnter;
        public bool uniqueOnFrame = true;
    }

    public CollisionConfig[] collisions;

    private List<CollisionConfig> triggerCollisions;
    private List<CollisionConfig> contactCollisions;

    private static int lastFrameUpdated = -1;
    private static List<GameObject> firedCollisions;

    void OnEnable () {
        triggerCollisions = new List<CollisionConfig>();
        contactCollisions = new List<CollisionConfig>();

        // The list is static: each instance that enables replaces the one list shared by all
        // instances.
        firedCollisions = new List<GameObject>();

        foreach (var collisionConfig in collisions) {
            if (collisionConfig.onTrigger) {
                triggerCollisions.Add(collisionConfig);
            } else {
                contactCollisions.Add(collisionConfig);
            }
        }
    }

    /// <summary>
    /// Returns true the first time obj is seen this frame; the first call in a new frame empties
    /// the list. Enter and exit share the list, so two matching configs or an enter and an exit for
    /// the same object in one frame send only the first.
    /// </summary>
    bool CheckRepeated(GameObject obj) {
        if (Time.frameCount != lastFrameUpdated) {
        	lastFrameUpdated = Time.frameCount;
            firedCollisions.Clear();
        }

        if (!firedCollisions.Contains(obj)) {
            firedCollisions.Add(obj);
            return true;
        } else {
            return false;
        }
    }

    void OnCollisionEnter(Collision colInfo) {
        if(!collider.enabled) {
            return;
        }

        foreach (var collisionConfig in contactCollisions) {
            if (colInfo.transform.tag.Equals(collisionConfig.ifTagEquals)) {
                if (!collisionConfig.uniqueOnFrame || CheckRepeated (colInfo.transform.gameObject)) {
                    collisionConfig.receiver.SendMessage(collisionConfig.messageToSendOnEnter, colInfo, SendMessageOptions.DontRequireReceiver);
                    if (collisionConfig.destroyOtherOnEnter) {
                        // Destroy takes effect at the end of the frame, so later configs in this
                        // loop still see the object.
                        Destroy (colInfo.transform.gameObject);
                    }
                    if (collisionConfig.disableColliderOnEnter) {
                        // Remaining configs in this loop still run; the disabled collider only
                        // stops later enter callbacks.
                        collider.enabled = false;
                    }
                }
            }
        }
    }

    void OnCollisionExit(Collision colInfo) {
        foreach (var collisionConfig in contactCollisions) {
            if (colInfo.transform.tag.Equals(collisionConfig.ifTagEquals)) {
                if (!collisionConfig.uniqueOnFrame || CheckRepeated (colInfo.transform.gameObject)) {
                    collisionConfig.receiver.SendMessage(collisionConfig.messageToSendOnExit, colInfo, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if(!collider.enabled) {
            return;
        }

        foreach (var collisionConfig in triggerCollisions) {
            if (other.tag.Equals(collisionConfig.ifTagEquals)) {
                if (!collisionConfig.uniqueOnFrame || CheckRepeated (other.gameObject)) {
                	collisionConfig.receiver.SendMessage(collisionConfig.messageToSendOnEnter, other, SendMessageOptions.DontRequireReceiver);
                    if (collisionConfig.destroyOtherOnEnter) {
                        Destroy (other.gameObject);
                    }
                    if (collisionConfig.disableColliderOnEnter) {
                        collider.enabled = false;
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other) {
        foreach (var collisionConfig in triggerCollisions) {
        	if (other.tag.Equals(collisionConfig.ifTagEquals)) {
                if (!collisionConfig.uniqueOnFrame || CheckRepeated (other.gameObject)) {
                	collisionConfig.receiver.SendMessage(collisionConfig.messageToSendOnExit, other, SendMessageOptions.DontRequireReceiver);
                }
        	}
        }
    }
}
