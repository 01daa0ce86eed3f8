// Stand-in for the NGUI 2.x add-on: the button scripts that react to UICamera's events (OnHover, OnPress, OnClick,
// OnKey): UIButtonColor, UIButton, UIButtonMessage, UIButtonTween, UIButtonKeys, UIForwardEvents.
using UnityEngine;
using AnimationOrTween;

// Tints the target widget on hover and press. Only the RGB part is changed, so fades keep working.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;

	protected Color mColor;
	protected bool mInitDone;
	protected bool mHighlighted;

	protected void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mColor = w != null ? w.color : Color.white;
	}

	/// <summary>
	/// This stub sets the tint at once, while NGUI's UIButtonColor tweens the widget's color toward
	/// it over its duration.
	/// </summary>
	protected void SetTint(Color c)
	{
		Init();
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		c.a = w.color.a;
		w.color = c;
	}

	protected virtual void Start() { Init(); }

	protected virtual void OnDisable()
	{
		if (mInitDone && tweenTarget != null) SetTint(mColor);
		mHighlighted = false;
	}

	protected virtual void OnHover(bool isOver)
	{
		if (!enabled) return;
		mHighlighted = isOver;
		SetTint(isOver ? hover : mColor);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		SetTint(isPressed ? pressed : (mHighlighted ? hover : mColor));
	}
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	// Enabled when this component is enabled and its collider (if any) is on; setting it switches the collider.
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			UpdateColor(value);
		}
	}

	void UpdateColor(bool shouldBeEnabled)
	{
		Init();
		if (!shouldBeEnabled) mHighlighted = false;
		SetTint(shouldBeEnabled ? (mHighlighted ? hover : mColor) : disabledColor);
	}

	protected override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
	protected override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }
}

// Sends functionName (with the button's GameObject as argument) to target when the trigger event arrives.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Plays the tweens on tweenTarget when the trigger event arrives, and can deactivate the target afterwards.
public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public UITweener.OnFinished onFinished;

	UITweener[] mTweens;
	GameObject mTarget;

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnHover) Play(isOver);
		else if ((trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver)) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnPress) Play(isPressed);
		else if ((trigger == Trigger.OnPressTrue && isPressed) || (trigger == Trigger.OnPressFalse && !isPressed)) Play(true);
	}

	void OnClick() { if (enabled && trigger == Trigger.OnClick) Play(true); }

	void Update()
	{
		if (disableWhenFinished == DisableCondition.DoNotDisable || mTweens == null) return;
		bool finished = true;
		bool properDirection = true;
		foreach (UITweener tw in mTweens)
		{
			if (tw == null || tw.tweenGroup != tweenGroup) continue;
			if (tw.enabled) { finished = false; break; }
			if ((int)tw.direction != (int)disableWhenFinished) properDirection = false;
		}
		if (finished)
		{
			if (properDirection) NGUITools.SetActive(mTarget, false);
			mTweens = null;
		}
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		mTarget = go;
		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable) NGUITools.SetActive(go, false);
			mTweens = null;
			return;
		}

		if (playDirection == Direction.Reverse) forward = !forward;
		foreach (UITweener tw in mTweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (playDirection == Direction.Toggle) tw.Toggle();
			else tw.Play(forward);
			if (resetOnPlay) tw.Reset();
			if (onFinished != null) tw.onFinished = onFinished;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				tw.eventReceiver = eventReceiver;
				tw.callWhenFinished = callWhenFinished;
			}
		}
	}
}

// Keyboard/controller navigation: arrow keys move UICamera.selectedObject to the neighbour for that direction.
public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected = false;
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;

	protected virtual void OnEnable()
	{
		if (startsSelected && !NGUITools.GetActive(UICamera.selectedObject)) UICamera.selectedObject = gameObject;
	}

	protected virtual void OnKey(KeyCode key)
	{
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		switch (key)
		{
			case KeyCode.UpArrow: Select(selectOnUp); break;
			case KeyCode.DownArrow: Select(selectOnDown); break;
			case KeyCode.LeftArrow: Select(selectOnLeft); break;
			case KeyCode.RightArrow: Select(selectOnRight); break;
		}
	}

	// The target of a click is selected even while it is still hidden (the click often shows it).
	protected virtual void OnClick()
	{
		if (enabled && selectOnClick != null) UICamera.selectedObject = selectOnClick.gameObject;
	}

	protected void Select(UIButtonKeys next)
	{
		if (next != null && next.enabled && NGUITools.GetActive(next.gameObject)) UICamera.selectedObject = next.gameObject;
	}
}

// Passes the chosen events it receives on to target, as if they had reached target.
public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onPress = false;
	public bool onClick = false;

	void OnPress(bool isPressed) { if (onPress && target != null) target.SendMessage("OnPress", isPressed, SendMessageOptions.DontRequireReceiver); }

	void OnClick() { if (onClick && target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
}
