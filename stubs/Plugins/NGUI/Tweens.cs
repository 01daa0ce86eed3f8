// Stand-in for the NGUI 2.x add-on: the tweens (UITweener and TweenPosition, TweenScale, TweenColor, TweenAlpha)
// and the AnimationOrTween enums. A tween runs while enabled, by default in real time so that it also runs while
// the game is paused; a Once tween disables itself when it reaches its end.
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger
	{
		OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse,
	}

	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }

	public enum EnableCondition { DoNothing = 0, EnableThenPlay }

	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public abstract class UITweener : IgnoreTimeScale
{
	public delegate void OnFinished(UITweener tween);

	// The tween whose finish is being reported (valid inside onFinished / callWhenFinished).
	public static UITweener current;

	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1f;
	float mFactor;

	// Change of the factor per second; negative when playing in reverse.
	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				float sign = mAmountPerDelta < 0f ? -1f : 1f;
				mAmountPerDelta = sign * (duration > 0f ? 1f / duration : 1000f);
			}
			return mAmountPerDelta;
		}
	}

	public AnimationOrTween.Direction direction
	{
		get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		float step = amountPerDelta;
		mFactor += step * delta;

		if ((mFactor >= 1f || mFactor <= 0f) && delta > 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			Finish();
		}
		else Sample(mFactor, false);
	}

	void Finish()
	{
		UITweener previous = current;
		current = this;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		current = previous;

		// A callback may have restarted the tween in the other direction; only stop when still at the end.
		if ((mFactor >= 1f && mAmountPerDelta > 0f) || (mFactor <= 0f && mAmountPerDelta < 0f)) enabled = false;
	}

	// Applies the tween at the given factor (0 = from, 1 = to).
	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		OnUpdate(v, isFinished);
	}

	public void Play(bool forward)
	{
		float step = Mathf.Abs(amountPerDelta);
		mAmountPerDelta = forward ? step : -step;
		enabled = true;
	}

	// Back to the start of the current direction (the "from" end when forward, the "to" end in reverse).
	public void Reset()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	// Reverses the current direction (forward when at the start).
	public void Toggle()
	{
		float step = amountPerDelta;
		mAmountPerDelta = mFactor > 0f ? -step : Mathf.Abs(step);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	// The colour of the widget on this object, else of its renderer's material.
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer r = renderer;
			return r != null ? r.material.color : Color.black;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			Renderer r = renderer;
			if (r != null) r.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// The alpha of the widget on this object, else of the panel on it.
	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.alpha = value; return; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
}
