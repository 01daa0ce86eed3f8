// Stand-in for the NGUI 2.x add-on: the static helpers NGUITools and NGUIMath, and IgnoreTimeScale (the base of
// components that keep running while Time.timeScale is 0).
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;

	public static float soundVolume { get { return mSoundVolume; } set { mSoundVolume = value; } }

	// Deactivating turns off the object itself (children follow in the hierarchy). Activating turns on the object,
	// and, when every child of it is off, those children too, down the tree, as NGUI 2.x does on Unity 4.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		int count = t.childCount;
		for (int i = 0; i < count; i++) if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < count; i++) Activate(t.GetChild(i));
	}

	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	// T on the object itself or the nearest parent that has one.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The camera that draws the given layer; enabled cameras are preferred.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera found = null;
		foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
		{
			if ((cam.cullingMask & mask) == 0) continue;
			if (cam.enabled) return cam;
			if (found == null) found = cam;
		}
		return found;
	}
}

public static class NGUIMath
{
	// Bounds, in root's local space, of every active widget at or below child. A widget spans its relativeSize
	// (times its transform's scale, which is how NGUI 2.x sizes widgets) placed by its pivot.
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);

		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		foreach (UIWidget w in widgets)
		{
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float left = offset.x * size.x, right = (offset.x + 1f) * size.x;
			float top = offset.y * size.y, bottom = (offset.y - 1f) * size.y;
			Transform wt = w.cachedTransform;
			Vector3[] corners = { new Vector3(left, bottom, 0f), new Vector3(left, top, 0f), new Vector3(right, top, 0f), new Vector3(right, bottom, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = root.InverseTransformPoint(wt.TransformPoint(c));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}

public class IgnoreTimeScale : MonoBehaviour
{
	float mTimeStart;
	float mTimeDelta;
	int mFrame = -1;

	// Real seconds since this component's last update; 0 on the first update after it was (re)started.
	protected float UpdateRealTimeDelta()
	{
		int frame = Time.frameCount;
		float now = Time.realtimeSinceStartup;
		if (frame == mFrame) return mTimeDelta;
		mTimeDelta = (mFrame >= 0 && frame == mFrame + 1) ? Mathf.Max(0f, now - mTimeStart) : 0f;
		mFrame = frame;
		mTimeStart = now;
		return mTimeDelta;
	}
}
