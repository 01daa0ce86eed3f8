/*
 * Turns touches into horizontal drags of three wheel reference points, or the left mouse button
 * when no touch exists. The wheels stay in order and near x 0 to 6 while they push one another.
 * Update measures the left and right gaps, sends each touch phase to TouchBegin, TouchMove or
 * TouchEnd, and then, with autoSnap on and no wheel held, eases each wheel toward its GridSnap
 * target. Moves go through CheckAndMove, which passes overlap on to neighbours, and CheckPull,
 * which turns a too-wide gap into GridSnap animations. A released wheel is finished in
 * TouchCancelCR, which can fling it by its filtered speed.
 */
using UnityEngine;
using System.Collections;

public class BotTouchInput : MonoBehaviour {

    /// <summary>
    /// Per-wheel settings plus runtime touch state. OnEnable resets the hidden flags, and the touch
    /// handlers and coroutine write them.
    /// </summary>
    [System.Serializable]
    public class WheelInput {
        public GridSnap snapper;

        public Transform referencePoint;
        public Collider touchProxy;
        public Collider touchProxy2;
        public Renderer model;
        /// <summary>
        /// Wheel extent in x. Half of each wheel's width is taken off the centre gaps in
        /// CheckAndMove to get the free space between wheel edges.
        /// </summary>
        public float width = 0.3f;

        [HideInInspector]
        public bool hasTouch;
        [HideInInspector]
        public Vector3 touchPoint;
        [HideInInspector]
        public Vector3 lastPos;
        [HideInInspector]
        public Vector3 touchDistance;
        [HideInInspector]
        public int touchId;
        /// <summary>
        /// Reference point minus the grab point at TouchBegin, so a dragged wheel keeps the same
        /// offset from the finger.
        /// </summary>
        [HideInInspector]
        public Vector3 touchOffset;
        /// <summary>
        /// Low-pass filtered drag speed. It starts at 0 and mixes in samples clamped to -1..1, so
        /// it stays in -1..1. TouchCancelCR flings the wheel when its magnitude exceeds 0.9.
        /// </summary>
        [HideInInspector]
        public float speed;

        [HideInInspector]
        public Vector3 targetPosition;

        /// <summary>
        /// Re-entrancy guard for CheckAndMove: pushing a wheel that is already inside its own move
        /// returns zero, which ends a push chain.
        /// </summary>
        [HideInInspector]
        public bool moving;

        /// <summary>
        /// Bot z when the touch began; TouchMove shifts the drag plane by how far the bot has moved
        /// in z since then.
        /// </summary>
        [HideInInspector]
        public float startZ;

        /// <summary>
        /// Set when a two-finger spread recentred the middle wheel; TouchCancelCR then waits two
        /// fixed updates before releasing.
        /// </summary>
        [HideInInspector]
        public bool delayTouchEnd;

        /// <summary>
        /// Stops a touch from starting or moving on this wheel; TouchEnd and OnEnable clear it.
        /// </summary>
        [HideInInspector]
        public bool blocked;
    }

    public WheelInput leftWheel;
    public WheelInput middleWheel;
    public WheelInput rightWheel;

    private BotController player;
    private TapCount taps;

    /// <summary>
    /// Centre-to-centre x gaps, measured at the start of each Update and read by CheckAndMove and
    /// CheckPull for the rest of that frame.
    /// </summary>
    public float leftDist;
    public float rightDist;

    /// <summary>
    /// inertiaBias scales the per-second drag velocity before it is clamped to -1..1;
    /// inertiaFilterAlpha is the weight each new sample gets in speed.
    /// </summary>
    public float inertiaBias = 0.5f;
    public float inertiaFilterAlpha = 0.4f;

    /// <summary>
    /// Units per second for the auto-snap ease in Update.
    /// </summary>
    public float snapSpeed = 5f;

    /// <summary>
    /// Tints a grabbed wheel's material red and sets it back to white on release.
    /// </summary>
    public bool debugRedWheels = true;

    /// <summary>
    /// When false, Update and DoubleTap return at once.
    /// </summary>
    [HideInInspector]
    public bool enableProcessing = true;

    [HideInInspector]
    public bool autoSnap = true;

    /// <summary>
    /// Seeds targetPosition and clears touch state for all three wheels. It also gives each
    /// WheelMoveCounter its WheelInput so it can read hasTouch, which needs a WheelMoveCounter
    /// under each reference point.
    /// </summary>
    void OnEnable () {
        foreach (WheelInput wheel in new WheelInput[] { middleWheel, leftWheel, rightWheel }) {
            wheel.targetPosition = wheel.referencePoint.position;
            wheel.referencePoint.GetComponentInChildren<WheelMoveCounter>().wheelInput = wheel;
            wheel.hasTouch = false;
            wheel.moving = false;
            wheel.delayTouchEnd = false;
            wheel.blocked = false;
        }

        player = GetComponent<BotController>();
        taps = GetComponent<TapCount>();
    }

    /// <summary>
    /// Drops every held touch at once, without the fling or pull that a normal release gets;
    /// positions stay where they are.
    /// </summary>
    public void Reset () {
        foreach (WheelInput wheel in new WheelInput[] { middleWheel, leftWheel, rightWheel }) {
            if (wheel.hasTouch) {
                CancelTouch(wheel);
            }
        }
    }	

    /// <summary>
    /// Moves one wheel by direction in x and returns the offset actually applied. When a wheel's
    /// edge would cross a neighbour's, the neighbour is pushed with the excess. A held wheel only
    /// moves when direct is true, so a push into a held neighbour returns zero and the pusher stops
    /// at the free space.
    /// </summary>
    Vector3 CheckAndMove (WheelInput wheel, Vector3 direction, bool direct = false) {
        if (wheel.hasTouch && !direct) {
            return Vector3.zero;
        }

        if (wheel.moving) {
            return Vector3.zero;
        }

        wheel.moving = true;

        Vector3 wheelEndPos = wheel.referencePoint.position + direction;

        Vector3 newDirection = direction;

        // Free space between wheel edges. Example: leftDist 2 with both widths 0.3 gives 2 - (0.15
        // + 0.15) = 1.7.
        float leftToMiddle = leftDist - (leftWheel.width / 2f + middleWheel.width / 2f);
        float rightToMiddle = rightDist - (rightWheel.width / 2f + middleWheel.width / 2f);

        if (wheel == leftWheel) {
            // Left wheel pushed right past the free space: the middle is asked to take the excess,
            // and the left moves by what the middle accepted plus the free space. Example: free
            // 0.2 and direction 0.5 ask the middle for 0.3. If it moves 0.3 the left moves 0.5. If
            // the middle is held it returns zero and the left stops at 0.2.
            if (direction.x > 0f && leftToMiddle - direction.x < 0f) {
                Vector3 directMove = CheckAndMove (middleWheel, direction - leftToMiddle * Vector3.right);
                newDirection.x = directMove.x + leftToMiddle;
            } else if (direction.x < 0f && wheelEndPos.x < 0f) {
                newDirection.x = -wheel.referencePoint.position.x;
            }
        } else if (wheel == rightWheel) {
            // Mirror of the left case: the excess goes to the middle toward -x, and the right
            // wheel stops at x 6.
            if (direction.x < 0f && rightToMiddle - -direction.x < 0f) {
                Vector3 directMove = CheckAndMove (middleWheel, direction - rightToMiddle * Vector3.left);
                newDirection.x = directMove.x - rightToMiddle;
            } else if (direction.x > 0f && wheelEndPos.x > 6f) {
                newDirection.x = 6f - wheel.referencePoint.position.x;
            }
        } else if (wheel == middleWheel) {
            // Direct drag of the middle. The wheel ahead is first moved by the full step and held
            // back at x 6 or 0. The middle's step is then cut to the free space that remains.
            // Example: free 0.1, direction 0.5, right wheel at 5.8: the right wheel goes to 6.3
            // and back to 6, and the free space becomes 0.1 + 0.5 - 0.3 = 0.3, so the middle moves
            // 0.3.
            if (direct) {
                if (direction.x > 0f) {
                    rightWheel.referencePoint.position += direction;
                    rightToMiddle += direction.x;
                    if (rightWheel.referencePoint.position.x > 6f) {
                        float rightDif = rightWheel.referencePoint.position.x - 6f;
                        rightToMiddle -= rightDif;
                        rightWheel.referencePoint.position += rightDif * Vector3.left;
                    }

                    if (rightToMiddle < direction.x) {
                        newDirection.x = rightToMiddle;
                    }
                } else {
                    leftWheel.referencePoint.position += direction;
                    leftToMiddle += -direction.x;
                    if (leftWheel.referencePoint.position.x < 0f) {
                        float leftDif = 0f - leftWheel.referencePoint.position.x;
                        leftToMiddle -= leftDif;
                        leftWheel.referencePoint.position += leftDif * Vector3.right;
                    }

                    if (leftToMiddle < -direction.x) {
                        newDirection.x = -leftToMiddle;
                    }
                }
            } else {
                // Non-direct middle move, from a push or auto-snap: it hands the excess to the
                // wheel ahead, so a push from one outer wheel can travel through to the other.
                if (direction.x > 0f) {
                    if (rightToMiddle - direction.x < 0f) {
                        Vector3 directMove = CheckAndMove (rightWheel, direction - rightToMiddle * Vector3.right);
                        newDirection.x = directMove.x + rightToMiddle;
                    }
                } else {
                    if (leftToMiddle - -direction.x < 0f) {
                        Vector3 directMove = CheckAndMove (leftWheel, direction - leftToMiddle * Vector3.left);
                        newDirection.x = directMove.x - leftToMiddle;
                    }
                }
            }
        }

        // A move larger than 0.01 clears snapping, so a running GridSnap animation on this wheel
        // stops at its next step instead of fighting the move.
        if (Mathf.Abs(newDirection.x) > 0.01f) {
            wheel.snapper.snapping = false;
        }

        wheel.referencePoint.position += newDirection;

        // Finishes a direct middle drag: the trailing wheel follows by the same clipped step, so
        // the three move together.
        if (wheel == middleWheel && direct) {
            if (direction.x > 0f) {
                leftWheel.referencePoint.position += newDirection;
            } else {
                rightWheel.referencePoint.position += newDirection;
            }
        }

        wheel.moving = false;

        return newDirection;
    }

    /// <summary>
    /// Closes a gap wider than maxDist. newDist is the gap minus 2 and at least 1, so it always
    /// exceeds minDist. The part above 0.5 is applied at once to the middle and to an untouched far
    /// wheel, and the rest becomes a GridSnap with bias -0.5 grid units. Example: leftDist 3.5
    /// gives newDist 1.5, an instant shift of 1.0, then the snap.
    /// </summary>
    void CheckPull (WheelInput wheel, float maxDist) {
        if (leftDist > maxDist) {
            float newDist = Mathf.Max (1f, leftDist - 2f);
            float minDist = 0.5f;
            if (newDist > minDist) {
                middleWheel.referencePoint.position += (newDist - minDist) * Vector3.left;
                if (!rightWheel.hasTouch) {
                    rightWheel.referencePoint.position += (newDist - minDist) * Vector3.left;
                }
                newDist = minDist;
            }

            middleWheel.snapper.Snap(Vector3.left * newDist);
            // The middle's touch is dropped so the finger does not drag it away from the snap.
            CancelTouch(middleWheel);

            if (!rightWheel.hasTouch) {
                rightWheel.snapper.Snap(Vector3.left * newDist);
            }

            if (!leftWheel.hasTouch) {
                // An untouched left wheel animates to exactly 2 units left of where the middle's
                // snap will end.
                leftWheel.snapper.SnapToPos(middleWheel.snapper.endPos + Vector3.left * 2f);
            }
        }

        // Mirror for a wide right gap: shifts toward +x and places the right wheel 2 units right
        // of the middle's snap end.
        if (rightDist > maxDist) {
            float newDist = Mathf.Max (1f, rightDist - 2f);
            float minDist = 0.5f;
            if (newDist > minDist) {
                middleWheel.referencePoint.position += (newDist - minDist) * Vector3.right;
                if (!leftWheel.hasTouch) {
                    leftWheel.referencePoint.position += (newDist - minDist) * Vector3.right;
                }
                newDist = minDist;
            }

            middleWheel.snapper.Snap(Vector3.right * newDist);
            CancelTouch(middleWheel);

            if (!leftWheel.hasTouch) {
                leftWheel.snapper.Snap(Vector3.right * newDist);
            }

            if (!rightWheel.hasTouch) {
                rightWheel.snapper.SnapToPos(middleWheel.snapper.endPos + Vector3.right * 2f);
            }
        }
    }

    /// <summary>
    /// Releases a wheel immediately, with no coroutine, fling or pull.
    /// </summary>
    void CancelTouch (WheelInput wheel) {
        wheel.hasTouch = false;

        if (debugRedWheels) {
            wheel.model.material.color = Color.white;
        }
    }

    /// <summary>
    /// Grabs the first wheel whose proxy the screen ray hits within 100 units, checking left, then
    /// right, then both middle proxies. The grab is refused when the wheel is blocked, already
    /// held, or has an iTween component attached.
    /// </summary>
    void TouchBegin (Vector2 position, int touchId) {
        WheelInput selWheel = null;

        Ray screenRay = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;
        if (leftWheel.touchProxy.Raycast(screenRay, out hit, 100f)) {
            selWheel = leftWheel;
        } else if (rightWheel.touchProxy.Raycast(screenRay, out hit, 100f)) {
            selWheel = rightWheel;
        } else if (middleWheel.touchProxy.Raycast(screenRay, out hit, 100f) || middleWheel.touchProxy2.Raycast(screenRay, out hit, 100f)) {
            selWheel = middleWheel;
        }

        if (selWheel != null && !selWheel.blocked && !selWheel.hasTouch && !selWheel.referencePoint.GetComponent<iTween>()) {
            selWheel.hasTouch = true;
            selWheel.touchId = touchId;
            // hit comes from the raycast that succeeded; the drag plane and the grab offset are
            // both based on that point.
            selWheel.touchPoint = hit.point;
            selWheel.lastPos = selWheel.touchPoint;
            selWheel.touchOffset = selWheel.referencePoint.position - hit.point;
            selWheel.speed = 0f;
            selWheel.startZ = transform.position.z;
            iTween.Stop(selWheel.referencePoint.gameObject);

            if (debugRedWheels) {
                selWheel.model.material.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Drags the wheel held by this touchId. The screen ray meets a camera-facing plane through the
    /// grab point, touchOffset is added, x is clamped to -0.3..6.3, and the x difference becomes
    /// the move.
    /// </summary>
    void TouchMove (Vector2 position, int touchId) {
        WheelInput selWheel = null;

        Ray screenRay = Camera.main.ScreenPointToRay(position);

        if (leftWheel.hasTouch && touchId == leftWheel.touchId) {
            selWheel = leftWheel;
        } else if (middleWheel.hasTouch && touchId == middleWheel.touchId) {
            selWheel = middleWheel;
        } else if (rightWheel.hasTouch && touchId == rightWheel.touchId) {
            selWheel = rightWheel;
        }

        if (selWheel != null && !selWheel.blocked) {
            float dist;
            // The plane is shifted along z by the bot's z travel since the touch began, so the
            // drag keeps working while the bot moves forward.
            Plane touchPlane = new Plane (-Camera.main.transform.forward,
                                        selWheel.touchPoint + (transform.position.z - selWheel.startZ) * Vector3.forward);
            touchPlane.Raycast(screenRay, out dist);
            Vector3 touchPos = screenRay.origin + dist * screenRay.direction;

            selWheel.lastPos = touchPos;

            Vector3 newDistance = touchPos - selWheel.lastPos;
            newDistance.y = 0f;
            newDistance.z = 0f;

            Vector3 newPosition = touchPos + selWheel.touchOffset;
            newPosition.x = Mathf.Clamp(newPosition.x, -0.3f, 6.3f);
            Vector3 newMove = newPosition - selWheel.referencePoint.position;
            selWheel.touchDistance = newPosition - selWheel.referencePoint.position;
            newMove.z = 0f;
            newMove.y = 0f;
            // Exponential filter of a clamped velocity. Example: alpha 0.4, bias 0.5, and a move
            // of 0.1 in 0.02 s give 0.1 / 0.02 * 0.5 = 2.5, clamped to 1. Speed 0 then becomes
            // 0.4, and 0.64 if the same sample repeats.
            selWheel.speed = (1f - inertiaFilterAlpha) * selWheel.speed + inertiaFilterAlpha * Mathf.Clamp (newMove.x / Time.deltaTime * inertiaBias, -1f, 1f);

            // Where each outer wheel's finger wants it, from its last touch point plus grab
            // offset; used only when both outer wheels are held.
            Vector3 leftHelper = leftWheel.lastPos + leftWheel.touchOffset;
            Vector3 rightHelper = rightWheel.lastPos + rightWheel.touchOffset;

            if (selWheel == leftWheel || selWheel == rightWheel) {
                // Both outer wheels held and spread more than 4 apart: the middle is centred
                // between them and loses its own touch, and the outer wheels are placed exactly 2
                // either side, bypassing CheckAndMove. Example: helpers at 1 and 6 put the middle
                // at 3.5 and the outer wheels at 1.5 and 5.5.
                if (leftWheel.hasTouch && rightWheel.hasTouch && rightHelper.x - leftHelper.x > 4f) {
                    Vector3 middlePos = 0.5f * (leftHelper + rightHelper);
                    newMove = middlePos - middleWheel.referencePoint.position;
                    newMove.z = 0f;
                    newMove.y = 0f;
                    CancelTouch(middleWheel);
                    middleWheel.referencePoint.position += newMove;
                    leftWheel.referencePoint.position = middleWheel.referencePoint.position + 2 * Vector3.left;
                    rightWheel.referencePoint.position = middleWheel.referencePoint.position + 2 * Vector3.right;
                    selWheel.delayTouchEnd = true;
                } else {
                    // Normal drag: a direct move with pushing, then any gap over 2.5 is pulled in,
                    // using gaps measured at the start of this frame.
                    CheckAndMove (selWheel, newMove, true);
                    CheckPull (selWheel, 2.5f);
                    selWheel.delayTouchEnd = false;
                }

                selWheel.lastPos = touchPos;
            } else {
                CheckAndMove (selWheel, newMove, true);
                CheckPull (selWheel, 2.5f);
                selWheel.delayTouchEnd = false;
            }

            selWheel.lastPos = touchPos;

            if (debugRedWheels) {
                selWheel.model.material.color = Color.red;
            }
        }
    }

    /// <summary>
    /// hasTouch stays set until TouchCancelCR runs, so a delayed release can be overtaken by a new
    /// touch on the same wheel.
    /// </summary>
    void TouchEnd (Vector2 position, int touchId) {
        WheelInput selWheel = null;
        if (leftWheel.hasTouch && touchId == leftWheel.touchId) {
            selWheel = leftWheel;
        } else if (middleWheel.hasTouch && touchId == middleWheel.touchId) {
            selWheel = middleWheel;
        } else if (rightWheel.hasTouch && touchId == rightWheel.touchId) {
            selWheel = rightWheel;
        }

        if (selWheel != null) {
            selWheel.blocked = false;
            StartCoroutine(TouchCancelCR(selWheel));
        }
    }

    /// <summary>
    /// Finishes a release. After an optional wait of two fixed updates it backs off if another
    /// finger has grabbed the wheel. Otherwise it clears hasTouch, flings a fast wheel, and pulls
    /// in any gap over 2.4.
    /// </summary>
    IEnumerator TouchCancelCR (WheelInput wheel) {
        int oldTouchId = wheel.touchId;
        if (wheel.delayTouchEnd) {
            for (int i = 0; i < 2; i++) {
                yield return new WaitForFixedUpdate();
            }
        }

        if (wheel.hasTouch && wheel.touchId != oldTouchId) {
            yield break;
        }

        wheel.hasTouch = false;

        // A fling aims 0.45 short of the next whole x in the direction of travel, unless the wheel
        // is already within 0.49 of it. Example: moving left at 3.7 gives 3.7 - 3 = 0.7, so the
        // target is 3.45, while at 3.3 the target stays 3.3. Moving right at 3.3 gives a target of
        // 3.55.
        if (UnityEngine.Mathf.Abs(wheel.speed) > 0.9f) {
            Vector3 destPos = wheel.referencePoint.position;
            if (wheel.speed < 0f) {
                if (Mathf.Abs (wheel.referencePoint.position.x - Mathf.Floor(destPos.x)) > 0.49f) {
                    destPos.x = Mathf.Floor (destPos.x) + 0.45f;
                }
            }

            if (wheel.speed > 0f) {
                if (Mathf.Abs (wheel.referencePoint.position.x - Mathf.Ceil (destPos.x)) > 0.49f) {
                    destPos.x = Mathf.Ceil (destPos.x) - 0.45f;
                }
            }

            CheckAndMove (wheel, destPos - wheel.referencePoint.position, true);
        }

        CheckPull (wheel, 2.4f);

        if (debugRedWheels) {
            wheel.model.material.color = Color.white;
        }
    }

    /// <summary>
    /// Message handler that does nothing when the component is disabled, the game is paused,
    /// processing is off, or the tap is in the top quarter of the screen (y measured from the
    /// bottom). Otherwise it drops held touches and toggles both wheels through BotDiscreteInputs.
    /// </summary>
    void DoubleTap (Touch touch) {
        if (!enabled) {
            return;
        }

        if (Time.timeScale == 0f) {
            return;
        }

        if (!enableProcessing) {
            return;
        }

        if (touch.position.y / Screen.height > 0.75f) {
            return;
        }
        foreach (WheelInput wheel in new WheelInput[] { middleWheel, leftWheel, rightWheel }) {
            if (wheel.hasTouch) {
                CancelTouch(wheel);
            }
        }
        BotDiscreteInputs.instance.ToggleBothWheels();
    }

    public void Update() {
        if(Time.timeScale == 0f) {
            return;
        }

        if (!enableProcessing) {
            return;
        }

        // Gaps are measured once here, so moves made later in this frame do not change what
        // CheckAndMove and CheckPull read.
        leftDist = middleWheel.referencePoint.position.x - leftWheel.referencePoint.position.x;
        rightDist = rightWheel.referencePoint.position.x - middleWheel.referencePoint.position.x;

        foreach (var t in Input.touches) {
            if (t.phase == TouchPhase.Began) {
                TouchBegin(t.position, t.fingerId);
            }

            if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
                TouchMove(t.position, t.fingerId);
            }

            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
                TouchEnd(t.position, t.fingerId);
            }
        }

        // The mouse acts as one touch with a fixed id, and only when no real touch exists.
        if (Input.touchCount == 0) {
            if (Input.GetMouseButtonDown(0)) {
                TouchBegin(Input.mousePosition, 1337);
            } else if (Input.GetMouseButton(0)) {
                TouchMove(Input.mousePosition, 1337);
            } else if (Input.GetMouseButtonUp(0)) {
                TouchEnd(Input.mousePosition, 1337);
            }
        }

        if (autoSnap) {

        //SNAP
            WheelInput[] wheels = new WheelInput[] { middleWheel, leftWheel, rightWheel };

            Vector3 midSnapTarget = middleWheel.referencePoint.position;

            // Keeps each wheel in its band, even while held: left -0.3 to 4, middle 1 to 5, right
            // 2 to 6.3. Both checks use the x read before either correction.
            foreach (WheelInput wheel in wheels) {
                float minOffset = 0f;
                float maxOffset = 0f;
                if(wheel == leftWheel) {
                    minOffset = -0.3f;
                    maxOffset = 2f;
                } else if(wheel == middleWheel) {
                    minOffset = 1f;
                    maxOffset = 1f;
                } else if(wheel == rightWheel) {
                    minOffset = 2f;
                    maxOffset = -0.3f;
                }

                float wheelX = wheel.referencePoint.position.x;
                if(wheelX < 0f + minOffset) {
                    wheel.referencePoint.position +=(0f + minOffset - wheelX) * Vector3.right;
                }

                if(wheelX > 6f - maxOffset) {
                    wheel.referencePoint.position +=(wheelX - (6f - maxOffset)) * Vector3.left;
                }

                // Auto-snap runs only when no wheel is held and this wheel has neither a GridSnap
                // animation nor an iTween in progress.
                if(!leftWheel.hasTouch && !rightWheel.hasTouch && !middleWheel.hasTouch && !wheel.snapper.snapping && !wheel.referencePoint.GetComponent<iTween>()) {
                    Vector3 snapTarget = wheel.snapper.GetSnapTarget();
                    // An outer target more than 2.1 from the middle's target is moved 1 unit
                    // toward it. The middle comes first in the array, so it replaces midSnapTarget
                    // with its own target when it snaps. Example: middle target 3 and left target
                    // 0 differ by 3, so the left aims for 1.
                    if(Mathf.Abs(snapTarget.x - midSnapTarget.x) > 2.1f) {
                        if(wheel == leftWheel) {
                            snapTarget.x += 1;
                        } else if(wheel == rightWheel) {
                            snapTarget.x -= 1;
                        }
                    }

                    if(wheel == middleWheel) {
                        midSnapTarget = snapTarget;
                    }

                    Vector3 delta = snapTarget - wheel.referencePoint.position;
                    Vector3 direction = delta.normalized;

                    // Moves at most snapSpeed * deltaTime and never past the target, through a
                    // non-direct CheckAndMove that can push neighbours. Example: speed 5 and a
                    // 0.02 s frame give 0.1 per frame.
                    float distance = Mathf.Min(snapSpeed * Time.deltaTime, delta.magnitude);
                    CheckAndMove (wheel, distance * direction);
                }
            }
        }
    }
}
