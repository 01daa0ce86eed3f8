/*
 * Links each child's button to the "description" objects of its siblings. TweenFill first gathers
 * every child's description, and then gives each child that has the button one UIButtonTween per
 * other description. Each of those tweens plays its target in reverse and disables it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Not in use.
/// </summary>
public class ShopTweenFiller : MonoBehaviour
{
    string pathToTarget = "description";
    string pathToButton = "preview_button_BUTTONKEYS";

    void Start ()
    {
    }
    
    void TweenFill ()
    {
        // The first pass collects every description so that the second pass can point each button
        // at all of them.
        List<GameObject> objectsToConsider = new List<GameObject>();
        foreach( Transform child in transform )
        {
            Transform target = child.Find( pathToTarget );

            if( target != null )
                objectsToConsider.Add( target.gameObject );
        }

        foreach( Transform child in transform )
        {
            Transform button = child.Find( pathToButton );
            Transform target = child.Find( pathToTarget );
            
            if( button != null )
            {
                foreach( GameObject otherObj in objectsToConsider )
                {
                    // A child's own description is skipped, so only the other children's
                    // descriptions are reversed by its button.
                    if( target == null || otherObj != target.gameObject )
                    {
                        // This adds one component per sibling description: with three children,
                        // each button receives two tweens.
                        UIButtonTween other = button.gameObject.AddComponent<UIButtonTween>();
                        other.tweenTarget = otherObj;
                        other.playDirection = AnimationOrTween.Direction.Reverse;
                        other.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
                    }
                }
            }
        }
    }
}
