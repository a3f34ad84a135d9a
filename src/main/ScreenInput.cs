/*
 * Chainable helpers that point all four anchors of an NGUI widget at one target and then refresh
 * the widget at once.
 */
using UnityEngine;

public static class AnchorsUtils {
	
	/// <summary>
	/// The offsets in pos map x to top, y to left, z to bottom and w to right. Top and right use
	/// relative 1 and left and bottom use relative 0, so each side of the widget is offset from the
	/// matching side of the target.
	/// </summary>
	public static void unified( this UIRect widget, Transform target, Vector4 pos ) {
		widget.anchor( widget.topAnchor, target, 1, pos.x )
			.anchor( widget.leftAnchor, target, 0, pos.y )
			.anchor( widget.bottomAnchor, target, 0, pos.z )
			.anchor( widget.rightAnchor, target, 1, pos.w )
			.ResetAndUpdate();
	}
	
	public static void unified( this GameObject go, Transform target, Vector4 pos ) {
		UIRect widget = go.GetComponent<UIRect>();
		widget.anchor( widget.topAnchor, target, 1, pos.x )
			.anchor( widget.leftAnchor, target, 0, pos.y )
			.anchor( widget.bottomAnchor, target, 0, pos.z )
			.anchor( widget.rightAnchor, target, 1, pos.w )
			.ResetAndUpdate();
	}
	
	public static void unified( this GameObject go, Transform target, Vector4 pos, Vector4 rel  ) {
		UIRect widget = go.GetComponent<UIRect>();
		widget.anchor( widget.topAnchor, target, rel.x, pos.x )
			.anchor( widget.leftAnchor, target, rel.y, pos.y )
			.anchor( widget.bottomAnchor, target, rel.z, pos.z )
			.anchor( widget.rightAnchor, target, rel.w, pos.w)
			.ResetAndUpdate();
	}
	
	public static void unified( this UIRect widget, Transform target, Vector4 pos, Vector4 rel  ) {
		widget.anchor( widget.topAnchor, target, rel.x, pos.x )
			.anchor( widget.leftAnchor, target, rel.y, pos.y )
			.anchor( widget.bottomAnchor, target, rel.z, pos.z )
			.anchor( widget.rightAnchor, target, rel.w, pos.w)
			.ResetAndUpdate();
	}
	
	/// <summary>
	/// Edits the anchor point in place and returns the widget, so the calls can be chained.
	/// </summary>
	public static UIRect anchor( this UIRect widget, UIRect.AnchorPoint anchorPoint, Transform target, float relative = 0, float absolute = 0 )  {
		anchorPoint.target = target;
		anchorPoint.Set( relative, absolute );
		return widget;
	}
	
	public static void ResetAndUpdate( this UIRect widget ) {
		widget.ResetAnchors();
		widget.UpdateAnchors();
	}

}
