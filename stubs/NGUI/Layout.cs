// Stand-in for NGUI's layout: grid, table, scroll view, drag scroll view, center on child / on click.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement;
	public UIWidget.Pivot pivot;
	public float cellWidth, cellHeight;
	public int maxPerLine;
	public bool keepWithinPanel;

	// the active children, in order
	internal static List<Transform> activeChildren(Transform t)
	{
		List<Transform> res = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) res.Add(t.GetChild(i));
		return res;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = activeChildren(transform);
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	void Start() { Reposition(); }

	public virtual void Reposition()
	{
		List<Transform> list = activeChildren(transform);
		int n = list.Count, along = maxPerLine > 0 ? Mathf.Min(maxPerLine, n) : n, across = n == 0 ? 0 : (n + along - 1) / along;
		int cols = arrangement == Arrangement.Horizontal ? along : across, rows = arrangement == Arrangement.Horizontal ? across : along;
		int pv = (int)pivot;
		float fx = (pv % 3) * 0.5f * Mathf.Max(0, cols - 1) * cellWidth, fy = -(pv / 3) * 0.5f * Mathf.Max(0, rows - 1) * cellHeight;
		for (int i = 0; i < n; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 p = list[i].localPosition;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(a * cellWidth - fx, -b * cellHeight - fy, p.z)
				: new Vector3(b * cellWidth - fx, -a * cellHeight - fy, p.z);
		}
		if (keepWithinPanel) { UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject); if (sv != null) sv.UpdateScrollbars(true); }
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down }
	public delegate void OnReposition();

	public int columns;
	public Direction direction;
	public Vector2 padding;
	public bool keepWithinPanel;
	public OnReposition onReposition;

	void Start() { Reposition(); }

	// Rows go down; cells are as wide as the widest child of their column and as high as the highest of their row.
	public virtual void Reposition()
	{
		List<Transform> list = UIGrid.activeChildren(transform);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bs = new Bounds[list.Count];
		float[] colW = new float[cols], rowH = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			bs[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], bs[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], bs[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Vector3 p = list[i].localPosition;
				float px = x + padding.x - bs[i].min.x;
				float py = -(y + padding.y) - bs[i].max.y;
				list[i].localPosition = new Vector3(px, py, p.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
		if (keepWithinPanel) { UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject); if (sv != null) sv.UpdateScrollbars(true); }
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }
	public enum DragEffect { Momentum }
	public delegate void OnDragNotification();

	public Movement movement;
	public DragEffect dragEffect;
	public float momentumAmount;
	public float scrollWheelFactor;
	public bool disableDragIfFits;
	public UIProgressBar verticalScrollBar;
	public UIWidget.Pivot contentPivot;
	public OnDragNotification onDragFinished;
	public OnDragNotification onDrag;

	protected UIPanel mPanel;
	protected bool mPressed, mIgnoreCallbacks;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	// nothing drags a scroll view here: no OnDrag is ever sent
	public bool isDragging { get { return false; } }
	public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform); } }
	public bool canMoveHorizontally { get { return movement == Movement.Horizontal; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical; } }

	Vector4 clip { get { return panel != null ? panel.finalClipRegion : new Vector4(0, 0, Screen.width, Screen.height); } }

	public virtual bool shouldMoveHorizontally { get { return bounds.size.x > clip.z + 0.5f; } }
	public virtual bool shouldMoveVertically { get { return bounds.size.y > clip.w + 0.5f; } }

	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			return (canMoveHorizontally && shouldMoveHorizontally) || (canMoveVertically && shouldMoveVertically);
		}
	}

	protected virtual void Start()
	{
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		SetDragAmount((int)contentPivot % 3 * 0.5f, verticalScrollBar.value, false);
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null) panel.clipOffset -= new Vector2(relative.x, relative.y);
		UpdateScrollbars(false);
	}

	// x/y: 0 shows the left/top of the content, 1 its right/bottom.
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return;
		Vector4 c = clip;
		Vector3 move = Vector3.zero;
		if (movement != Movement.Vertical)
		{
			float left = b.min.x + x * (b.size.x - c.z);
			move.x = (c.x - c.z * 0.5f) - left;
		}
		if (movement != Movement.Horizontal)
		{
			float top = b.max.y - y * (b.size.y - c.w);
			move.y = (c.y + c.w * 0.5f) - top;
		}
		transform.localPosition += move;
		if (panel != null) panel.clipOffset -= new Vector2(move.x, move.y);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public virtual void ResetPosition()
	{
		int p = (int)contentPivot;
		SetDragAmount((p % 3) * 0.5f, (p / 3) * 0.5f, true);
	}

	/// <summary>
	/// recalculateBounds is ignored here and bounds are measured on every call, while NGUI only
	/// remeasures when it is true; only the vertical bar is set, where NGUI also sets a horizontal
	/// one.
	/// </summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		Bounds b = bounds;
		Vector4 c = clip;
		mIgnoreCallbacks = true;
		try
		{
			if (verticalScrollBar != null)
			{
				float extra = b.size.y - c.w;
				verticalScrollBar.value = extra > 0f ? (b.max.y - (c.y + c.w * 0.5f)) / extra : 0f;
			}
		}
		finally { mIgnoreCallbacks = false; }
	}

	public virtual bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector4 c = clip;
		float x = b.size.x > c.z ? Mathf.Clamp01(((c.x - c.z * 0.5f) - b.min.x) / (b.size.x - c.z)) : (int)contentPivot % 3 * 0.5f;
		float y = b.size.y > c.w ? Mathf.Clamp01((b.max.y - (c.y + c.w * 0.5f)) / (b.size.y - c.w)) : (int)contentPivot / 3 * 0.5f;
		SetDragAmount(x, y, true);
		// Always returns true in this stub, even when nothing had to move, unlike NGUI, which
		// returns false when the content already lies within bounds.
		return true;
	}

	public virtual void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = shouldMove;
			return;
		}
		if (!mPressed) return;
		mPressed = false;
		if (panel != null && panel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(false);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
	void OnPress(bool pressed) { if (scrollView != null && enabled && gameObject.activeInHierarchy) scrollView.Press(pressed); }
}

public class UICenterOnChild : MonoBehaviour
{
	public int childIndex;
	protected UIScrollView mScrollView;

	protected virtual void Start() { Recenter(); }
	protected virtual void OnEnable() { if (mScrollView != null) Recenter(); }
	protected virtual void OnDragFinished() { if (enabled) Recenter(); }

	protected bool findScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null) return false;
			mScrollView.onDragFinished += OnDragFinished;
		}
		return mScrollView.panel != null;
	}

	// Centre of the scroll view's clip region in world space.
	protected Vector3 panelCenter()
	{
		Vector4 r = mScrollView.panel.finalClipRegion;
		return mScrollView.panel.transform.TransformPoint(new Vector3(r.x, r.y));
	}

	public virtual void Recenter()
	{
		if (!findScrollView()) return;
		Vector3 center = panelCenter();
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}

	public virtual void CenterOn(Transform target)
	{
		if (target == null || !findScrollView()) return;
		Vector3 offset = mScrollView.transform.InverseTransformPoint(target.position) - mScrollView.transform.InverseTransformPoint(panelCenter());
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		// The content jumps to the target at once here, unlike NGUI, which starts a SpringPanel
		// that eases the panel there over several frames.
		mScrollView.MoveRelative(-offset);
		for (int i = 0; i < transform.childCount; i++) if (transform.GetChild(i) == target) childIndex = i;
	}
}

public class UICenterOnClick : MonoBehaviour
{
	void OnClick() { onClick(); }

	public void onClick()
	{
		UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}
