/*
 * Adds this object's required UIButtonKeys to PlatformDisable's targetBehaviours before base.Start
 * runs, so the button-keys behaviour is handled together with the other targets.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (UIButtonKeys))]
public class DisableButtonKeys : PlatformDisable
{
    protected override void Start ()
    {
        // The list is created when the inspector left it null, so that Add works.
        if( targetBehaviours == null )
            targetBehaviours = new List<Behaviour>();

        targetBehaviours.Add( GetComponent<UIButtonKeys> () );

        base.Start();
    }
}
