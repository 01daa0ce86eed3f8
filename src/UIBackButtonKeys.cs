/*
 * Routes the back input to the most recently enabled back button. Every instance pushes itself
 * onto a shared static stack when enabled, leaves it when disabled or destroyed, and pops itself
 * when pressed or clicked while on top (the manager's simulated back press leaves that to its
 * actionOnBack).
 * The first Awake creates one persistent manager instance, which sits below all others. Only the
 * manager's Update acts on menuBackDown: it takes the top button, optionally pops it, and
 * simulates a press and release on it through its UICamera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// UIButtonKeys that will act on back action from secondary inputs (Escape).
/// The last button sent to the stack will be updated when it is on top of this stack.
/// </summary>
public class UIBackButtonKeys : MonoBehaviour
{
    public enum Actions
    {
        PopStack,
        KeepStack,
    }
    public Actions actionOnBack = Actions.PopStack;

    /// <summary>
    /// The stack is shared by every instance, including the manager.
    /// </summary>
    static Stack<UIBackButtonKeys> stack;
    static UIBackButtonKeys manager;
    static bool firstTimeInit = true;
    private UICamera.MouseOrTouch myTouch = new UICamera.MouseOrTouch();

    static UIBackButtonKeys()
    {
        stack = new Stack<UIBackButtonKeys>();
    }
    
    void Awake()
    {
        if( firstTimeInit )
        {
            // The flag is cleared before AddComponent, so the manager's own Awake does not create
            // a second manager.
            firstTimeInit = false;

            manager = new GameObject( "UIBackButtonKeys Manager" ).AddComponent<UIBackButtonKeys>();
            DontDestroyOnLoad( manager );
        }
    }

    void OnEnable ()
    {
        Debug.Log( "[UIBackButtonKeys] pushing " + name );
        stack.Push( this );
    }

    void OnDisable ()
    {
        stack = new Stack<UIBackButtonKeys>( stack.Where( b => b != this ).Reverse() );
    }

    /// <summary>
    /// True when the top of the stack is the manager instance.
    /// </summary>
    public static bool stackEmpty
    {
        get
        {
            UIBackButtonKeys top = stack.Peek();
            if( top != null && top != manager )
                return false;
            
            return true;
        }
    }

    void OnPress( bool pressed )
    {
        if( pressed )
        {
            // A button pops itself only when it is on top, so pressing an older button leaves
            // newer entries in place; the manager's simulated press keeps to actionOnBack.
            if( stack.Peek() == this && UICamera.currentTouch != manager.myTouch )
            {
                stack.Pop();
            }
        }
    }

    void OnClick()
    {
        if( stack.Peek() == this && UICamera.currentTouch != manager.myTouch )
        {
            stack.Pop();
        }
    }

    void Update()
    {
        if( manager == this )
        {
            if( SessionController.instance.secondaryInputs.menuBackDown )
            {
                UIBackButtonKeys top = stack.Peek();
                // The back action is skipped when the top is the manager or when another collider
                // blocks it, as judged by UICameraCommands.IsReachable.
                if( top != null && top != manager && UICameraCommands.IsReachable( top.collider ) )
                {
                    if( top.actionOnBack == Actions.PopStack )
                    {
                        stack.Pop();
                        Debug.Log( "[UIBackButtonKeys] popping " + top.name );
                    }
                    // A fixed touch id with the reusable myTouch lets the simulated touch pass
                    // through UICamera like a real one.
                    UICamera.currentTouchID = -100;
                    UICamera.currentTouch = myTouch;
                    UICamera.selectedObject = top.gameObject;
                    UICamera.currentTouch.current = UICamera.selectedObject;
                    UICamera camera = NGUITools.FindInParents<UICamera>( top.gameObject );
                    // Press and release are sent in the same frame, so the button receives a full
                    // press followed by its click.
                    camera.ProcessTouch( true, false );
                    camera.ProcessTouch( false, true );
                    UICamera.currentTouch = null;
                }
            }
        }
    }
}
