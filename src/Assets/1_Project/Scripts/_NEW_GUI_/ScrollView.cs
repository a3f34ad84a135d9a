/*
 * Wraps an NGUI scroll view holding a grid or a table and lays out its content again. reposition
 * hides the panel and repositions the content. One frame later a coroutine releases any drag,
 * resets the scroll position if allowed, shows the panel again and calls onReset. chatReposition
 * keeps a chat table pinned to the bottom when it was already near the bottom. clearAll destroys
 * every row and resets the position.
 */
using System.Collections;
using UnityEngine;

public class ScrollView
{
	public UIPanel panel;
	public UIGrid grid;
	public UITable table;
	public UIScrollViewExt scrollView;
	public UIDragScrollView dragView;
	public UIScrollBar scrollBar;
	public bool doScrollViewResetPosition = true;

	public OnReset onReset;

	public delegate void OnReset();


	public void addDragScrollView(GameObject go)
	{
		go.AddComponent<UIDragScrollView>();
		NGUITools.AddWidgetCollider(go);
	}


	/// <summary>
	/// The drag collider is cut to one cell wide and its centre moved to half a cell, so it covers
	/// only the first column of the grid.
	/// </summary>
	public void addDragCollider()
	{
		grid.gameObject.AddComponent<UIDragScrollView>();
		NGUITools.AddWidgetCollider(grid.gameObject);
		BoxCollider boxCollider = grid.gameObject.GetComponent<BoxCollider>();
		Vector3 size = boxCollider.size;
		boxCollider.size = new Vector3(grid.cellWidth, size.y, size.z);
		Vector3 center = boxCollider.center;
		boxCollider.center = new Vector3(grid.cellWidth / 2f, center.y, center.z);
	}


	/// <summary>
	/// The panel stays disabled until resetPos runs a frame later. When both grid and table are
	/// set, each starts its own resetPos.
	/// </summary>
	public void reposition(bool reset)
	{
		this.panel.enabled = false;
		this.panel.Refresh();
		if (this.grid != null)
		{
			this.grid.Reposition();
			this.grid.StartCoroutine(resetPos());
		}
		if (this.table != null)
		{
			this.table.Reposition();
			this.table.StartCoroutine(resetPos());
		}
		this.dragView.scrollView = this.scrollView;
	}


	public void reposition()
	{
		this.reposition(true);
	}


	/// <summary>
	/// If the scroll bar was at 0.95 or more before new rows were added, it is set back to 1. For
	/// example, 0.97 stays pinned to the bottom while 0.5 keeps its place.
	/// </summary>
	public void chatReposition()
	{
		if (this.table != null)
		{
			bool scroll = this.scrollBar.value >= 0.95f;
			this.table.onReposition = delegate()
			{
				if (scroll)
				{
					this.scrollBar.value = 1f;
				}
				this.table.StartCoroutine(resetChatPos(scroll));
			};
			this.table.Reposition();
		}
		this.dragView.scrollView = this.scrollView;
	}


	/// <summary>
	/// Waits one frame so the layout from Reposition is in place before the drag is released and
	/// the position reset.
	/// </summary>
	private IEnumerator resetPos()
	{
		yield return null;
		this.scrollView.Press(false);
		if (this.doScrollViewResetPosition)
		{
			this.scrollView.ResetPosition();
		}
		this.panel.enabled = true;
		if (this.onReset != null)
		{
			this.onReset();
		}
	}


	/// <summary>
	/// ResetPosition moves the scroll bar, so the earlier value is saved first and put back unless
	/// the view is pinned to the bottom.
	/// </summary>
	private IEnumerator resetChatPos(bool scroll)
	{
		yield return null;
		this.scrollView.Press(false);
		float currentValue = this.scrollBar.value;
		this.scrollView.contentPivot = UIWidget.Pivot.TopLeft;
		this.scrollView.ResetPosition();
		this.scrollBar.value = scroll ? 1f : currentValue;
	}


	/// <summary>
	/// The grid takes precedence; a table is cleared only when there is no grid.
	/// </summary>
	public void clearAll()
	{
		if (this.grid != null)
		{
			clearChildren(this.grid.transform);
		}
		else if (this.table != null)
		{
			clearChildren(this.table.transform);
		}
		this.scrollView.ResetPosition();
	}


	/// <summary>
	/// The loop depends on each destroy removing the child from trnsfrm at once; childCount is what
	/// ends it.
	/// </summary>
	private void clearChildren(Transform trnsfrm)
	{
		while (trnsfrm.childCount > 0)
		{
			NGUITools.Destroy(trnsfrm.GetChild(0).gameObject);
		}
	}
}
