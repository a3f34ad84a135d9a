/*
 * Extends the NGUI tooltip to size its background around the text and place it beside the hovered
 * or touched widget. It positions the tooltip on one side first. If the far edge would lie more
 * than half the screen width from zero and a second sprite is set, it switches to that sprite,
 * flips mSign and positions it again on the other side.
 */
using UnityEngine;

/// <summary>
/// Script used for tooltips.
/// </summary>

public class UICustomTooltip : UITooltip
{
	public string backgroundName;
	public string extraBackgroundName;
	
	/// <summary>
	/// Either -1 or 1; picks the side in getPos and which border is used as the extra offset.
	/// </summary>
	private int mSign= -1;
	
	protected override void SetText (string tooltipText)
	{
		if (text != null && !string.IsNullOrEmpty(tooltipText))
		{
			// 1 lets the base tooltip fade in; the 0 below fades it out when the text is empty.
			mTarget = 1f;

			if (text != null)
			{
				text.text = tooltipText;
			}

			background.spriteName = backgroundName;
			
			mSign=-1;

			if (background != null && !background.isAnchored)
			{
				Transform t = text.transform;
				Vector3 pos = t.localPosition;
				Vector3 scale = t.localScale;

				mSize = text.printedSize;
				mSize.x *= scale.x;
				mSize.y *= scale.y;

				Vector4 b = background.border;

				// Adds both side borders plus twice the text's inset past the left border, e.g.
				// printed width 100, borders 10 and 10, text x at 14: 100 + 20 + 8 = 128.
				mSize.x += b.x + b.z + (pos.x - b.x) * 2f;
				mSize.y += b.y + b.w + (-pos.y - b.y) * 2f;

				background.width = Mathf.RoundToInt(mSize.x);
           		background.height = Mathf.RoundToInt(mSize.y);
			}

			Vector3 pos2 = getPos();
			mPos = pos2;
			mTrans.localPosition = mPos;

			float subLeft=mPos.x + -mSign*background.width + ScaleUtils.scaledPosition(background.border.z);
			
			if(Mathf.Abs(subLeft) > (Screen.width/2) && extraBackgroundName != null) {
				background.spriteName = extraBackgroundName;
				mSign=1;
				Vector3 pos3 = getPos();
				mPos = pos3;
				mTrans.localPosition = mPos;
			}
		}
		else 
		{
			mTarget = 0f;
		}
	}
	
	private Vector3 getPos() {
		Vector3 pos;
		
		// Anchors to the object UITouchTooltip is showing a tooltip for, and otherwise to the
		// widget under the mouse.
		Transform trans = UITouchTooltip.mTooltip == null ? UICamera.hoveredObject.transform : UITouchTooltip.mTooltip.transform;
		
		int deltaX;
		
		if (ScreenManager.Instance.gSize == GSize.G480)
		{
			deltaX=ScaleUtils.scaledPosition(53);
		}
		else
		{
			deltaX=ScaleUtils.scaledPosition(95);
		}
		
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans);
		
		float deltaSum = mSign == -1 ? ScaleUtils.scaledPosition(background.border.z) : -ScaleUtils.scaledPosition(background.border.x);
		
		pos = trans.localPosition + new Vector3(
		                                        mSign*(-text.width  /2)		+ mSign*deltaX	+ deltaSum,
		                                        bounds.size.y + text.height/2 + ScaleUtils.scaledPosition(background.border.y));
		
		return pos;
	}
}
