// Stand-in for the iTween add-on: iTween.Hash and the MoveTo/MoveBy/ScaleTo/ScaleFrom/ScaleBy/RotateBy/Stop calls.
// Each running tween is one iTween component on its target. Tweens run in scaled game time (Time.deltaTime); on
// completion the final value is set exactly, "oncomplete" is sent and the component removes itself. A newer
// tween replaces a running older one of the same kind (move, scale, rotate).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeInOutQuad, easeInSine, easeOutExpo, easeInBack, easeOutElastic,
	}

	enum Kind { MoveTo, MoveBy, ScaleTo, RotateBy }

	// What this component animates ("move", "scale" or "rotate"), as iTween names it.
	public string type;
	public string method;
	public bool isRunning;

	Kind mKind;
	float mTime;
	float mDelay;
	EaseType mEase;
	bool mLocal;
	string mOnComplete;
	GameObject mOnCompleteTarget;

	bool mLaunched;
	bool mStopped;
	float mElapsed;
	float mApplied;

	Vector3 mFrom, mTo;          // start and end values of MoveTo / ScaleTo / ScaleFrom / ScaleBy
	Vector3[] mPath;             // MoveTo along a path
	Transform mToTransform;      // MoveTo a Transform's position
	Vector3 mAmount;             // MoveBy, RotateBy (turns), ScaleBy (factors)

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

	public static void MoveTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.MoveTo, "move", "to");
		if (tw == null) return;
		object pos = args["position"];
		if (pos is Transform) tw.mToTransform = (Transform)pos;
		else if (pos is Vector3) tw.mTo = (Vector3)pos;
		object path = args["path"];
		if (path is Vector3[]) tw.mPath = (Vector3[])path;
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }

	// Moves by amount along the object's own axes, as iTween does (space Self).
	public static void MoveBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.MoveBy, "move", "by");
		if (tw != null) tw.mAmount = ToVector(args["amount"]);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.ScaleTo, "scale", "to");
		if (tw != null) tw.mTo = ScaleArg(args["scale"], target.transform.localScale);
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }

	// Jumps to the given scale and animates back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.ScaleTo, "scale", "from");
		if (tw == null) return;
		tw.mTo = target.transform.localScale;
		target.transform.localScale = ScaleArg(args["scale"], target.transform.localScale);
	}

	// Multiplies the current scale by amount.
	public static void ScaleBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.ScaleTo, "scale", "by");
		if (tw != null) tw.mAmount = ToVector(args["amount"]);
	}

	public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }

	// Rotates by amount full turns (1 = 360 degrees) around the object's own axes.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		iTween tw = Launch(target, args, Kind.RotateBy, "rotate", "by");
		if (tw != null) tw.mAmount = ToVector(args["amount"]);
	}

	// Stops and removes every iTween on the object.
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tw in target.GetComponents<iTween>()) tw.Dispose();
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind, string type, string method)
	{
		if (target == null) return null;
		iTween tw = target.AddComponent<iTween>();
		tw.mLaunched = true;
		tw.mKind = kind;
		tw.type = type;
		tw.method = method;
		tw.mTime = ToFloat(args["time"], 1f);
		tw.mDelay = ToFloat(args["delay"], 0f);
		tw.mEase = ToEase(args["easetype"]);
		tw.mLocal = args["islocal"] is bool && (bool)args["islocal"];
		tw.mOnComplete = args["oncomplete"] as string;
		tw.mOnCompleteTarget = args["oncompletetarget"] as GameObject;
		return tw;
	}

	void Dispose()
	{
		mStopped = true;
		isRunning = false;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (mStopped) return;
		if (!mLaunched)
		{
			// A copy made by Instantiate of an object that was tweening: it has nothing to do.
			Dispose();
			return;
		}
		float dt = Time.deltaTime;

		if (!isRunning)
		{
			mDelay -= dt;
			if (mDelay > 0f) return;
			Begin();
			if (mStopped) return;
		}
		else mElapsed += dt;

		float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
		Apply(t >= 1f ? 1f : Ease(mEase, t));
		if (t >= 1f) Complete();
	}

	void Begin()
	{
		isRunning = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && !other.mStopped && other.isRunning && other.type == type) other.Dispose();

		Transform tr = transform;
		switch (mKind)
		{
			case Kind.MoveTo:
				mFrom = mLocal ? tr.localPosition : tr.position;
				if (mToTransform != null) mTo = mToTransform.position;
				if (mPath != null && mPath.Length > 0)
				{
					// The path starts from where the object is, unless its first point is already there.
					if (mPath[0] != mFrom)
					{
						Vector3[] p = new Vector3[mPath.Length + 1];
						p[0] = mFrom;
						Array.Copy(mPath, 0, p, 1, mPath.Length);
						mPath = p;
					}
					mTo = mPath[mPath.Length - 1];
				}
				break;
			case Kind.ScaleTo:
				if (method == "by") mTo = new Vector3(tr.localScale.x * mAmount.x, tr.localScale.y * mAmount.y, tr.localScale.z * mAmount.z);
				mFrom = tr.localScale;
				break;
		}
	}

	// Puts the object at progress p (0 = start, 1 = end; easing may go beyond that range).
	void Apply(float p)
	{
		Transform tr = transform;
		switch (mKind)
		{
			case Kind.MoveTo:
				Vector3 pos = mPath != null && mPath.Length > 1 ? PointOnPath(mPath, p) : mFrom + (mTo - mFrom) * p;
				if (p >= 1f) pos = mTo;
				if (mLocal) tr.localPosition = pos; else tr.position = pos;
				break;
			case Kind.ScaleTo:
				tr.localScale = p >= 1f ? mTo : mFrom + (mTo - mFrom) * p;
				break;
			case Kind.MoveBy:
				tr.position += tr.rotation * (mAmount * (p - mApplied));
				mApplied = p;
				break;
			case Kind.RotateBy:
				tr.localRotation = tr.localRotation * Quaternion.Euler(mAmount * (360f * (p - mApplied)));
				mApplied = p;
				break;
		}
	}

	void Complete()
	{
		Dispose();
		Send(mOnComplete, mOnCompleteTarget);
	}

	void Send(string message, GameObject target)
	{
		if (string.IsNullOrEmpty(message)) return;
		if (target == null) target = gameObject;
		target.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
	}

	static Vector3 PointOnPath(Vector3[] path, float p)
	{
		float total = PathLength(path[0], path);
		if (total <= 0f) return path[path.Length - 1];
		float d = p * total;
		if (d <= 0f)
		{
			Vector3 dir = path[1] - path[0];
			float len = dir.magnitude;
			return len > 0f ? path[0] + dir * (d / len) : path[0];
		}
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg || i == path.Length - 1)
				return seg > 0f ? path[i - 1] + (path[i] - path[i - 1]) * (d / seg) : path[i];
			d -= seg;
		}
		return path[path.Length - 1];
	}

	static float PathLength(Vector3 start, Vector3[] path)
	{
		float length = 0f;
		Vector3 prev = start;
		foreach (Vector3 v in path) { length += Vector3.Distance(prev, v); prev = v; }
		return length;
	}

	// Keys are matched without regard to case ("isLocal" = "islocal").
	static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable();
		if (args == null) return clean;
		foreach (DictionaryEntry e in args) clean[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return clean;
	}

	static float ToFloat(object value, float fallback)
	{
		if (value == null) return fallback;
		try { return Convert.ToSingle(value); } catch (Exception) { return fallback; }
	}

	static Vector3 ToVector(object value) { return value is Vector3 ? (Vector3)value : Vector3.zero; }

	static Vector3 ScaleArg(object value, Vector3 fallback)
	{
		if (value is Vector3) return (Vector3)value;
		if (value is Transform) return ((Transform)value).localScale;
		return fallback;
	}

	static EaseType ToEase(object value)
	{
		if (value is EaseType) return (EaseType)value;
		if (value is string)
		{
			foreach (EaseType e in Enum.GetValues(typeof(EaseType)))
				if (string.Equals(e.ToString(), (string)value, StringComparison.OrdinalIgnoreCase)) return e;
		}
		return EaseType.easeOutExpo;
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return Easing.InPow(t, 2);
			case EaseType.easeInOutQuad: return Easing.InOutPow(t, 2);
			case EaseType.easeInSine: return Easing.InSine(t);
			case EaseType.easeOutExpo: return Easing.OutExpo(t);
			case EaseType.easeInBack: return Easing.InBack(t);
			case EaseType.easeOutElastic: return Easing.OutElastic(t);
			default: return t;
		}
	}
}
