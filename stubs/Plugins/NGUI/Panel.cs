// Stand-in for the NGUI 2.x add-on: UIPanel (alpha and clipping of the widgets below it), UIDrawCall (holder of
// the Clipping enum) and UIRoot (scales the UI so that activeHeight pixels fill the screen height).
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange = Vector4.zero;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	// Multiplies the alpha of every widget below it; widgets under a panel at 0 are not shown.
	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get { return automatic ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight; }
	}

	void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }

	void UpdateScale()
	{
		int h = activeHeight;
		if (h <= 0) return;
		float s = 2f / h;
		Vector3 ls = transform.localScale;
		if (ls.x != s || ls.y != s || ls.z != s) transform.localScale = new Vector3(s, s, s);
	}
}
