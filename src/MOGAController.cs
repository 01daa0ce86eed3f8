/*
 * Wraps an Android MOGA controller library behind static, Unity-style input calls, and falls back
 * to Unity's own Input axes and joystick buttons when no controller is connected. A singleton
 * component is created the first time it is needed. Its constructor sets up the Java controller,
 * fills the cached connection, model and power state, and registers a Java listener. The
 * onKeyEvent, onMotionEvent and onStateEvent methods take space-separated message strings; they
 * update the cached axes and state and pass events on to the registered listeners. getButtonDown
 * and getButtonUp find press and release edges against isPressed and set per-frame flags, which
 * LateUpdate then clears. When the Java init fails, instance is null, and every static call
 * returns false, 0, a fallback reading or UNSUPPORTED_PLATFORM.
 */
using UnityEngine;
using System.Collections.Generic;

public class MOGAController : MonoBehaviour
{
	/// <summary>
	/// Objects added with AddAxisListener get every axis message, with the axis id and parsed
	/// float, before the matching cached axis is updated.
	/// </summary>
	public interface IAxisEventReceiver
	{
		void AxisMoved( int axis, float value );
	}
	
	/// <summary>
	/// action is the raw integer from the message; the code treats ACTION_DOWN (0) as pressed.
	/// </summary>
	public interface IButtonEventReceiver
	{
		void ButtonMoved( MOGAButtons button, int action );
	}
	
	/// <summary>
	/// These values also serve as direct indexes into isPressed, pressedThisFrame and
	/// releasedThisFrame, which have KEYCODE_BUTTON_LAST+1 (111) slots, so no member may exceed
	/// KEYCODE_BUTTON_LAST.
	/// </summary>
	public enum MOGAButtons
	{
	    KEYCODE_DPAD_UP = 19,
	    KEYCODE_DPAD_DOWN = 20,
	    KEYCODE_DPAD_LEFT = 21,
	    KEYCODE_DPAD_RIGHT = 22,
	    KEYCODE_BUTTON_A = 96,
	    KEYCODE_BUTTON_B = 97,
	    KEYCODE_BUTTON_X = 99,
	    KEYCODE_BUTTON_Y = 100,
	    KEYCODE_BUTTON_L1 = 102,
	    KEYCODE_BUTTON_R1 = 103,
	    KEYCODE_BUTTON_L2 = 104,
	    KEYCODE_BUTTON_R2 = 105,
	    KEYCODE_BUTTON_THUMBL = 106,
	    KEYCODE_BUTTON_THUMBR = 107,
	    KEYCODE_BUTTON_START = 108,
	    KEYCODE_BUTTON_SELECT = 109,
	    KEYCODE_BUTTON_LAST = 110
	}

    // Axis constants (the ints for these axis are the same as the ones in MotionEvent so be sure to not
    // change them)
    public const int ACTION_DOWN = 0;
	/// <summary>
	/// getKeyCode returns these, so a pressed button yields 0 and a released one yields 1.
	/// </summary>
	public const int ACTION_UP = 1;
	
	public const int ACTION_FALSE = 0;
	public const int ACTION_TRUE = 1;
	
	public const int ACTION_DISCONNECTED = 0;
	public const int ACTION_CONNECTED = 1;
	public const int ACTION_CONNECTING = 2;
	
	public const int ACTION_VERSION_MOGA = 0;
	public const int ACTION_VERSION_MOGAPRO = 1;
	public static class ModelType { public const int MOGA_Pro = ACTION_VERSION_MOGAPRO; }
	
	public const int INFO_KNOWN_DEVICE_COUNT = 1;
	public const int INFO_ACTIVE_DEVICE_COUNT = 2;
	
	/// <summary>
	/// Both getAxisValue and onMotionEvent switch on these ids; any other axis id is never cached
	/// and reads as 0 while connected.
	/// </summary>
	public const int AXIS_X = 0;
	public const int AXIS_Y = 1;
	public const int AXIS_Z = 11;
	public const int AXIS_RZ = 14;
	public const int AXIS_LTRIGGER = 17;
	public const int AXIS_RTRIGGER = 18;
	
	// State constants (the ints for supported and selected versions are the same as in the MOGA Pro SDK,
	// hence the duplicates. Just use one of them)
	public const int STATE_CONNECTION = 1;
	public const int STATE_POWER_LOW = 2;
	public const int STATE_SUPPORTED_VERSION = 3;
	public const int STATE_SELECTED_VERSION = 4;
	public const int STATE_SUPPORTED_PRODUCT_VERSION = 3;
	public const int STATE_CURRENT_PRODUCT_VERSION = 4;
	
	// Input axis names
	private const string axisNameLeftStickX = "Horizontal";
	private const string axisNameLeftStickY = "Vertical";
	private const string axisNameRightStickX = "joystick axis 3";
	private const string axisNameRightStickY = "joystick axis 4";
	private const string axisNameDpadX = "joystick axis 5";
	private const string axisNameDpadY = "joystick axis 6";
	/// <summary>
	/// The left trigger reads joystick axis 8 and the right reads axis 7; getKeyCode counts either
	/// one as pressed above 0.5.
	/// </summary>
	private const string axisNameLeftTrigger = "joystick axis 8";
	private const string axisNameRightTrigger = "joystick axis 7";
	
	/// <summary>
	/// Holds -1 until the constructor reads STATE_CURRENT_PRODUCT_VERSION; the initializer may use
	/// a const declared further down.
	/// </summary>
	private int connectedModel_cached = UNSUPPORTED_PLATFORM;
	
	// A return value for getters that indicates unsupported platform
	public const int UNSUPPORTED_PLATFORM = -1;
	
//====================================================================
//
//						Public static methods
//
//====================================================================
	
	// AxisListeners
	public static void AddAxisListener( IAxisEventReceiver listener )
	{
		// Reading instance here creates the component if it does not exist yet; List.Add accepts
		// duplicates, so a listener added twice is called twice per event, and Remove drops only
		// one copy.
		if ( instance != null )
			instance.axisListeners.Add( listener );
	}
	
	public static void RemoveAxisListener( IAxisEventReceiver listener )
	{
		if ( instance != null )
			instance.axisListeners.Remove( listener );
	}
	
	// ButtonListeners
	public static void AddButtonListener( IButtonEventReceiver listener )
	{
		if ( instance != null )
			instance.buttonListeners.Add( listener );
	}
	
	public static void RemoveButtonListener( IButtonEventReceiver listener )
	{
		if ( instance != null )
			instance.buttonListeners.Remove( listener );
	}
	
	// isConnected
	public static bool isConnected
	{
		// Returns the cached flag kept by the constructor, OnApplicationFocus and onStateEvent;
		// this does not query Java.
		get{ return instance != null ? instance.isConnected_cached : false; }
	}
	
	// isConnectedAsHID
	public static bool isConnectedAsHID
	{
		get
		{
			// Does not use instance or the Java library: it is true if any joystick name contains
			// "moga" in any letter case.
			string[] names = Input.GetJoystickNames();
			foreach ( string name in names )
			{
				if ( name.ToUpper().Contains( "MOGA" ) )
					return true;
			}
			
			return false;
		}
	}
	
	// connectedModel
	public static int connectedModel
	{
		get
		{
			if ( instance == null ) return MOGAController.UNSUPPORTED_PLATFORM;
			
			// The model is reported only while connected: with a cached 1, it returns 1
			// (ModelType.MOGA_Pro) when connected and -1 when disconnected.
			return isConnected ? instance.connectedModel_cached : MOGAController.UNSUPPORTED_PLATFORM;
		}
	}
	
	// isPowerLow
	public static bool isPowerLow
	{
		get{ return instance != null ? instance.powerLow_cached : false; }
	}
	
	// getAxisValue
	public static float getAxisValue( int axis )
	{
		// While connected, values come from the last motion events; an unknown axis returns 0 here
		// and does not fall through to Input.
		if ( instance != null && isConnected )
		{
			switch( axis )
			{
			case MOGAController.AXIS_X:
				return instance.axisX_cached;
			case MOGAController.AXIS_Y:
				return instance.axisY_cached;
			case MOGAController.AXIS_Z:
				return instance.axisZ_cached;
			case MOGAController.AXIS_RZ:
				return instance.axisRZ_cached;
			case MOGAController.AXIS_LTRIGGER:
				return instance.axisLTrigger_cached;
			case MOGAController.AXIS_RTRIGGER:
				return instance.axisRTrigger_cached;
			}
			
			return 0;
		}
		
		// With no instance or no connection, the value is read from Unity's Input axes by the
		// names declared above.
		switch( axis )
		{
		case MOGAController.AXIS_X:
			return Input.GetAxis( axisNameLeftStickX );
		case MOGAController.AXIS_Y:
			return Input.GetAxis( axisNameLeftStickY );
		case MOGAController.AXIS_Z:
			return Input.GetAxis( axisNameRightStickX );
		case MOGAController.AXIS_RZ:
			return Input.GetAxis( axisNameRightStickY );
		case MOGAController.AXIS_LTRIGGER:
			return Input.GetAxis( axisNameLeftTrigger );
		case MOGAController.AXIS_RTRIGGER:
			return Input.GetAxis( axisNameRightTrigger );
		}
		
		return 0;
	}
	
	// getKeyCode
	public static int getKeyCode( MOGAButtons keyCode )
	{
		// While connected, the Java result is returned as it is, in the same ACTION_DOWN/ACTION_UP
		// convention.
		if ( instance != null && isConnected )
		{
			return instance.javaController.Call<int>( "getKeyCode", (int)keyCode );
		}
		
		// Buttons with no case below, such as KEYCODE_BUTTON_LAST, stay false and report
		// ACTION_UP.
		bool pressed = false;
		
		switch( keyCode )
		{
		case MOGAButtons.KEYCODE_BUTTON_A:
			pressed = Input.GetKey( KeyCode.JoystickButton0 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_B:
			pressed = Input.GetKey( KeyCode.JoystickButton1 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_X:
			pressed = Input.GetKey( KeyCode.JoystickButton3 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_Y:
			pressed = Input.GetKey( KeyCode.JoystickButton4 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_L1:
			pressed = Input.GetKey( KeyCode.JoystickButton6 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_R1:
			pressed = Input.GetKey( KeyCode.JoystickButton7 );
			break;
        case MOGAButtons.KEYCODE_BUTTON_L2:
			// A trigger counts as pressed above half travel: 0.6 is pressed, 0.5 is not.
			pressed = Input.GetAxis( axisNameLeftTrigger ) > 0.5f;
			break;
		case MOGAButtons.KEYCODE_BUTTON_R2:
			pressed = Input.GetAxis( axisNameRightTrigger ) > 0.5f;
			break;
		case MOGAButtons.KEYCODE_BUTTON_THUMBL:
			pressed = Input.GetKey( KeyCode.JoystickButton13 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_THUMBR:
			pressed = Input.GetKey( KeyCode.JoystickButton14 );
			break;
        case MOGAButtons.KEYCODE_DPAD_UP:
			// Up is negative Y on this axis: -0.7 presses up, and any value from -0.5 to 0.5
			// presses neither up nor down.
			pressed = Input.GetAxis( axisNameDpadY ) < -0.5f;
			break;
		case MOGAButtons.KEYCODE_DPAD_DOWN:
			pressed = Input.GetAxis( axisNameDpadY ) > 0.5f;
			break;
		case MOGAButtons.KEYCODE_DPAD_LEFT:
			pressed = Input.GetAxis( axisNameDpadX ) < -0.5f;
			break;
		case MOGAButtons.KEYCODE_DPAD_RIGHT:
			pressed = Input.GetAxis( axisNameDpadX ) > 0.5f;
			break;
		case MOGAButtons.KEYCODE_BUTTON_START:
			pressed = Input.GetKey( KeyCode.JoystickButton11 );
			break;
		case MOGAButtons.KEYCODE_BUTTON_SELECT:
			pressed = Input.GetKey( KeyCode.Escape );
			break;
		}
		
		return pressed ? MOGAController.ACTION_DOWN : MOGAController.ACTION_UP;
	}
	
	// getButton
	public static bool getButton( MOGAButtons keyCode )
	{
		// True exactly when getKeyCode gives ACTION_DOWN, on either the Java path or the Input
		// path.
		return getKeyCode( keyCode ) == MOGAController.ACTION_DOWN;
	}
	
	// checkKey
	private static void CheckKey( MOGAButtons keyCode )
	{
		// Callers must already have checked instance for null. Only a change from the stored
		// isPressed state sets a per-frame flag, and shouldClearButtons then tells LateUpdate to
		// reset the flags.
		int currentState = getKeyCode( keyCode );
		bool hasBeenPressed = instance.isPressed[(int)keyCode];
		
		// Check pressed
		if ( currentState == ACTION_DOWN && hasBeenPressed == false )
		{
			// Set it to true!
			instance.isPressed[(int)keyCode] = true;
			instance.pressedThisFrame[(int)keyCode] = true;
			instance.shouldClearButtons = true;
		}
		// Check released
		else if ( currentState == ACTION_UP && hasBeenPressed )
		{
			// Set it to false!
			instance.isPressed[(int)keyCode] = false;
			instance.releasedThisFrame[(int)keyCode] = true;
			instance.shouldClearButtons = true;
		}
	}
	
	// getButtonDown
	public static bool getButtonDown( MOGAButtons keyCode )
	{
		if ( instance == null )
			return false;
		
		// Once the flag is set, further calls in the same frame return true without polling again.
		// For example: in frame 1 the button is held, isPressed goes from false to true, and the
		// call returns true; in frame 2 the flag has been cleared, isPressed is already true, and
		// the call returns false.
		if ( instance.pressedThisFrame[(int)keyCode] == false )
			CheckKey( keyCode );
		
		return instance.pressedThisFrame[(int)keyCode];
	}
	
	// getButtonUp
	public static bool getButtonUp( MOGAButtons keyCode )
	{
		if ( instance == null )
			return false;
		
		// Edges are found only when getButtonDown or getButtonUp is called, and either one can set
		// both kinds of flag through CheckKey.
		if ( instance.releasedThisFrame[(int)keyCode] == false )
			CheckKey( keyCode );
		
		return instance.releasedThisFrame[(int)keyCode];
	}
	
	// getInfo
	public static int getInfo( int info )
	{
		if ( instance == null )
		{
			// instance is null only when the Java init failed, because the getter otherwise
			// creates the component.
			Debug.LogWarning("[MOGA] Trying to call getInfo on unsupported platform!");
			return UNSUPPORTED_PLATFORM;
		}
		
		// The info code, such as INFO_KNOWN_DEVICE_COUNT, goes straight to Java and the result
		// comes back without change.
		return instance.javaController.Call<int>( "getInfo", info );
	}
	
	// getState
	private int getState_internal( int state )
	{
		// Has no null check; it is used by the constructor and OnApplicationFocus, which run only
		// on a live component.
		return javaController.Call<int>( "getState", state );
	}
	
	public static int getState( int state )
	{
		if ( instance == null )
		{
			Debug.LogWarning("[MOGA] Trying to call getState on unsupported platform!");
			return UNSUPPORTED_PLATFORM;
		}
		
		return instance.getState_internal( state );
	}
	
//====================================================================
//
//						Private methods
//
//====================================================================
	
	private MOGAController()
	{
		//-------------------------------
		// Initialize the Java library
		//-------------------------------
		
		using ( AndroidJavaClass jcPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
		using ( AndroidJavaObject ajoActivity = jcPlayer.GetStatic<AndroidJavaObject>( "currentActivity" ) )
		using ( AndroidJavaClass ajcController = new AndroidJavaClass("com.bda.controller.Controller") )
		{
			// The activity comes from UnityPlayer.currentActivity; the using blocks release the
			// temporary class and activity wrappers once javaController holds its own reference.
			javaController = ajcController.CallStatic< AndroidJavaObject >( "getInstance", ajoActivity );
		}
		
		// On failure the arrays and lists stay unassigned; initFailed makes the instance getter
		// return null, so static calls never reach them.
		if ( !javaController.Call< bool >( "init" ) ) 
		{
			// Failure!
			Debug.LogError( "[MOGAController] init failed!" );
			initFailed = true;
			return;
		}
		
		// Set up the internal state and cached state
		javaController.Call("onResume");
		
		
		// Sized so that any enum value up to 110 can be used directly as an index.
		isPressed = new bool[(int)MOGAController.MOGAButtons.KEYCODE_BUTTON_LAST+1];
		pressedThisFrame = new bool[(int)MOGAController.MOGAButtons.KEYCODE_BUTTON_LAST+1];
		releasedThisFrame = new bool[(int)MOGAController.MOGAButtons.KEYCODE_BUTTON_LAST+1];
		
		axisListeners = new List<MOGAController.IAxisEventReceiver>();
		buttonListeners = new List<MOGAController.IButtonEventReceiver>();
		
		// Only ACTION_CONNECTED (1) counts as connected; ACTION_CONNECTING (2) is stored as false.
		isConnected_cached = getState_internal( MOGAController.STATE_CONNECTION ) == MOGAController.ACTION_CONNECTED;
		connectedModel_cached = getState_internal( MOGAController.STATE_CURRENT_PRODUCT_VERSION );
		powerLow_cached = getState_internal( MOGAController.STATE_POWER_LOW ) == MOGAController.ACTION_TRUE;
		
		// Set the listener
		
		AndroidJavaObject jDelegate = new AndroidJavaObject( "com.bda.controller.example.unity.listen.plugin.ExampleActivity$ExampleControllerListener" );
		
		// setListener is found by its raw JNI signature, which takes a listener and a Handler;
		// null is passed for the Handler. The argument array is freed after the call.
		System.IntPtr methodID = AndroidJNI.GetMethodID( javaController.GetRawClass(), "setListener",
			"(Lcom/bda/controller/ControllerListener;Landroid/os/Handler;)V" );
		object[] parameters = new object[2]{ jDelegate, null };
		jvalue[] args = AndroidJNIHelper.CreateJNIArgArray( parameters );
		AndroidJNI.CallVoidMethod( javaController.GetRawObject(), methodID, args );
		AndroidJNIHelper.DeleteJNIArgArray( parameters, args );
	}
	
	//--------------------
	// Static instance
	//--------------------
	private static MOGAController _instance;
	/// <summary>
	/// AddComponent on a new GameObject runs the private constructor, which does all the Java
	/// setup.
	/// </summary>
	private static MOGAController instance
	{
		get
		{
			if ( _instance == null )
			{
				// Create an example GameObject instance
				GameObject go = new GameObject( "Example" );
				// Add the instance
				_instance = go.AddComponent<MOGAController>();
			}
			
			// null when the Java library failed to initialize; its component stays, so init isn't retried on every call
			return _instance.initFailed ? null : _instance;
		}
	}
	
	//--------------------
	// Java data
	//--------------------
	private readonly AndroidJavaObject javaController;
	/// <summary>
	/// Set only when the constructor's Java init returns false; it never changes after that.
	/// </summary>
	private bool initFailed;
	
	//--------------------
	// Button state
	//--------------------
	private bool[] isPressed;
	private bool[] pressedThisFrame;
	private bool[] releasedThisFrame;
	/// <summary>
	/// Set by CheckKey when it records an edge, so LateUpdate clears the arrays only in frames that
	/// had one.
	/// </summary>
	private bool shouldClearButtons;
	
	//--------------------
	// Cached state
	//--------------------
	private bool isConnected_cached;
	private bool powerLow_cached;
	
	/// <summary>
	/// Written by onMotionEvent and read by getAxisValue while connected; they stay 0 until the
	/// first motion message.
	/// </summary>
	private float axisX_cached;
	private float axisY_cached;
	private float axisZ_cached;
	private float axisRZ_cached;
	private float axisLTrigger_cached;
	private float axisRTrigger_cached;
	
	//---------------------
	// Listeners
	//---------------------
	private List<IAxisEventReceiver> axisListeners;
	private List<IButtonEventReceiver> buttonListeners;

//====================================================================
//
//						MonoBehaviour methods
//
//====================================================================
	
	private void OnApplicationFocus( bool focus )
	{
		// On regaining focus, the Java controller resumes and all three cached states are read
		// again, so the caches match the Java side after a pause.
		if ( focus )
		{
			javaController.Call("onResume");
			
			// Set all values
			isConnected_cached = getState_internal( MOGAController.STATE_CONNECTION ) == MOGAController.ACTION_CONNECTED;
			connectedModel_cached = getState_internal( MOGAController.STATE_CURRENT_PRODUCT_VERSION );
			powerLow_cached = getState_internal( MOGAController.STATE_POWER_LOW ) == MOGAController.ACTION_TRUE;
		}
		else
		{
			javaController.Call("onPause");
		}
	}
	
	private void OnDestroy()
	{
		// Shuts down the Java controller when this component is destroyed.
		javaController.Call("exit");
	}
	
	private void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so flags set during Update stay visible
		// to all readers in that frame before they are cleared.
		if ( shouldClearButtons )
		{
			for ( int i = 0; i < (int)MOGAController.MOGAButtons.KEYCODE_BUTTON_LAST; i++ )
			{
				pressedThisFrame[i] = false;
				releasedThisFrame[i] = false;
			}
			
			shouldClearButtons = false;
		}
	}
	
//====================================================================
//
//						Controller listener methods
//
//====================================================================
	
	//--------------------
	// Button events
	//--------------------
	
	// onKeyEvent
	private void onKeyEvent( string message )
	{
		// The catches below silently drop a malformed message, and also any exception of those
		// types thrown by a listener; for example "96" alone gives IndexOutOfRangeException and is
		// ignored.
		try
		{
			// The expected form is "<button> <action>"; for example "96 0" is button A with action
			// 0.
			string[] splatMessage = message.Split( new char[]{' '} );
			int button = System.Convert.ToInt32( splatMessage[0] );
			int action = System.Convert.ToInt32( splatMessage[1] );
			bool pressed = action == MOGAController.ACTION_DOWN;
			
			// Update listeners
			for ( int i = 0; i < buttonListeners.Count; i++ )
			{
				// Equals( null ) also sees a destroyed Unity object
				if ( buttonListeners[i] == null || buttonListeners[i].Equals( null ) )
				{
					// Remove the listener at position i
					buttonListeners.RemoveAt( i-- );
					// RemoveAt(i--) moves the loop back one place, so the listener that shifts
					// into position i is not skipped.
					continue;
				}
				
				// The cast is not checked, so any integer is passed on as a MOGAButtons value.
				buttonListeners[i].ButtonMoved( (MOGAButtons)button, action );
			}
	    }
		catch ( System.FormatException )
		{
		}
		catch ( System.IndexOutOfRangeException )
		{
		}
		catch ( System.OverflowException )
		{
		}
	}
	
	//--------------------
	// Axis event
	//--------------------
	
	// onMotionEvent
	private void onMotionEvent( string message )
	{
		try
		{
			// The expected form is "<axis> <value>"; the first comma becomes a dot so that decimal
			// commas parse, for example "0 -0,25" gives -0.25 for AXIS_X.
			string[] splatMessage = message.Split( new char[]{' '} );
			int axis = System.Convert.ToInt32( splatMessage[0] );
			
			int comma = splatMessage[1].IndexOf( ',' );
			
			if ( comma != -1 )
				splatMessage[1] = splatMessage[1].Substring( 0, comma ) + '.' + splatMessage[1].Substring( comma + 1 );
			
			float value = float.Parse( splatMessage[1], System.Globalization.CultureInfo.InvariantCulture );
			
			// Update listeners
			for ( int i = 0; i < axisListeners.Count; i++ )
			{
				if ( axisListeners[i] == null || axisListeners[i].Equals( null ) )
				{
					axisListeners.RemoveAt( i-- );
					continue;
				}
				
				// Listeners run before the cache is updated, so getAxisValue called inside
				// AxisMoved still returns the previous value for that axis.
				axisListeners[i].AxisMoved( axis, value );
			}
			
			// Update cached state
			switch( axis )
			{
			case MOGAController.AXIS_X:
				axisX_cached = value;
				break;
			case MOGAController.AXIS_Y:
				axisY_cached = value;
				break;
			case MOGAController.AXIS_Z:
				axisZ_cached = value;
				break;
			case MOGAController.AXIS_RZ:
				axisRZ_cached = value;
				break;
			case MOGAController.AXIS_LTRIGGER:
				axisLTrigger_cached = value;
				break;
			case MOGAController.AXIS_RTRIGGER:
				axisRTrigger_cached = value;
				break;
			}
	    }
		catch ( System.FormatException )
		{
		}
		catch ( System.IndexOutOfRangeException )
		{
		}
		catch ( System.OverflowException )
		{
		}
	}
	
	//--------------------
	// State event
	//--------------------
	
	// onStateEvent
	private void onStateEvent( string message )
	{
		// The expected form is "<state> <value>"; state ids other than the three handled below
		// change nothing.
		try
		{
			string[] splatMessage = message.Split( new char[]{' '} );
			int state = System.Convert.ToInt32( splatMessage[0] );
			int stateValue = System.Convert.ToInt32( splatMessage[1] );
			
			// Update cached values
			switch( state )
			{
			case MOGAController.STATE_CONNECTION:
				// Only ACTION_CONNECTED counts as connected, so a CONNECTING value (2) is logged
				// as not connected.
				isConnected_cached = stateValue == MOGAController.ACTION_CONNECTED;
				
				if ( isConnected_cached )
					Debug.Log( "MOGA connected" );
				else
					Debug.Log( "MOGA not connected" );
				
				break;
			case MOGAController.STATE_CURRENT_PRODUCT_VERSION:
				connectedModel_cached = stateValue;
				// Any value other than ACTION_VERSION_MOGA is logged as Pro, and the raw value is
				// cached.
				Debug.Log( "MOGA version: " + (stateValue == MOGAController.ACTION_VERSION_MOGA ? "Pocket" : "Pro") );
				break;
			case MOGAController.STATE_POWER_LOW:
				powerLow_cached = stateValue == MOGAController.ACTION_TRUE;
				Debug.Log( "MOGA power low: " + ( stateValue == MOGAController.ACTION_TRUE ? "yes" : "no" ) );
				break;
			}
	    }
		catch ( System.FormatException )
		{
		}
		catch ( System.IndexOutOfRangeException )
		{
		}
		catch ( System.OverflowException )
		{
		}
	}
}
