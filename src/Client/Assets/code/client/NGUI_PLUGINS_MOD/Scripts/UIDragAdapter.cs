/*
 * Reports which children of this object lie inside the parent scroll view's visible area each time
 * the view is dragged. Start hooks OnDrag to the scroll view. OnDrag walks the children in order,
 * tests each child's bounds center against the panel, and passes the first and last visible index
 * to getPosition.
 */
using UnityEngine;

public class UIDragAdapter : MonoBehaviour
{
    private UIScrollView mScrollView;

    public delegate void GetPosition(int first, int last);

    public UIDragAdapter.GetPosition getPosition;

    // Use this for initialization
    void Start()
    {
        if (mScrollView == null)
	    {
	        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	    }
		// Assigning replaces any earlier onDrag handler; if no UIScrollView is among the parents
		// this line throws.
		mScrollView.onDrag = OnDrag;
    }

    void OnDrag()
    {
        Transform trn = transform;
        int first = 0, last = 0;
        var first_set = false;
        for (int childIndex = 0, cnt = trn.childCount; childIndex < cnt; ++childIndex)
        {
            var transform = trn.GetChild(childIndex);
            Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);
            var visible = mScrollView.panel.IsVisible(bounds.center);
            if (visible)
            {
                if (first_set)
                {
                    last = childIndex;
                }
                else
                {
                    first = childIndex;
                    first_set = true;
                }
            }
            else if (first_set)
            {
                // next addition children is definitely not visible.
                break;
            }
        }
        
        // When no child is visible both indices stay 0.
        if (getPosition != null)
        {
            getPosition(first, last);
        }
    }
}
