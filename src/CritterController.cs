/*
 * Makes a critter wander. A countdown in roamClock periodically picks a random offset in x and z,
 * or decides to stand still with probability chanceToChill. walk moves and turns the critter
 * toward moveDirection each frame unless it is dead. Leaving the x range between minHorDistance
 * and maxHorDistance reverses the direction. Die stops walking and shows the splat renderer.
 */
using UnityEngine;

public class CritterController : MonoBehaviour
{
	private Vector3    startingPosition;

	private Vector3    moveDirection;
	public float       moveSpeed = 3;
	public float       rotationSpeed = 3;

	public  float      roamClock; // a timer for how often he changes direction by himself
	public  float      roamAmplitude = 50;

	public float       chanceToChill = 0.5f; // chanche for him to go standing around doing nothing after a while
	public bool        willChill;

	public float       maxHorDistance = 6;
	public float       minHorDistance;
	private bool       avoidingBorder;

	public Transform   splat;
	public bool        dead;


	// Use this for initialization

	void Start ()
	{
		// roamClock defaults to 0, so the first Update replaces this initial direction with a
		// random one.
		moveDirection = transform.position;
		startingPosition = transform.position;
		transform.RotateAround (Vector3.up, Random.Range (0, 359));
	}
	
	// Update is called once per frame
	void Update ()
	{
		roamClock -= Time.deltaTime;

		// avoidingBorder makes the frame right after a reversal skip the border check, so the
		// direction is not flipped back immediately.
		if( (transform.position.x > maxHorDistance || transform.position.x < minHorDistance) && !avoidingBorder)
			AvoidBorders ();
		else
			avoidingBorder = false;
		
		if (roamClock <= 0) {
			randomDirection ();
			// The integer overload of Random.Range yields 1 to 9 whole seconds until the next
			// change.
			roamClock = Random.Range (1, 10);
		}

		if (!dead)
			walk ();
	}

	private void AvoidBorders()
	{
		moveDirection = -moveDirection;
		avoidingBorder = true;
	}

	// determines if he walks at a certain time
	private bool shouldWalk() 
	{
		return true;
	}

	// some wandering behaviour
	private void walkTowards(Vector3 dir)
	{
		moveDirection = dir - transform.position;
		moveDirection.Normalize();
	}

	// gets a random direction for our movement
	private void randomDirection()
	{
		if (Random.value > chanceToChill) {
			moveDirection = transform.position;
			// The offset is not normalised, so speed grows with its length: an offset of (30, 0,
			// 40) has length 50, which with moveSpeed 3 gives 150 units per second.
			moveDirection.x += Random.Range (-roamAmplitude, roamAmplitude);
			moveDirection.z += Random.Range (-roamAmplitude, roamAmplitude);
			moveDirection -= transform.position;
			willChill = false;
		} else
			willChill = true;
			
	}

	// moves the creature towards the move direction;
	private void walk()
	{
		if (!willChill) 
		{
			transform.position+= Time.deltaTime *moveDirection*moveSpeed;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(moveDirection), Time.deltaTime * rotationSpeed);
		}
	}

	public void Die()
	{
		// dead stops walking in Update, but roamClock and direction changes keep running.
		dead = true;
		splat.renderer.enabled = true;
	}
}
