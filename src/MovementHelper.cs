/*
 * Shows this renderer, after DevoidUtil.InvokeLater runs the check, when helpers are enabled or
 * the touch tutorial is on. Update hides it once both helpers and tutorial are off.
 */
using UnityEngine;

public class MovementHelper : MonoBehaviour {
  private bool fading;

  // Use this for initialization
  void OnEnable () {
    DevoidUtil.InvokeLater (this, null, delegate() {
      if(PlayerInventory.helpersEnabled || (PlayerInventory.tutorialEnabled && Tutorial.touchTutorial)) {
        renderer.enabled = true;
      } else {
        renderer.enabled = false;
      }
    });
  }
  
  // Update is called once per frame
  void Update () {
    if(!fading && renderer.enabled && !PlayerInventory.helpersEnabled && !PlayerInventory.tutorialEnabled) {
      FadeOut();
    }
  }

  void FadeOut () {
    renderer.enabled = false;
  }
}
