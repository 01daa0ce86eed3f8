/*
 * Spins the object about an axis every frame and, when hover is set, moves it up and down on a
 * sine wave around its start position; both stop while no camera sees its renderer, since the
 * visibility callbacks clear and set visible.
 */
using UnityEngine;

// this script is responsible for constantly rotating objects and making them hover up and down
// use this for gameplay items (coins, spinning objects,etc)

public class AutoRotate : MonoBehaviour
{
    public bool 	local;
    public float 	speed = 100;
	
	public bool 	visible = true;
	public bool 	hover = true;
	public float 	hoverAmplitude = 0.3f;
    public AnimationCurve hoverCurve;
    public bool useSlowCode = false;
	
    public float 			hoverPeriod = 1.5f;

	Vector3 			pivot;
    [HideInInspector]
	public float 			offset;
	float 			t;

    Vector3 axis;
    float angle;

    Transform 		cachedTransform;
    float           sinFactor;
	
	void Start()
	{
        pivot = transform.localPosition;
        // Seeding the phase from world x puts items at different x out of step with each other,
        // e.g. x 4 starts at t 2 before wrapping.
        t = transform.position.x * 0.5f;

        if(local) axis = transform.forward;
        else
            axis = Vector3.up;

        if (!Mathf.Approximately(speed, 0f))
        {
            transform.RotateAround(axis, Random.value * 360f);
            angle = Random.value * 360f;
        }
        // Gives one full sine cycle per hoverPeriod: 1.5 gives about 4.19 radians per second.
        sinFactor =  Mathf.PI * 2f/hoverPeriod;
        cachedTransform = transform;
	}
	
	void Update()
	{
		if(visible)
		{
            if (useSlowCode)
            {
                if (local) transform.RotateAround(transform.forward, speed * Time.deltaTime);
                else
                    transform.RotateAround(Vector3.up, speed * Time.deltaTime);
            }
            else transform.RotateAround(axis, speed * Time.deltaTime);
			
			if (hover)
			{
				t = Mathf.Repeat(t + Time.deltaTime, hoverPeriod);

                float noise = Mathf.Sin(t * sinFactor);
				// Built from pivot, so the whole local position is reset each frame, not just y.
				Vector3 pos = pivot;
				pos.y += noise*hoverAmplitude;
				cachedTransform.localPosition = pos;
			}
		}
	}
	
	void OnBecameVisible()
	{
		visible = true;
	}
	
	void OnBecameInvisible()
	{
		visible = false;
	}
}
