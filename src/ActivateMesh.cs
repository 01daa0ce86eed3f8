/*
 * Toggles a fixed set of renderers as a bot decoration: Activate enables each one, Deactivate
 * disables each one, and Revert only deactivates.
 */
using UnityEngine;

public class ActivateMesh : BotDecoration {

    public Renderer[] meshesToActivate;
    public bool activated = false;

    public override void Activate () {
        foreach (var mesh in meshesToActivate) {
            mesh.enabled = true;
        }
    }

    public override void Deactivate () {
        foreach (var mesh in meshesToActivate) {
            mesh.enabled = false;
        }
    }

    public override void Revert () {
        Deactivate();
    }
}
