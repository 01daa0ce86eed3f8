/*
 * Turns SessionController's secondary menu inputs into NGUI events on the selected object.
 * Direction inputs become OnKey arrow notifications. Confirm is edge-detected and sent as a press
 * on its down edge and a release on its up edge through this UICamera's ProcessTouch. IsReachable,
 * which UIBackButtonKeys also uses, gates both confirm and back so that hidden buttons are not
 * triggered.
 */
using UnityEngine;

//Provides better controllers support
//It will send commands String to the UICamera class,
//as if these were coming from a mouse or touch

[RequireComponent (typeof(UICamera))]
public class UICameraCommands : MonoBehaviour
{
	private UICamera camera;
    private UICamera.MouseOrTouch myTouch = new UICamera.MouseOrTouch();
    /// <summary>
    /// These flags are static, so the down/up edge state persists across frames and instances.
    /// </summary>
    private static bool confirmIsDown;
    private static bool cancelIsDown;

    void Awake ()
    {
        camera = GetComponent<UICamera>();
    }

    /// <summary>
    /// Checks if any collider is blocking the line from the button to the camera position.
    /// </summary>
    public static bool IsReachable( Collider button )
    {
        if( button == null )
            return false;

        Vector3 buttonPosition = button.bounds.center;
        // The ray starts 10 units behind the button's centre and points toward it; it is tested
        // only against the button's own layer.
        Ray ray = new Ray( buttonPosition + 10f * Vector3.back, Vector3.forward );
        RaycastHit hit;
        Physics.Raycast( ray, out hit, float.PositiveInfinity, 1 << button.gameObject.layer );

        // Any other collider hit first, such as a popup in front on the same layer, makes this
        // false, and so does hitting nothing.
        return ( hit.collider == button );
    }
	
	void Update ()
    {
        if( SessionController.instance.secondaryInputs.menuLeftDown )
            UICamera.Notify( UICamera.selectedObject, "OnKey", KeyCode.LeftArrow );

        if( SessionController.instance.secondaryInputs.menuRightDown )
            UICamera.Notify( UICamera.selectedObject, "OnKey", KeyCode.RightArrow );

        if( SessionController.instance.secondaryInputs.menuDownDown )
            UICamera.Notify( UICamera.selectedObject, "OnKey", KeyCode.DownArrow );

        if( SessionController.instance.secondaryInputs.menuUpDown )
            UICamera.Notify( UICamera.selectedObject, "OnKey", KeyCode.UpArrow );

        //Confirm (Space or Joystick button)
        bool toggle = false;
        if( SessionController.instance.secondaryInputs.menuConfirmDown )
        {
            if( !confirmIsDown )
            {
                confirmIsDown = true;
                toggle = true;
            }
        }
        else
        {
            if( confirmIsDown )
            {
                confirmIsDown = false;
                toggle = true;
            }
        }

        if( toggle )
        {
        	if( UICamera.selectedObject != null && IsReachable( UICamera.selectedObject.collider ) )
        	{
                UICamera.currentTouchID = -100;
                UICamera.currentTouch = myTouch;
                UICamera.currentTouch.current = UICamera.selectedObject;
                camera.ProcessTouch( confirmIsDown, !confirmIsDown );
                // The touch is cleared afterwards so that later real input does not reuse this
                // simulated touch.
                UICamera.currentTouch.current = null;
                UICamera.currentTouch = null;
            }
        }
	}
}
