// Stand-in for the NGUI 2.x add-on: the widget classes (UIWidget, UISprite, UIFilledSprite, UITexture, UILabel)
// and the assets they draw with (UIAtlas, UIFont). Nothing is drawn; widgets keep colour, size and text,
// and report whether they would be visible (isShown).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	UIPanel mPanel;
	Transform mTrans;

	public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	// Offset of the widget's top-left corner from its pivot, in relative units (x to the right, y up).
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			switch (mPivot)
			{
				case Pivot.Top: case Pivot.Center: case Pivot.Bottom: v.x = -0.5f; break;
				case Pivot.TopRight: case Pivot.Right: case Pivot.BottomRight: v.x = -1f; break;
			}
			switch (mPivot)
			{
				case Pivot.Left: case Pivot.Center: case Pivot.Right: v.y = 0.5f; break;
				case Pivot.BottomLeft: case Pivot.Bottom: case Pivot.BottomRight: v.y = 1f; break;
			}
			return v;
		}
	}

	// NGUI 2.x widgets are sized by their transform's scale; this is the size before that scale.
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public virtual Texture mainTexture { get { return null; } set { } }

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// The panel found on this object or its parents; as in NGUI, one is added to the top object when none exists.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
				if (mPanel == null)
				{
					Transform top = cachedTransform;
					while (top.parent != null) top = top.parent;
					mPanel = top.gameObject.AddComponent<UIPanel>();
				}
			}
			return mPanel;
		}
		set { mPanel = value; }
	}

	public void MarkAsChanged() { }

	// Host-side helper: would this widget be seen on screen?
	public bool isShown
	{
		get
		{
			if (this == null || !gameObject.activeInHierarchy || !enabled || alpha <= 0.01f) return false;
			for (Transform t = cachedTransform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null && p.alpha <= 0.01f) return false;
			}
			return true;
		}
	}
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);

		public Sprite() { }
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList) if (s.name == name) return s;
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; MarkAsChanged(); } }

	public UIAtlas.Sprite GetAtlasSprite() { return atlas != null ? atlas.GetSprite(mSpriteName) : null; }
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; MarkAsChanged(); } }
	public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None }

	// Every character is half the font size wide and a line is one font size high.
	public const float charWidth = 0.5f;

	public int size = 20;

	// Printed size in units of the font size: (longest line in characters * 0.5, number of lines).
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return PrintedSize(text, encoding);
	}

	public static Vector2 PrintedSize(string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = StripEncoding(text);
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string l in lines) if (l.Length > longest) longest = l.Length;
		return new Vector2(longest * charWidth, lines.Length);
	}

	// Removes NGUI colour codes: [rrggbb] and [-].
	public static string StripEncoding(string text)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; i++) if (!System.Uri.IsHexDigit(s[i])) return false;
		return true;
	}
}

public class UILabel : UIWidget
{
	public UIFont font;
	public bool supportEncoding = true;

	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth;
	[SerializeField] int mMaxLineCount;
	[SerializeField] bool mMultiline = true;

	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	// The text as it would print: colour codes removed, wrapped at lineWidth (pixels) and cut to maxLineCount lines.
	public string processedText
	{
		get
		{
			string s = supportEncoding ? UIFont.StripEncoding(mText) : mText;
			if (!mMultiline) s = s.Replace("\n", " ");
			if (mLineWidth > 0)
			{
				float scale = Mathf.Abs(cachedTransform.localScale.x);
				if (scale <= 0f) scale = font != null ? font.size : 20f;
				int maxChars = Mathf.Max(1, Mathf.FloorToInt(mLineWidth / (scale * UIFont.charWidth)));
				s = Wrap(s, maxChars);
			}
			int maxLines = mMultiline ? mMaxLineCount : 1;
			if (maxLines > 0)
			{
				string[] lines = s.Split('\n');
				if (lines.Length > maxLines) s = string.Join("\n", lines, 0, maxLines);
			}
			return s;
		}
	}

	public override Vector2 relativeSize
	{
		get
		{
			Vector2 v = UIFont.PrintedSize(processedText, false);
			if (v.y < 1f) v.y = 1f;
			return v;
		}
	}

	static string Wrap(string s, int maxChars)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		string[] paragraphs = s.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0) sb.Append('\n');
			int lineLen = 0;
			foreach (string word in paragraphs[p].Split(' '))
			{
				if (lineLen > 0 && lineLen + 1 + word.Length > maxChars) { sb.Append('\n'); lineLen = 0; }
				else if (lineLen > 0) { sb.Append(' '); lineLen++; }
				sb.Append(word);
				lineLen += word.Length;
			}
		}
		return sb.ToString();
	}
}
