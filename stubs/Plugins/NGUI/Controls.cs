// Stand-in for the NGUI 2.x add-on: the input controls UICheckbox (a toggle, optionally one of a radio group) and
// UISlider (a 0..1 value shown by scaling or filling a foreground widget).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	// The checkbox whose state is being reported (valid inside the notification).
	public static UICheckbox current;

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	// Setting it shows or hides checkSprite and sends functionName(bool) to eventReceiver (this object when none).
	// A checked radio button cannot be unchecked directly unless optionCanBeNone.
	public bool isChecked
	{
		get { return mStarted ? mChecked : startsChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); }
	}

	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mStarted = true;
		mChecked = !startsChecked;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mChecked == state) return;

		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}

		mChecked = state;
		if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;

		UICheckbox previous = current;
		current = this;
		if (onStateChange != null) onStateChange(mChecked);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		current = previous;
	}
}

public class UISlider : IgnoreTimeScale
{
	public static UISlider current;

	public Transform foreground;
	public Vector2 fullSize = Vector2.zero;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps = 0;
	public float rawValue = 1f;

	bool mInitDone;
	UIFilledSprite mFilled;

	// 0..1, snapped to numberOfSteps when that is 2 or more.
	public float sliderValue
	{
		get
		{
			float v = rawValue;
			if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return v;
		}
		set { Set(value, false); }
	}

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (foreground != null)
		{
			mFilled = foreground.GetComponent<UIFilledSprite>();
			if (fullSize == Vector2.zero) fullSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
		}
	}

	void Start() { Set(rawValue, true); }

	void Set(float value, bool force)
	{
		Init();
		float before = sliderValue;
		rawValue = Mathf.Clamp01(value);
		if (rawValue < 0.001f) rawValue = 0f;
		float after = sliderValue;
		if (!force && before == after) return;

		if (mFilled != null) mFilled.fillAmount = after;
		else if (foreground != null)
		{
			Vector3 scale = foreground.localScale;
			scale.x = fullSize.x * after;
			foreground.localScale = scale;
		}

		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			UISlider previous = current;
			current = this;
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
			current = previous;
		}
	}
}
