/*
 * Shows one centered message label anchored to the center of a container, and lets callers change
 * its text and visibility after creation.
 */
using UnityEngine;

class EmptyPanel {
	
	private UILabel label;
	
	public EmptyPanel(GameObject root, string text, Style textStyle, GameObject anchorContainer) {
		label = ScreenUtils.addLabel(root, "empty", textStyle, text, UIWidget.Pivot.Center, 2);
		ScreenUtils.addAnchor(label.gameObject, anchorContainer, Vector2.zero, UIAnchor.Side.Center);
	}

	public void setText(string text) {
		label.text = text;
	}
	
	public void setVisible(bool visible) {
		NGUITools.SetActive(label.gameObject, visible);
	}

}
