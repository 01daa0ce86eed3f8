/*
 * Runs a pick-a-door prize box. In Update, a quick tap on a door, or Return or the select input
 * with a controller, calls Animate, which locks the box and starts one AnimateCR per door. The
 * picked door's coroutine turns the box, waits, opens the door and rolls for a prize from
 * SessionController.instance.endGame. It shows either a jack or the prize, then calls
 * BoxAnimationComplete; each other door closes and its slide door grows. Start records each door's
 * transform so Reset(false) can restore them.
 */
using UnityEngine;
using System.Collections;

public class MagicBox : MonoBehaviour {

    public float rotateTime = 1;
    public float pickedWait = 5;
    public float slideTime = 1;
    public float slideTargetSize = 2;
    public float closeTime = 1;
    public float doorOpenTime = 1;
    public float doorRotPercent = 0.3f;
    public float doorInDist = 0.23f;
    public Vector3 finalJackPos = 0.4f*Vector3.up;
    public Vector3 finalPrizePos = 0.4f*Vector3.up;
    public Vector3 finalJackScale = Vector3.one;
    public Vector3 finalPrizeScale = Vector3.one;
	public Camera cameraReference;
	public LayerMask doorLayerMask;
	public LayerMask pickLayerMask;
    /// <summary>
    /// Holds one door and its slide door with their start values, which MagicBox.Reset(true)
    /// records and BoxDoor.Reset restores.
    /// </summary>
    [System.Serializable]
    public class BoxDoor
    {
        public Transform slideDoor;
        public Transform door;

        [HideInInspector]
        public Vector3 slideDoorScale;

        [HideInInspector]
        public Vector3 doorPosition;

        [HideInInspector]
        public Quaternion doorRotation;

        /// <summary>
        /// Position and rotation are restored in world space, matching how they were recorded.
        /// </summary>
        public void Reset()
        {
            slideDoor.transform.localScale = slideDoorScale;
            door.transform.position = doorPosition;
            door.transform.rotation = doorRotation;
        }
    }
	[HideInInspector]
	public bool activated = false;
    public BoxDoor[] boxDoors;
    public Transform jack;
    public Renderer[] godRays;
    public AnimationCurve rotationCurve;
    public ParticleSystem jackParticles;
    public Transform prizePlane;
    public UILabel prizeLabel;
    public UILabel prizeAmountLabel;
    public UILabel gemsLabel;
    public Renderer gemsGem;
	Quaternion defaultRotation;
    public bool useHighlight = false;
    public Material highlightMaterial;
    public Color highlightMinColor;
    public Color highlightMaxColor;

    /// <summary>
    /// pick selects the branch: the picked door plays the whole prize sequence and finishes the
    /// box, while the others only close.
    /// </summary>
    private IEnumerator AnimateCR(bool pick, BoxDoor door)
    {
        if (pick)
        {
            // The target for the door's parent is built from the door's up and forward expressed
            // in the parent's space, then inverted. It is eased in over rotateTime through
            // rotationCurve while the grandparent moves down by 0.4.
            Quaternion invRotation = Quaternion.LookRotation(Quaternion.Inverse(door.door.parent.rotation) * door.door.up ,Quaternion.Inverse( door.door.parent.rotation)* door.door.forward);
            Quaternion rotation = Quaternion.Inverse(invRotation);
            StartCoroutine(RotateCR(door.door.parent, rotation, rotateTime));
			iTween.MoveBy(door.door.parent.parent.gameObject, 0.4f*Vector3.down, rotateTime);

            // Hiding the picked door's slide door leaves the door itself visible.
            door.slideDoor.renderer.enabled = false;
			
            yield return new WaitForSeconds(pickedWait);

            AnimateOpen(door.door);

			// decide wether to open for something or not
			bool failed = false;
			Utility prize = null;
			
			// first chance to get nothing ;(
			if( Random.value > SessionController.instance.endGame.magicBoxPrizeChance)
			{
				// A roll above magicBoxPrizeChance gives nothing; with a chance of 0.7, about 30
				// percent of picks fail here.
				failed = true;
			}
			else
			{
				// calculate sum for chances
				float[] chances = new float[SessionController.instance.endGame.magicBoxPrizes.Length];
				// chances is sized from the prize list and filled with each relativeChance divided
				// by their sum, so entries add to 1: relative chances 1 and 3 become 0.25 and
				// 0.75.
				float sum = 0;
				int i;
				for(i=0; i<chances.Length; ++i)
				{
					sum += SessionController.instance.endGame.magicBoxPrizes[i].relativeChance;
				}
				// normalize chances
				for(i=0; i<chances.Length; ++i)
				{
					chances[i] = SessionController.instance.endGame.magicBoxPrizes[i].relativeChance/sum;
				}
				// get a couple different prizes just to be sure
				for(i=0; i<10; ++i)
				{
					// Up to ten weighted draws look for a prize whose name is not already in
					// utilitiesDueNextRun. If all ten hit queued prizes, i ends at 10 and the pick
					// fails.
					prize = SessionController.instance.endGame.magicBoxPrizes[DevoidUtil.BiasedRandom(chances)].prize;
					if(!PlayerInventory.utilitiesDueNextRun.Contains(prize.name))
					{
						// found one, break
						break;
					}
				}
				// if we got a prize that's not due, do something
				if(i < 10)
				{
					
					// NextSession prizes are queued by name. SessionEnd prizes abort the end game,
					// enable the prize component and mark the SessionEnd utility button as used.
					if(prize.momentToUse == Utility._MomentToUse.NextSession)
					{
						// just give it to the next session
						PlayerInventory.utilitiesDueNextRun.Add(prize.name);
					}
					else if(prize.momentToUse == Utility._MomentToUse.SessionEnd)
					{
						// use it now! abort the incomplete session
						SessionController.instance.AbortEndGame();
						// this is not cool!
						(prize as MonoBehaviour).enabled = true;
						UtilityButtons.instances[Utility._MomentToUse.SessionEnd].usedItem = true;
					}
				}
				else
				{
					// got to never give the same prize it seems! :(
					failed = true;
				}
			}
			
			// The failure path plays a sound and particles, and raises the jack with an elastic
			// ease over three times doorOpenTime while it scales over doorOpenTime.
			if(failed)
			{
				// fail!
				SoundTable.PlaySound("magic box jack");
				jackParticles.Play();
				iTween.MoveTo(jack.gameObject, iTween.Hash("position", finalJackPos,
                                                           "isLocal", true,
													        "time", doorOpenTime * 3,
													        "easetype", iTween.EaseType.easeOutElastic));
				iTween.ScaleTo(jack.gameObject, finalJackScale, doorOpenTime);
				prizeLabel.text = "no prize\n =(";
				
				// show for end
				prizePlane.SendMessage("OnClick");

                yield return new WaitForSeconds(2);
			}
			else
			{
                // The prize texture is shown only when one is set; the sound, god rays and label
                // run either way.
                if (prize != null && prize.prizeTexture != null)
                {
                    prizePlane.renderer.enabled = true;
                    prizePlane.renderer.material.mainTexture = prize.prizeTexture;
                }

                SoundTable.PlaySound("magic box prize");

                foreach (Renderer r in godRays)
                {
                    r.enabled = true;
                }
			
                yield return new WaitForSeconds(2);
                iTween.ScaleTo(prizePlane.gameObject, finalPrizeScale, doorOpenTime);
                iTween.MoveTo(prizePlane.gameObject, iTween.Hash("position", finalPrizePos,
														         "isLocal", true,
														         "time", doorOpenTime * 3,
														         "easetype", iTween.EaseType.easeOutElastic));
				prizeLabel.text = prize.magicBoxName;
				
				// show for end
				prizePlane.SendMessage("OnClick");

                // check if it's gems
                GiveGems thePrize = prize as GiveGems;

                // ignore it if it's not
                if (thePrize != null)
                {
                    // Only GiveGems prizes show their gem count; any other prize hides the label.
                    gemsLabel.text = "" + thePrize.howMany;
                    gemsLabel.enabled = true;
                }
                else
                {
                    gemsLabel.enabled = false;
                }

                // announce event
                (prize as MonoBehaviour).SendMessage("MagicBoxOpened", SendMessageOptions.DontRequireReceiver);

                // MagicBoxOpened goes to the prize's GameObject with no receiver required, and a 3
                // second hold follows before the callback.
                yield return new WaitForSeconds(3);
			}
			
			// when done, callback to session controller
			SessionController.instance.BoxAnimationComplete();
        }
        else
        {
            // A door that was not picked shrinks in depth over half of closeTime. After closeTime,
            // its slide door scales up to slideTargetSize.
            AnimateClose(door.door);
            yield return new WaitForSeconds(closeTime);
            AnimateSlide(door.slideDoor);
        }
    }

    private void AnimateOpen(Transform mesh)
    {
        // iTween.RotateBy takes amounts in full turns, so a doorRotPercent of 0.3 opens the door
        // 108 degrees about X.
        iTween.RotateBy(mesh.gameObject, new Vector3(-doorRotPercent, 0f, 0f), doorOpenTime);
        iTween.MoveBy(mesh.gameObject, iTween.Hash("amount", -0.1f * mesh.forward,
			                                       "isLocal", true,
			                                       "time", doorOpenTime*0.5f));
    }

    private void AnimateSlide(Transform mesh)
    {
        Vector3 t = mesh.localScale;
        t.y = slideTargetSize;
		SoundTable.PlaySound("magic box door close");
        iTween.ScaleTo(mesh.gameObject, t, slideTime);
    }

    private IEnumerator LocalMoveCR(Transform mesh, Vector3 amount, float time)
    {
        float elapsedTime = 0f;
        Vector3 startPos = mesh.localPosition;
        // amount is read in the mesh's own axes, turned into world space and then into the
        // parent's local space, so lerping localPosition moves the mesh along its own axes.
        Vector3 targetPos = mesh.parent.InverseTransformPoint(mesh.position + mesh.TransformDirection(amount));
        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / time;
            mesh.localPosition = Vector3.Lerp(startPos, targetPos, t);
            yield return null;
        }
    }

    private IEnumerator RotateCR(Transform mesh, Quaternion target, float time)
    {
        float elapsedTime = 0f;
        Quaternion start = mesh.rotation;
        while (elapsedTime < time)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / time;
            // rotationCurve remaps linear time, so the curve's shape sets the easing of the
            // world-space Slerp.
            t = rotationCurve.Evaluate(t);
            mesh.rotation = Quaternion.Slerp(start, target, t);
            yield return null;
        }
    }

    private void AnimateClose(Transform mesh)
    {
        // The move of doorInDist along local back and the Z scale down to 0.01 both take half of
        // closeTime.
        StartCoroutine(LocalMoveCR(mesh, doorInDist*Vector3.back, closeTime*0.5f));
        Vector3 t = mesh.localScale;
        t.z = 0.01f;
        iTween.ScaleTo(mesh.gameObject, t, closeTime*0.5f);
    }

    void Start()
    {
	    // defaultRotation is captured before Reset(true), which applies it. regularMaterial is
	    // taken from the first door so the highlight code can switch doors back to it.
	    defaultRotation = transform.rotation;
        Reset(true);
		regularMaterial = boxDoors[0].door.renderer.sharedMaterial;
		
		// canOpen turns true after 0.5 seconds and gates only the controller open and sell inputs.
		DevoidUtil.InvokeLater(this, 0.5f, delegate(){
			canOpen = true;
		});
		if (SessionController.usingController)
			useHighlight = true;
    }
	
	Material regularMaterial;
	bool canOpen = false;
	float touchTime;
	Vector2 touchPos;
	Transform touchDoor;
    void Update()
    {
		if(!activated)
		{
			// Positions are normalized per axis, so the tap distance limit is a fraction of screen
			// size.
			Vector2 mousePos = Input.mousePosition;
			Vector2 normMousePos = new Vector2(mousePos.x / Screen.width, mousePos.y / Screen.height);
			
			if(Input.GetMouseButtonDown(0))
			{
				// A press records a touch only when its ray hits something on pickLayerMask.
				Transform door = PickRay(Input.mousePosition);
				if(door != null)
				{
					touchTime = Time.time;
					touchPos = normMousePos;
					touchDoor = door;
				}
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				float time = Time.time - touchTime;
				float dist = Vector2.Distance(touchPos, normMousePos);
				
				// A release opens touchDoor only within 0.2 seconds and 0.05 of the screen, about
				// 50 pixels horizontally on a 1000 pixel wide screen.
				if( time < 0.2f && dist < 0.05f)
				{
					Animate(touchDoor);
				}
			}
			Transform highlightedDoor = null;
			if(useHighlight)
			{
				// The highlighted door is the one whose forward has the smallest dot with world
				// forward, meaning it points most toward negative Z. Every door is reset to
				// regularMaterial first.
				float minDot = 99;
				foreach (BoxDoor b in boxDoors)
				{
					b.door.renderer.material = regularMaterial;
					float dot = Vector3.Dot(Vector3.forward, b.door.forward);
					if(dot < minDot)
					{
						minDot = dot;
						highlightedDoor = b.door;
					}
				}
	
				highlightedDoor.renderer.material = highlightMaterial;
				// lerp highlight color
				float period = 1;
				// Using real time with a one second period makes the colour pulse once per second
				// even when timeScale is zero. Sin gives -1..1, and (1 + t)/2 maps that to 0..1.
				float t = Mathf.Repeat(Time.realtimeSinceStartup, period)/period;
				t = Mathf.Sin(2 * Mathf.PI * t);
				t = (1 + t)/2f;
				highlightMaterial.color = Color.Lerp(highlightMinColor, highlightMaxColor, t);
			}
			// Controller opening uses the door highlighted this frame, which Start enables through
			// useHighlight when a controller is in use.
			if( SessionController.usingController && !activated && canOpen)
			{
				if(Input.GetKeyDown(KeyCode.Return) || SessionController.instance.secondaryInputs.magicBoxSelectDown)
				{
					Animate(highlightedDoor);
				}
				
				
				if(Input.GetKeyDown(KeyCode.Y) || SessionController.instance.secondaryInputs.magicBoxSellDown)
				{
					SessionController.instance.SellBox();
				}
			}
		}
		
    }
	
	
	private Transform PickRay(Vector2 mousePos)
	{
		Ray r = cameraReference.ScreenPointToRay(mousePos);
		RaycastHit hit;
		// Returns the transform of the hit collider, which Animate compares against each door.
		if(Physics.Raycast(r, out hit, Mathf.Infinity, pickLayerMask))
		{
			return hit.transform;
		}
		return null;
	}
    
	public void Animate(Transform pick)
	{
        // The first door's parent acts as the box body. Disabling its DragRotate and making its
        // rigidbody kinematic stops dragging and physics from turning it, and activated stops
        // Update's input.
        boxDoors[0].door.parent.GetComponent<DragRotate>().enabled = false;
        boxDoors[0].door.parent.rigidbody.isKinematic = true;
		activated = true;
		
		SoundTable.PlaySound("magic box pick");
		// A pick that matches no door still closes every door, and BoxAnimationComplete is called
		// only from the picked branch.
		foreach(BoxDoor door in boxDoors)
		{
			if(pick == door.door)
			{
				StartCoroutine(AnimateCR(true,door));
			}
			else
			{
				StartCoroutine(AnimateCR(false,door));
			}
		}
	}

    /// <summary>
    /// With first true, records each door's world position, rotation and slide scale; later calls
    /// restore them. Both cases reset the box to defaultRotation first.
    /// </summary>
    public void Reset(bool first)
    {
        transform.rotation = defaultRotation;
        foreach (BoxDoor door in boxDoors)
        {
            if (first)
            {
                door.doorPosition = door.door.transform.position;
                door.doorRotation = door.door.transform.rotation;
                door.slideDoorScale = door.slideDoor.transform.localScale;
            }
            else
            {
                door.Reset();
            }
        }
    }
}
