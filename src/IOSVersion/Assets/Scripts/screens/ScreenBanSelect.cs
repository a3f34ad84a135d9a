/*
 * Lets the player pick a ban for the sender of a chat message. The static show stores the message
 * on the shared instance and builds the screen. The screen has a scrolling area showing the
 * sender's race, name, level and message text, and a grid of buttons with one per configured ban
 * plus a Cancel button. Choosing a ban opens a confirmation dialog. On confirmation banConfirmed
 * sends the ban and returns to the previous screen.
 */
using System.Text;
using UnityEngine;

public class ScreenBanSelect : ScreenParent
{
	private static readonly ScreenBanSelect _instance = new ScreenBanSelect();

	private ScrollView view;

	private Style textStyle;

	private Style buttonStyle;

	/// <summary>
	/// Message being judged. It is set by the static show before create reads its sender, race,
	/// text and id.
	/// </summary>
	private ScreenChat.Message message;

	public static ScreenBanSelect Instance
	{
		get
		{
			return _instance;
		}
	}

	public override void show(ScreenManager _sm)
	{
		screenName = Localization.Get("land");
		base.show(_sm);
		if (_sm.gSize == GSize.G480)
		{
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		else
		{
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			textStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	/// <summary>
	/// Stores the message first because create builds its content from it straight away.
	/// </summary>
	public static void show(ScreenChat.Message message)
	{
		Instance.message = message;
		Instance.show(ScreenManager.Instance);
	}

	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;
		Vector4 p;
		Vector2 padding;
		if (gSize == GSize.G480)
		{
			// Anchor offsets for the background, which is pinned to the left half of the parent
			// (relative anchor right edge 0.5).
			p = new Vector4(-55f, 15f, 30f, 0f);
			padding = ScaleUtils.scaledVector(new Vector2(0f, 5f));
		}
		else
		{
			p = new Vector4(-77f, 30f, 60f, 0f);
			padding = ScaleUtils.scaledVector(new Vector2(0f, 10f));
		}
		UIPanel parent = ScreenUtils.addPanel(panel.gameObject, "panel");
		panelScreen = parent;
		UIWidget bg = ScreenUtils.addSlicedSprite(parent.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		AnchorsUtils.unified(bg, parent.transform, p, new Vector4(1f, 0f, 0f, 0.5f));
		// Scroll view laid over the background, with the top inset by ScreenUtils.topLeft.y. Rows
		// are stacked downward in a table.
		view = ScreenUtils.addScrollView(parent.gameObject, bg.transform, new Vector4(0f - ScreenUtils.topLeft.y, 0f), 1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);
		view.table.padding = padding;
		StringBuilder stringBuilder = new StringBuilder();
		// Builds the header text as name followed by the level in brackets, e.g. sender "player"
		// at level 7 gives "player[7]".
		stringBuilder.Append(message.senderName).Append("[").Append(message.senderLevel)
			.Append("]");
		addContent(stringBuilder.ToString());
		addButtons(parent.gameObject, gSize);
	}

	/// <summary>
	/// Adds two table rows: a race icon with the title anchored to its right, and the message text.
	/// Each row is registered for drag scrolling before the table is repositioned.
	/// </summary>
	private void addContent(string title)
	{
		GameObject tableGo = view.table.gameObject;
		GameObject item = NGUITools.AddChild(tableGo.gameObject);
		item.name = "item";
		GameObject raceGo = ScreenUtils.addSprite(item, "race", FormatUtils.raceMarker(message.race), UIWidget.Pivot.TopLeft).gameObject;
		UILabel label = ScreenUtils.addLabel(item, "title", textStyle, title, UIWidget.Pivot.Left, 1);
		ScreenUtils.addAnchor(label.gameObject, raceGo, Vector2.zero, UIAnchor.Side.Right);
		view.addDragScrollView(item);
		item = NGUITools.AddChild(tableGo.gameObject);
		item.name = "item";
		// The message label's width is the scroll panel's clip-region width (z), so long text
		// wraps inside the visible area.
		label = ScreenUtils.addLabel(item, "msg", textStyle, message.message, UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0, 1);
		view.addDragScrollView(item);
		view.reposition();
	}

	/// <summary>
	/// Lays the ban buttons out two per row under an anchor at the top-right, shifted by offset.
	/// The Cancel button takes the next free cell.
	/// </summary>
	private void addButtons(GameObject _parent, GSize gSize)
	{
		int buttonHeight;
		int buttonWidth;
		Vector3 offset;
		if (gSize == GSize.G480)
		{
			buttonHeight = ScaleUtils.scaledPosition(35);
			buttonWidth = ScaleUtils.scaledPosition(115);
			offset = ScaleUtils.scaledVector(new Vector3(-62f, -80f));
		}
		else
		{
			buttonHeight = ScaleUtils.scaledPosition(55);
			buttonWidth = ScaleUtils.scaledPosition(185);
			offset = ScaleUtils.scaledVector(new Vector3(-100f, -113f));
		}
		GameObject buttonsGo = NGUITools.AddChild(_parent);
		buttonsGo.name = "buttons";
		ScreenUtils.addAnchor(buttonsGo, null, Vector2.zero, UIAnchor.Side.TopRight);
		GameObject offsetGo = NGUITools.AddChild(buttonsGo);
		offsetGo.name = "Offset";
		offsetGo.transform.localPosition = offset;
		System.Collections.Generic.List<PacketBan> bansConfig = UserState.Instance.BansConfig;
		int i = 0;
		Vector3 pos;
		for (; i < bansConfig.Count; i++)
		{
			PacketBan ban = bansConfig[i];
			// Column i%2 gives x of -w or 0, and row i/2 steps down by h. For example, with three
			// bans the buttons sit at (-w,0), (0,0) and (-w,-h).
			pos = new Vector3(-buttonWidth + buttonWidth * (i % 2), -buttonHeight * (i / 2));
			addButton(offsetGo, buttonWidth, buttonHeight, pos, ban);
		}
		// i now equals the number of bans, so Cancel fills the next cell. With three bans that is
		// (0,-h); with none it is (-w,0).
		pos = new Vector3(-buttonWidth + buttonWidth * (i % 2), -buttonHeight * (i / 2));
		addCancelButton(offsetGo, buttonWidth, buttonHeight, pos);
	}

	private void addButton(GameObject _parent, int w, int h, Vector3 pos, PacketBan ban)
	{
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, ban.name, fullIcon: false);
		imageButtonControl.gameObject.transform.localPosition = pos;
		// The ban is captured per button, so the dialog and banConfirmed receive the ban that this
		// button shows.
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenMsgBox.showBanConfirmDialog(message, ban, banConfirmed);
		});
	}

	/// <summary>
	/// Sends the ban with the current chat's id, the message id and the ban id.
	/// </summary>
	private void banConfirmed(PacketBan ban)
	{
		NetworkManagerAsync.instance.sendBanGive(ScreenChat.Instance.getChatId(), message.id, ban.id);
		// Goes back only if this screen is still on top, so a confirmation that finishes after the
		// player has navigated away does not pop some other screen.
		if (ScreenManager.Instance.getCurrentScreen() == Instance)
		{
			ScreenManager.Instance.showPreviousScreen();
		}
	}

	private void addCancelButton(GameObject _parent, int w, int h, Vector3 pos)
	{
		ImageButtonControl imageButtonControl = ScreenUtils.addImageSlicedButton(_parent, "item", "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, "Cancel", true, UIWidget.Pivot.Center, Vector3.zero);
		imageButtonControl.gameObject.transform.localPosition = pos;
		imageButtonControl.button.addClickEvent(delegate
		{
			ScreenManager.Instance.showPreviousScreen();
		});
	}
}
