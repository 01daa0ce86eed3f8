using UnityEngine;

public class PropCameraLookAt : MonoBehaviour
{

    public Transform player;
	// Use this for initialization
	void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.LookAt(player.position + Vector3.up * 2f);
	}
}
