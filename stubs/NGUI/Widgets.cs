// Stand-in for NGUI's widgets (rect, widget, sprite, label, texture, panel, atlas, font, root, anchor).
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.RoundToInt(absolute); }
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

	// anchors are read afresh from their targets on each update: nothing to reset
	public void ResetAnchors() { }

	// Current rect (xMin, yMin, xMax, yMax) of this element in its parent's space.
	protected abstract Vector4 localRect();
	protected abstract void OnAnchor(float left, float bottom, float right, float top);

	public void UpdateAnchors()
	{
		if (!isAnchored) return;
		Transform space = transform.parent;
		Vector4 cur = localRect();
		float l = side(leftAnchor, space, true, cur.x), r = side(rightAnchor, space, true, cur.z);
		float b = side(bottomAnchor, space, false, cur.y), t = side(topAnchor, space, false, cur.w);
		OnAnchor(l, b, r, t);
	}

	static float side(AnchorPoint a, Transform space, bool horizontal, float current)
	{
		if (a.target == null) return current;
		Vector4 r = NGUIMath.RectIn(a.target, space);
		return horizontal ? Mathf.Lerp(r.x, r.z, a.relative) + a.absolute : Mathf.Lerp(r.y, r.w, a.relative) + a.absolute;
	}

	protected virtual void Update() { if (isAnchored) UpdateAnchors(); }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	protected int mWidth = 100, mHeight = 100, mDepth;

	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); MarkAsChanged(); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); MarkAsChanged(); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }
	public virtual Vector4 border { get { return Vector4.zero; } }

	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Corners in local space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>
	/// Does nothing in UIWidget here, while NGUI flags the widget so its panel rebuilds the
	/// geometry. UILabel's override here only resizes the label.
	/// </summary>
	public virtual void MarkAsChanged() { }
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	protected override Vector4 localRect()
	{
		Vector3 p = transform.localPosition;
		Vector2 po = pivotOffset;
		float x0 = p.x - po.x * width, y0 = p.y - po.y * height;
		return new Vector4(x0, y0, x0 + width, y0 + height);
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		mWidth = Mathf.Max(2, Mathf.RoundToInt(right - left));
		mHeight = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
		Vector2 po = pivotOffset;
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(left + po.x * mWidth), Mathf.Round(bottom + po.y * mHeight), p.z);
		MarkAsChanged();
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }
	public Type type = Type.Simple;
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int width = 32, height = 32;
	public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public float pixelSize = 1f;

	// Atlases here are placeholders without art: an unknown name yields a blank sprite kept in the list.
	public UISpriteData GetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return null;
		foreach (UISpriteData s in spriteList) if (s.name == spriteName) return s;
		// NGUI's GetSprite returns null for an unknown name. Here a 32 by 32 entry without borders
		// is created and kept, so later lookups and UISpriteAnimation's frame scan find it.
		UISpriteData d = new UISpriteData { name = spriteName };
		spriteList.Add(d);
		return d;
	}
}

/// <summary>
/// Empty here, without any of the font data that NGUI's UIFont holds.
/// </summary>
public class UIFont : MonoBehaviour { }

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; MarkAsChanged(); } }
	public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }

	public override Vector4 border
	{
		get
		{
			UISpriteData d = GetAtlasSprite();
			return d == null ? Vector4.zero : new Vector4(d.borderLeft, d.borderBottom, d.borderRight, d.borderTop);
		}
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData d = GetAtlasSprite();
		if (d == null || type == Type.Sliced || type == Type.Tiled) return;
		float ps = atlas.pixelSize;
		width = Mathf.RoundToInt(d.width * ps);
		height = Mathf.RoundToInt(d.height * ps);
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null && mainTexture.width > 0 && mainTexture.height > 0) { width = mainTexture.width; height = mainTexture.height; }
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }
	public enum Overflow { ClampContent, ResizeFreely, ResizeHeight }

	public UIFont bitmapFont;
	public Font trueTypeFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public int spacingX;
	public bool supportEncoding = true;
	int mFontSize = 16, mMaxLines;
	Overflow mOverflow;
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(1, value); MarkAsChanged(); } }
	public int maxLineCount { get { return mMaxLines; } set { mMaxLines = value; MarkAsChanged(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; MarkAsChanged(); } }
	public Vector2 printedSize { get { return measure(overflowMethod == Overflow.ResizeFreely ? 0 : width); } }

	// Rough text metrics: a glyph is half the font size wide, a line one font size high.
	Vector2 measure(int regionWidth)
	{
		string t = supportEncoding ? NGUIText.StripSymbols(mText) : mText;
		if (t.Length == 0) return Vector2.zero;
		float cw = mFontSize * 0.5f + spacingX, lh = mFontSize;
		int perLine = regionWidth > 0 ? Mathf.Max(1, (int)(regionWidth / cw)) : int.MaxValue;
		int lines = 0, longest = 0;
		foreach (string line in t.Split('\n'))
		{
			int n = line.Length;
			lines += n == 0 ? 1 : 1 + (n - 1) / perLine;
			longest = Mathf.Max(longest, Mathf.Min(n, perLine));
		}
		if (mMaxLines > 0) lines = Mathf.Min(lines, mMaxLines);
		return new Vector2(Mathf.Ceil(longest * cw), lines * lh);
	}

	public override void MarkAsChanged()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			Vector2 s = measure(0);
			mWidth = Mathf.Max(2, Mathf.RoundToInt(s.x)); mHeight = Mathf.Max(2, Mathf.RoundToInt(s.y));
		}
		else if (mOverflow == Overflow.ResizeHeight)
			mHeight = Mathf.Max(2, Mathf.RoundToInt(measure(mWidth).y));
	}

	public override void MakePixelPerfect() { base.MakePixelPerfect(); MarkAsChanged(); }
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : UIRect
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipSoftness;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 400f);
	public Vector2 clipOffset;
	public int depth;
	float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector4 finalClipRegion
	{
		get
		{
			if (clipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
		}
	}

	public float width { get { return finalClipRegion.z; } }

	/// <summary>
	/// Empty here, while NGUI's Refresh forces the panel's draw calls to be rebuilt.
	/// </summary>
	public void Refresh() { }

	public bool IsVisible(Vector3 worldPos)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector4 r = finalClipRegion;
		return Mathf.Abs(p.x - r.x) <= r.z * 0.5f && Mathf.Abs(p.y - r.y) <= r.w * 0.5f;
	}

	protected override Vector4 localRect()
	{
		Vector4 r = finalClipRegion;
		Vector3 p = transform.localPosition;
		return new Vector4(p.x + r.x - r.z * 0.5f, p.y + r.y - r.w * 0.5f, p.x + r.x + r.z * 0.5f, p.y + r.y + r.w * 0.5f);
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 p = transform.localPosition;
		baseClipRegion = new Vector4((left + right) * 0.5f - p.x - clipOffset.x, (bottom + top) * 0.5f - p.y - clipOffset.y, right - left, top - bottom);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight;

	public float pixelSizeAdjustment { get { return manualHeight > 0 && Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; } }
}

/// <summary>
/// Holds only fields here, so nothing fits sourceCamera's rect between topLeft and bottomRight,
/// unlike NGUI's UIViewport, which does that on every LateUpdate.
/// </summary>
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	public bool runOnlyOnce = true;
	bool mDone;

	public void Anchor()
	{
		Transform space = transform.parent;
		Vector4 r = container != null ? NGUIMath.RectIn(container.transform, space) : NGUIMath.ScreenRectIn(transform, space);
		float fx = 0.5f, fy = 0.5f;
		switch (side)
		{
			case Side.BottomLeft: fx = 0f; fy = 0f; break;
			case Side.Left: fx = 0f; break;
			case Side.TopLeft: fx = 0f; fy = 1f; break;
			case Side.Top: fy = 1f; break;
			case Side.TopRight: fx = 1f; fy = 1f; break;
			case Side.Right: fx = 1f; break;
			case Side.BottomRight: fx = 1f; fy = 0f; break;
			case Side.Bottom: fy = 0f; break;
		}
		float w = r.z - r.x, h = r.w - r.y;
		float x = r.x + w * fx + relativeOffset.x * w + pixelOffset.x;
		float y = r.y + h * fy + relativeOffset.y * h + pixelOffset.y;
		transform.localPosition = new Vector3(Mathf.Round(x), Mathf.Round(y), transform.localPosition.z);
		mDone = true;
	}

	void Update()
	{
		if (runOnlyOnce && mDone) return;
		Anchor();
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;
	UISprite mSprite;
	float mDelta;
	int mIndex;

	void Update()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		if (mSprite == null || mSprite.atlas == null || framesPerSecond <= 0) return;
		List<string> frames = new List<string>();
		foreach (UISpriteData d in mSprite.atlas.spriteList)
			if (d.name.StartsWith(namePrefix)) frames.Add(d.name);
		if (frames.Count < 2) return;
		frames.Sort(System.StringComparer.Ordinal);
		mDelta += RealTime.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= frames.Count) { mIndex = 0; if (!loop) { enabled = false; return; } }
			mSprite.spriteName = frames[mIndex];
		}
	}
}

public class UILocalize : MonoBehaviour
{
	string mKey;
	bool mStarted;

	public string key { get { return mKey; } set { mKey = value; if (mStarted) OnLocalize(); } }

	void Start() { mStarted = true; OnLocalize(); }
	void OnEnable() { if (mStarted) OnLocalize(); }

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(mKey)) mKey = label.text;
		if (!string.IsNullOrEmpty(mKey)) label.text = Localization.Get(mKey);
	}
}
