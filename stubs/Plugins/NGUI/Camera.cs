// Stand-in for the NGUI 2.x add-on: UICamera, the event system on the UI cameras. Touches and the mouse are
// ray-cast into the scene's colliders and become OnHover/OnPress/OnClick messages on the object hit; the selected
// object gets OnSelect, and keyboard/controller keys become OnKey or a click on it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// State of one finger, the mouse, or a simulated touch.
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
	}

	public static UICamera current;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static GameObject hoveredObject;

	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	public bool useController = true;
	public KeyCode submitKey0 = KeyCode.Return;
	public KeyCode submitKey1 = KeyCode.JoystickButton0;
	public KeyCode cancelKey0 = KeyCode.Escape;
	public KeyCode cancelKey1 = KeyCode.JoystickButton1;

	static List<UICamera> mList = new List<UICamera>();
	static GameObject mSel;
	static int mLastFrame = -1;
	static UICamera mProcessor;
	static MouseOrTouch mMouse = new MouseOrTouch();
	static MouseOrTouch mController = new MouseOrTouch();
	static MouseOrTouch mTap = new MouseOrTouch();
	static GameObject mTapTarget;
	static bool mTapPressed;
	static Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

	Camera mCam;

	public Camera cachedCamera { get { if (mCam == null) mCam = camera; return mCam; } }

	// Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one; with keyboard or
	// controller input on, the selection is also highlighted with OnHover.
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			bool highlight = UsesKeys();
			GameObject old = mSel;
			mSel = value;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
				if (highlight) Notify(old, "OnHover", false);
			}
			if (mSel != null && mSel == value)
			{
				Notify(mSel, "OnSelect", true);
				if (highlight) Notify(mSel, "OnHover", true);
			}
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static bool UsesKeys()
	{
		foreach (UICamera cam in mList) if (cam != null) return cam.useKeyboard || cam.useController;
		return false;
	}

	void OnEnable() { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable() { mList.Remove(this); }

	// The first UICamera to update in a frame handles the input for all of them.
	void Update()
	{
		if (mLastFrame == Time.frameCount && mProcessor != null && mProcessor != this) return;
		mLastFrame = Time.frameCount;
		mProcessor = this;
		mList.RemoveAll(c => c == null);
		current = this;
		if (useKeyboard || useController) ProcessKeys();
		if (mTapTarget != null) ProcessTap();
		if (useTouch && Input.touchCount > 0) ProcessTouches();
		else if (useMouse) ProcessMouse();
		current = null;
	}

	void ProcessKeys()
	{
		// A submit key presses the selected object when it goes down and releases (clicks) it when it comes up.
		bool submitDown = Input.GetKeyDown(submitKey0) || Input.GetKeyDown(submitKey1);
		bool submitUp = Input.GetKeyUp(submitKey0) || Input.GetKeyUp(submitKey1);
		if ((submitDown && mSel != null) || (submitUp && mController.pressed != null))
		{
			currentTouchID = -100;
			currentTouch = mController;
			currentTouch.current = mSel;
			ProcessTouch(submitDown, submitUp);
			currentTouch.current = null;
			currentTouch = null;
		}
		if (mSel == null) return;
		if (Input.GetKeyDown(KeyCode.UpArrow)) Notify(mSel, "OnKey", KeyCode.UpArrow);
		if (Input.GetKeyDown(KeyCode.DownArrow)) Notify(mSel, "OnKey", KeyCode.DownArrow);
		if (Input.GetKeyDown(KeyCode.LeftArrow)) Notify(mSel, "OnKey", KeyCode.LeftArrow);
		if (Input.GetKeyDown(KeyCode.RightArrow)) Notify(mSel, "OnKey", KeyCode.RightArrow);
		if (Input.GetKeyDown(cancelKey0) || Input.GetKeyDown(cancelKey1)) Notify(mSel, "OnKey", KeyCode.Escape);
	}

	void ProcessTouches()
	{
		foreach (Touch t in Input.touches)
		{
			MouseOrTouch touch;
			if (!mTouches.TryGetValue(t.fingerId, out touch))
			{
				touch = new MouseOrTouch();
				mTouches[t.fingerId] = touch;
			}
			bool pressed = t.phase == TouchPhase.Began;
			bool unpressed = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;

			currentTouchID = t.fingerId;
			currentTouch = touch;
			touch.current = Raycast(t.position);
			ProcessTouch(pressed, unpressed);
			currentTouch = null;
		}
		// The engine moves the mouse with the first finger; that is not a mouse hovering.
		mMouse.pos = Input.mousePosition;
	}

	void ProcessMouse()
	{
		Vector2 pos = Input.mousePosition;
		bool pressed = Input.GetMouseButtonDown(0);
		bool unpressed = Input.GetMouseButtonUp(0);
		mMouse.delta = pos - mMouse.pos;
		mMouse.pos = pos;
		if (!pressed && !unpressed && mMouse.pressed == null && mMouse.delta.sqrMagnitude <= 0f) return;

		currentTouchID = -1;
		currentTouch = mMouse;
		mMouse.current = Raycast(pos);

		// Hover follows the pointer while no button is held.
		if (mMouse.pressed == null && !pressed && mMouse.current != hoveredObject)
		{
			if (hoveredObject != null) Notify(hoveredObject, "OnHover", false);
			hoveredObject = mMouse.current;
			if (hoveredObject != null) Notify(hoveredObject, "OnHover", true);
		}
		if (pressed || unpressed || mMouse.pressed != null) ProcessTouch(pressed, unpressed);
		currentTouch = null;
	}

	// The object under a screen point: the first collider hit through the UI cameras, highest depth first.
	static GameObject Raycast(Vector2 pos)
	{
		List<UICamera> cams = mList.FindAll(c => c != null && c.cachedCamera != null);
		cams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		foreach (UICamera ui in cams)
		{
			Camera cam = ui.cachedCamera;
			if (cam == null || !cam.enabled || !ui.gameObject.activeInHierarchy) continue;
			Rect r = cam.pixelRect;
			if (pos.x < r.x || pos.y < r.y || pos.x > r.x + r.width || pos.y > r.y + r.height) continue;
			Ray ray = cam.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f));
			int mask = cam.cullingMask & (int)ui.eventReceiverMask;
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
			{
				current = ui;
				return hit.collider.gameObject;
			}
		}
		return null;
	}

	// Press and release of currentTouch, as NGUI 2.x: a press sends OnPress(true) to the object under the touch
	// and selects it; a release sends OnPress(false), then OnClick when the touch is still over the pressed object.
	public void ProcessTouch(bool pressed, bool unpressed)
	{
		UICamera previous = current;
		if (current == null) current = this;
		DoProcessTouch(pressed, unpressed);
		current = previous;
	}

	static void DoProcessTouch(bool pressed, bool unpressed)
	{
		MouseOrTouch touch = currentTouch;
		if (touch == null) return;

		if (pressed)
		{
			touch.pressed = touch.current;
			Notify(touch.pressed, "OnPress", true);
			selectedObject = touch.pressed;
		}

		if (unpressed)
		{
			GameObject go = touch.pressed;
			if (go != null)
			{
				Notify(go, "OnPress", false);
				if (touch.current == go) Notify(go, "OnClick", null);
			}
			touch.pressed = null;
		}
	}

	// Host-side helper: a finger tap on go (OnPress true, OnPress false, OnClick). It arrives as a finger's does,
	// within UICamera's input handling: pressed in the next frame, released in the one after. A finger cannot
	// reach an inactive object, one whose collider is off, or one scaled down to less than a pixel (as NGUI hides
	// items); such a tap lands on nothing.
	public static void Tap(GameObject go)
	{
		mTapTarget = go;
		mTapPressed = false;
	}

	void ProcessTap()
	{
		GameObject go = mTapTarget;
		bool reachable = go.activeInHierarchy && (go.collider == null || go.collider.enabled);
		Camera c = NGUITools.FindCameraForLayer(go.layer);
		if (reachable && go.collider != null && c != null)
		{
			Bounds b = go.collider.bounds;
			Vector3 size = c.WorldToScreenPoint(b.max) - c.WorldToScreenPoint(b.min);
			reachable = Mathf.Abs(size.x) >= 1f && Mathf.Abs(size.y) >= 1f;
		}
		currentTouchID = -50;
		currentTouch = mTap;
		mTap.current = reachable ? go : null;
		DoProcessTouch(!mTapPressed, mTapPressed);
		if (mTapPressed) mTapTarget = null;
		mTapPressed = !mTapPressed;
		mTap.current = null;
		currentTouch = null;
	}
}
