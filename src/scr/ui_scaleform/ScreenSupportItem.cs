/*
 * Shows one help topic: a localized title and a scrolling body text, taken from the keys stored by
 * setContent. setContent must be called before show, because create and fill read those fields.
 */
using UnityEngine;

using Vector4 = UnityEngine.Vector4;
using Color = UnityEngine.Color;

public class ScreenSupportItem : ScreenParent
{
	private static readonly ScreenSupportItem _instance = new ScreenSupportItem();
	
	public static ScreenSupportItem Instance
	{
		get
		{
			return _instance;
		}
	}
	
	private Style styleTitle;
	private Style styleText;
	
	private string title;
	private string content;
	
	private ScrollView view;
	
	public void setContent(string title, string content)
	{
		this.title = title;
		this.content = content;
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get ("Help");
		base.show (_sm);
		if(_sm.gSize == GSize.G480)
	    {
	        styleTitle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 20, "f2ce3d", UILabel.Effect.Outline, Color.black, Vector2.one);
	        styleText = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF");
	    }
	    else
	    {
	        styleTitle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "f2ce3d", UILabel.Effect.Outline, Color.black, Vector2.one);
	        styleText = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF");
	    }
		create(_sm);
	}
	
	private void create(ScreenManager _sm)
	{
		UIPanel p = _sm._panel;
		GSize gSize = _sm.gSize;
		
		int topDelta;
		Vector4 panelBounds;
        if(gSize == GSize.G480)
        {
			// A negative offset places the title below the panel's top edge; the scroll view's
			// bounds then lose the title's height from their first component.
			topDelta = -ScaleUtils.scaledPosition(55);
			panelBounds = ScaleUtils.scaledVector(new Vector4(-55, 15, 20, -15));
		}
		else
		{
			topDelta = -ScaleUtils.scaledPosition(77);
			panelBounds = ScaleUtils.scaledVector(new Vector4(-77, 30, 30, -30));
		}

		UIPanel panel = ScreenUtils.addPanel(p.gameObject, "panel", -1);
		panelScreen = panel;

		UILabel titleLabel = ScreenUtils.addLabelLocalized(panel.gameObject, "item", styleTitle, title, UIWidget.Pivot.Top, 1);
		AnchorsUtils.unified(titleLabel, panel.transform, new Vector4(topDelta, 0, topDelta - titleLabel.height), new Vector4(1, 0, 1, 1));


		view = ScreenUtils.addScrollView(
			panel.gameObject,
			panel.transform, 
			panelBounds - new Vector4(titleLabel.height, 0, 0, 0),
			1,
			1,
			UITable.Direction.Down,
			UIScrollView.Movement.Vertical, 
			"a1_scroll", 
			"a1_scroll-handler",
			UIProgressBar.FillDirection.TopToBottom,
			UIAnchor.Side.Left);
		
		fill();
	}
	
	private void fill()
	{
		GameObject tableContent = view.table.gameObject;

		string text = Localization.Get(content);

        // The body is localized, passed through FormatUtils.hyper with the title colour, and
        // wrapped to the clip region's width (finalClipRegion.z).
        UILabel label = ScreenUtils.addLabel(tableContent, "item", styleText, FormatUtils.hyper(text, "f2ce3d"), UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView(label.gameObject);
		
		view.reposition();
	}
}
