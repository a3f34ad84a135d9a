/*
 * Shows a message icon with a count label anchored to its center, and hides both when the count is
 * zero or less.
 */
using UnityEngine;

public class NumMessagesItem
{
	int maxCount;
	
	GameObject go;
	UILabel label;
	
	public NumMessagesItem(GameObject parent, Style textStyle, GSize gsize, int maxCount, int count) {
		this.maxCount = maxCount;
		go = ScreenUtils.addSprite( parent, "item", "a1_message-icon", UIWidget.Pivot.Left, 2 ).gameObject;
		label = ScreenUtils.addLabel( parent, "count", textStyle, null, UIWidget.Pivot.Center, 3 );
		// This is a reference comparison, so only the shared G480 preset gets the smaller vertical
		// offset; an equal size built separately does not.
		if (gsize == GSize.G480) {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2( 0, 0.01f ), UIAnchor.Side.Center);
		} else {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2( 0, 0.1f ), UIAnchor.Side.Center);
		}
		setCount(count);
	}
	public NumMessagesItem(GameObject parent, Style textStyle, GSize gsize, int maxCount, int count, Vector3 pos) {
		this.maxCount = maxCount;
		go = ScreenUtils.addSprite( parent, "item", "a1_message-icon", UIWidget.Pivot.Left, 2 ).gameObject;
		go.transform.localPosition = pos;
		label = ScreenUtils.addLabel( parent, "count", textStyle, null, UIWidget.Pivot.Center, 3 );
		if (gsize == GSize.G480) {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2( 0, 0.01f ), UIAnchor.Side.Center);
		} else {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2( 0, 0.1f ), UIAnchor.Side.Center);
		}
		setCount(count);
	}

	/// <summary>
	/// A count above maxCount shows as maxCount followed by a plus, so 150 with a cap of 99 shows
	/// "99+". A count of zero or less deactivates both the icon and the label.
	/// </summary>
	public void setCount(int count) {
		if (count > maxCount) {
			label.text = maxCount + "+";
		} else {
			label.text = ""+count;
		}
		
		bool isActive = count > 0;
		NGUITools.SetActive(go, isActive);
		NGUITools.SetActive(label.gameObject, isActive);
	}
}
