/*
 * This shows a group of utility buttons at one moment of a run under a countdown clock, and hides
 * them when time runs out or an item is used. Each group registers itself in a static map keyed by
 * its moment. When a session starts or ends, it checks that some child utility is owned before
 * opening. Opening toggles the panel through an OnClick message and runs one clock coroutine per
 * sprite. At session end it also holds the shared future unready until Update hides the panel and
 * releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class UtilityButtons : MonoBehaviour {
	public Utility._MomentToUse moment;
	public UIFilledSprite[] clocks;
	public float delayToHide = 3.5f;

	public bool hidden = true;
	public bool shouldHide = false;
	public bool usedItem = false;
	private Future future;

	/// <summary>
	/// One group per moment; a group enabled later with the same moment replaces the earlier entry.
	/// </summary>
	static public Dictionary<Utility._MomentToUse, UtilityButtons> instances = new Dictionary<Utility._MomentToUse,UtilityButtons>();

	void OnEnable() {
		instances[moment] = this;
	}
	
	void SessionStartFinal() {
		if (moment == Utility._MomentToUse.SessionStart) {
			bool hasUtility = false;
			// This includes disabled children, so buttons not yet shown still count toward owning
			// any utility.
			foreach (UIUseUtility u in DevoidUtil.GetComponentsInChildrenIncludeDisabled<UIUseUtility>(gameObject)) {
				if (PlayerInventory.ownedUtilities[u.utility.name] > 0) {
					hasUtility = true;
				}
			}
			// The panel is skipped while the tutorial is on or when items are already queued for
			// the next run.
			if (hasUtility && !PlayerInventory.tutorialEnabled && PlayerInventory.utilitiesDueNextRun.Count == 0) {
                // The buttons start disabled; ClockStart enables them again after the clock's
                // half-second lead.
                DevoidUtil.InvokeLater(this, null, delegate() {
                    foreach (UIUseUtility u in GetComponentsInChildren<UIUseUtility>()) {
                        u.GetComponent<UIButton>().isEnabled = false;
                    }
                });
                UICamera.selectedObject = null;
                // The OnClick message goes to other components on this object to open the panel;
                // Update sends it again to close it, and hidden tracks which state it is in.
                SendMessage("OnClick");
                hidden = false;
                usedItem = false;
                foreach (UIFilledSprite clock in clocks) {
                    StartCoroutine(UpdateClockCR(clock, delayToHide));
                }
            }
		}
	}

    float botSpeed;

	/// <summary>
	/// This enables every child button, then lets each UIUseUtility turn its own button off again
	/// when none are owned.
	/// </summary>
	void ClockStart() {
		foreach (UIButton b in GetComponentsInChildren<UIButton>()) {
            b.isEnabled = true;
			b.SendMessage("CheckEnable", SendMessageOptions.DontRequireReceiver);
		}
	}

	void ClockEnd() {
		if (moment == Utility._MomentToUse.SessionStart) {
			if (!hidden) {
				shouldHide = true;
			}
		}
	}

    /// <summary>
    /// The clock sprite drains from full to empty over totalTime seconds of unpaused real time,
    /// stopping early once an item is used.
    /// </summary>
    IEnumerator UpdateClockCR(UIFilledSprite clock, float totalTime) {
        clock.fillAmount = 1;
        UIButton button = NGUITools.FindInParents<UIButton>(clock.gameObject);
        yield return null;
        // The sprite is drawn only while its parent button exists and is enabled.
        if (button && button.isEnabled) {
            clock.enabled = true;
        } else {
            clock.enabled = false;
        }
        yield return new WaitForSeconds(0.5f);
        ClockStart();

        // Real time keeps the clock independent of time scale, and paused frames add nothing.
        // Example: totalTime 3.5 with 1.75 seconds elapsed gives fillAmount 1 - 0.5 = 0.5.
        float lastTime = Time.realtimeSinceStartup;
        float elapsedTime = 0f;
        while (elapsedTime < totalTime && !usedItem) {
            float deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            if (GlobalController.gameState != GlobalController.GameState.Paused) {
                elapsedTime += deltaTime;
                float t = elapsedTime/totalTime;
                clock.fillAmount = 1 - t;
                if (button && button.isEnabled) {
                    clock.enabled = true;
                } else {
                    clock.enabled = false;
                }
            }
            yield return null;
        }
        // With several clocks, ClockStart and ClockEnd run once per clock.
        ClockEnd();
    }

	void SessionEndFuture(Future future) {
		if (moment == Utility._MomentToUse.SessionEnd) {
			// If an item from this group was used since the last session end, the buttons are
			// skipped once and the flag is cleared.
			if (usedItem) {
				usedItem = false;
			} else {
                bool hasUtility = false;
                foreach (UIUseUtility u in DevoidUtil.GetComponentsInChildrenIncludeDisabled<UIUseUtility>(gameObject)) {
                    if (PlayerInventory.ownedUtilities[u.utility.name] > 0) {
                        hasUtility = true;
                    }
                }
				if (hasUtility) {
					// The end of the game is held until Update hides the panel and marks the
					// future ready.
					future.ready = false;
					this.future = future;
					DevoidUtil.InvokeLater(this, null, delegate() {
                        foreach (UIUseUtility u in GetComponentsInChildren<UIUseUtility>()) {
                            u.GetComponent<UIButton>().isEnabled = false;
                        }
                    });
                    UICamera.selectedObject = null;
					SendMessage("OnClick");
					hidden = false;
					shouldHide = false;
					foreach (UIFilledSprite clock in clocks) {
						StartCoroutine(UpdateClockCR(clock, delayToHide));
					}
					// This is a fallback hide after the clock's half-second lead plus its run
					// time, for example 0.5 + 3.5 = 4 seconds.
					DevoidUtil.InvokeLater(this, 0.5f + delayToHide, delegate() {
						if (!hidden) {
							shouldHide = true;
						}
					});
				}
			}
		}
	}

	void Update() {
		// Clearing shouldHide makes each hide request run once, so the panel is not toggled again
		// on later frames.
		if (!hidden && shouldHide) {
			hidden = true;
			shouldHide = false;
			SendMessage("OnClick");
			foreach (UIButton b in GetComponentsInChildren<UIButton>()) {
				b.isEnabled = false;
			}
			if (future != null) {
				future.ready = true;
				// resetEndGame is set only when an item was picked while the panel was open.
				if (usedItem) {
					future.resetEndGame = true;
				}
			}
		}
	}
}
