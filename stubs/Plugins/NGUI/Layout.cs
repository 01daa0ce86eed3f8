// Stand-in for the NGUI 2.x add-on: the layout scripts UIStretch (scales an object to a share of the camera's
// view), UIAnchor (keeps an object at a side of the camera's view) and UITable (lays children out in a grid).
using System.Collections.Generic;
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight }

	public Camera uiCamera;
	public Style style = Style.None;
	public Vector2 relativeSize = Vector2.one;

	UIRoot mRoot;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		Update();
	}

	// The camera's pixel rectangle, in the UI root's pixel units, times relativeSize becomes the local scale.
	void Update()
	{
		if (style == Style.None || uiCamera == null) return;
		Rect rect = uiCamera.pixelRect;
		float w = rect.width, h = rect.height;
		if (mRoot != null && h > 1f)
		{
			float f = mRoot.automatic ? (float)mRoot.activeHeight / Screen.height : mRoot.manualHeight / h;
			w *= f;
			h *= f;
		}

		Vector3 size = transform.localScale;
		if (style == Style.BasedOnHeight)
		{
			size.x = relativeSize.x * h;
			size.y = relativeSize.y * h;
		}
		else
		{
			if (style == Style.Both || style == Style.Horizontal) size.x = relativeSize.x * w;
			if (style == Style.Both || style == Style.Vertical) size.y = relativeSize.y * h;
		}
		if (transform.localScale != size) transform.localScale = size;
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Start()
	{
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		Update();
	}

	// Moves the object to its side of the camera's view, keeping its distance from the camera.
	void Update()
	{
		if (uiCamera == null) return;
		float x = 0.5f, y = 0.5f;
		switch (side)
		{
			case Side.BottomLeft: case Side.Left: case Side.TopLeft: x = 0f; break;
			case Side.BottomRight: case Side.Right: case Side.TopRight: x = 1f; break;
		}
		switch (side)
		{
			case Side.BottomLeft: case Side.Bottom: case Side.BottomRight: y = 0f; break;
			case Side.TopLeft: case Side.Top: case Side.TopRight: y = 1f; break;
		}
		x += relativeOffset.x;
		y += relativeOffset.y;

		float depth = uiCamera.WorldToScreenPoint(transform.position).z;
		Vector3 pos = uiCamera.ViewportToWorldPoint(new Vector3(x, y, depth));
		if (transform.position != pos) transform.position = pos;
	}
}

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	// The children to lay out: active ones only when hideInactive, by name when sorted.
	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			foreach (Transform child in transform)
				if (child != null && (!hideInactive || child.gameObject.activeSelf)) list.Add(child);
			if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
	}

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	// Rows of `columns` cells (one row when 0). Each column is as wide as its widest child and each row as tall as
	// its tallest; a child's widget bounds are placed at the top-left of its cell, plus padding.
	public void Reposition()
	{
		List<Transform> list = children;
		if (list.Count == 0) return;
		int cols = columns > 0 ? columns : list.Count;
		int rows = (list.Count + cols - 1) / cols;

		Vector3[] mins = new Vector3[list.Count];
		Vector3[] maxs = new Vector3[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			Transform t = list[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			Vector3 s = t.localScale;
			Vector3 a = new Vector3(b.min.x * s.x, b.min.y * s.y, 0f);
			Vector3 c = new Vector3(b.max.x * s.x, b.max.y * s.y, 0f);
			mins[i] = Vector3.Min(a, c);
			maxs[i] = Vector3.Max(a, c);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
		}

		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols; c++)
			{
				int i = r * cols + c;
				if (i >= list.Count) break;
				Vector3 pos = list[i].localPosition;
				pos.x = x + padding.x - mins[i].x;
				pos.y = -(y + padding.y) - maxs[i].y;
				list[i].localPosition = pos;
				x += colWidth[c] + 2f * padding.x;
			}
			y += rowHeight[r] + 2f * padding.y;
		}
	}
}
