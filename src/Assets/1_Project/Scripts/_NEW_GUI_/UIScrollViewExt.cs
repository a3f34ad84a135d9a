using UnityEngine;

// a scroll view that can drag a linked one along (the shop's footer drags its centre view)
public class UIScrollViewExt : UIScrollView {
	private UIScrollViewExt linked;
	private float coef = 1f;

	// the linked view moves in proportion to the widths of the two views' cells
	public void setCoef(UIScrollViewExt other) {
		linked = other;
		UIGrid mine = GetComponentInChildren<UIGrid>();
		UIGrid theirs = other.GetComponentInChildren<UIGrid>();
		coef = mine != null && theirs != null && mine.cellWidth != 0 ? theirs.cellWidth / mine.cellWidth : 1f;
	}

	public override void MoveRelative(Vector3 relative) {
		base.MoveRelative(relative);
		if (linked != null && isDragging) {
			linked.MoveRelative(relative * coef);
		}
	}
}
