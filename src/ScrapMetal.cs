/*
 * On contact with a collider tagged "PlayerLeg", spawns effectPrefab 0.18 × bot speed ahead and
 * 0.2 up, e.g. 1.8 ahead at speed 10, and destroys it after 1 second.
 */
using UnityEngine;

public class ScrapMetal : MonoBehaviour
{
    public Transform effectPrefab;
    public Vector3 effectOffset = Vector3.zero;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerLeg")
        {
            Transform clone = (Instantiate(effectPrefab, transform.position + effectOffset + 0.18f * BotController.instance.speed * Vector3.forward + (0.2f * Vector3.up), Quaternion.identity) as Transform);
            Destroy(clone.gameObject, 1f);
        }
    }
}
