/*
 * Shows the help index, a framed vertical list with one button per help topic. Clicking a button
 * gives that topic's title and content keys to ScreenSupportItem and opens it. show sets the
 * screen name and a size-dependent style, create lays out the frame and scroll view, and
 * addContent fills the grid from the two key arrays.
 */
using UnityEngine;

using Vector2 = UnityEngine.Vector2;
using Vector4 = UnityEngine.Vector4;
using Color = UnityEngine.Color;

public class ScreenSupport : ScreenParent
{
	/// <summary>
	/// titles and contents are parallel: entry i of each describes the same topic, and addContent
	/// indexes contents inside the titles loop, so both must keep 18 entries in matching order.
	/// </summary>
	public static string[] titles = {"Blows", "Super_blow", "Shield", "Pots", "Login_and_password", "Repair_and_sell_things", "characteristic", "outfit",
                                        "outfit_effect", "styles", "Quests", "Powerfull_bots", "Bank", "Ratio", "Clans", "Chat_Rules", "Emaciated", "Troubles"};

    public static string[] contents = {
		"support_blows", "support_super_blows", "support_shield", "support_pots", 
		"support_login", "support_repair", "support_characteristic", "support_outfit", 
        "support_outfit_effect", "support_styles", "support_quests", "support_powerfull_bots", 
        "support_bank", "support_ratio", "support_clan", "support_chat_rules", "support_emaciated", "support_troubles"};
	
	private static readonly ScreenSupport _instance = new ScreenSupport();
	
	public static ScreenSupport Instance
	{
		get
		{
			return _instance;
		}
	}
	
	private Style style;
	private ScrollView view;
	
	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get ("Help");
		base.show (_sm);
		
		if(_sm.gSize == GSize.G480)
	    {
	        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
	    }
	    else
	    {
	        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
	    }
	    
		create(_sm);
	}

	public override void hide (ScreenManager sm)
	{
		base.hide (sm);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel p = _sm._panel;
		GSize gSize = _sm.gSize;
		
		int topDelta;
		Vector4 panelBounds;
        if(gSize == GSize.G480)
        {
			topDelta = ScaleUtils.scaledPosition(32);
			panelBounds = ScaleUtils.scaledVector(new Vector4(-55, -170, 25, 170));
		}
		else
		{
			topDelta = ScaleUtils.scaledPosition(42);
			panelBounds = ScaleUtils.scaledVector(new Vector4(-77, -220, 30, 220));
		}

		UIPanel panel = ScreenUtils.addPanel(p.gameObject, "panel", -1);
		panelScreen = panel;
		
		UISprite manWin = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		UISprite manWinLayout = manWin;

		AnchorsUtils.unified(manWinLayout, panel.transform, panelBounds, new Vector4(1, 0.5f, 0, 0.5f));

		NGUITools.AddWidgetCollider(manWin.gameObject);

		UILabel label = ScreenUtils.addLabelLocalized(manWin.gameObject, "item", style, "How_to_play", UIWidget.Pivot.Top, 2);

		AnchorsUtils.unified(label, manWin.transform, new Vector4(-ScreenUtils.topLeft.y, 0.0f, -ScreenUtils.topLeft.y - label.height), new Vector4(1, 0, 1, 1));

		view = ScreenUtils.addScrollView(
			panel.gameObject,
			manWin.transform,
			new Vector4(-ScreenUtils.topLeft.y - label.height, 0), 
			1,
			manWinLayout.width,
			topDelta, 
			1, 
			UIGrid.Arrangement.Horizontal,
			UIScrollView.Movement.Vertical, 
			"a1_scroll", 
			"a1_scroll-handler", 
			UIProgressBar.FillDirection.TopToBottom,
			UIAnchor.Side.Left); 

		
		// The added term first cancels the current x, leaving x = -(frame width / 2) - scrollbar
		// background width, which puts the bar just outside the frame's left edge.
		view.scrollBar.transform.localPosition += new Vector3(-view.scrollBar.transform.localPosition.x - (manWinLayout.width / 2) - view.scrollBar.backgroundWidget.width, 0);
		
		addContent(gSize);
	}
	
	private void addContent(GSize gSize)
	{
		GameObject tableContent = view.grid.gameObject;
		
		const string itemSpriteNormal = "a1_line";
		const string itemSpriteSelected = "a1_line-selected";
		
		for(int queueId = 0; queueId < titles.Length; queueId++)
        {
			ImageButtonControl item = ScreenUtils.addImageSlicedButton(tableContent, "item", itemSpriteNormal, itemSpriteSelected, (int)view.grid.cellWidth, (int)view.grid.cellHeight, true);
			ScreenUtils.addSound (item.gameObject, "tips_changing");
			// Copied into locals because a for loop shares queueId across iterations; a closure
			// over queueId would read titles.Length after the loop ends.
			var title = titles[queueId];
			var content = contents[queueId];
			item.button.addClickEvent(delegate {
				ScreenSupportItem.Instance.setContent(title, content);
				ScreenSupportItem.Instance.show(ScreenManager.Instance);
				      	      });
			
			UILabel itemLabel = ScreenUtils.addLabelLocalized(item.gameObject, "label", style, titles[queueId], UIWidget.Pivot.Center, (int)view.grid.cellWidth, 2, 1);
			item.label = itemLabel;
			
			// Lets a drag that starts on an item scroll the list; reposition after the loop lays
			// out all items at once.
			view.addDragScrollView(item.gameObject);
		}
		
		view.reposition();
	}
}
