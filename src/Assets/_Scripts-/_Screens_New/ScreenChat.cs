/*
 * Builds and runs a chat screen as one shared instance. It lays out a background, a scrolling
 * message list, a column of room tabs and buttons, and a text input unless the user is in school
 * mode. showCommon or showClan stores the room id, builds fonts sized for the screen class,
 * creates the widgets and asks the network layer to start that room. A wait panel stays up until a
 * message or an empty-room notice arrives. Incoming messages go through addMessage, which trims
 * the oldest rows at the cap and then draws the new ones with addMessage0.
 */
using System;
using System.Text;
using UnityEngine;

public class ScreenChat : ScreenParent
{	    
	/// <summary>
	/// Room ids are sent to the network layer and compared when marking the selected tab and when
	/// deciding whether a message can be banned.
	/// </summary>
	public const int COMMON_CHAT_ID = 0;
	public const int BACKYARD_CHAT_ID = 4;
	public const int CLAN_CHAT_ID = 5;
    public const int MODERATORS_CHAT_ID = 7;

    /// <summary>
    /// Cap on messages kept in the list: once count reaches it, addMessage removes the oldest
    /// message before adding a new one.
    /// </summary>
    private const int MESSAGES_COUNT = 50;

	private string chatName = string.Empty;
	/// <summary>
	/// The current room, set by show(int) or changeChat before the chat starts. sendChatMessage,
	/// the tavern button and the ban check all read it.
	/// </summary>
	private int chatId;

	private ScrollView view;
	private NumMessagesItem newMailCountItem;

	private Style inputStyle;
	private Style chatStyle;
	private Style chatNameStyle;
	private Style buttonStyle;
	/// <summary>
	/// Counts messages drawn since the last chat start; sendChatStart and hide set it back to zero.
	/// </summary>
	private int count;
	
	#region instance
	
	/// <summary>
	/// Created eagerly, and the static show helpers all go through it.
	/// </summary>
	static readonly ScreenChat _instance = new ScreenChat();
	
	public static ScreenChat Instance {
		get { return _instance; }
	}
	
	public ScreenChat():base()
	{
	}
	
	#endregion
	
	/// <summary>
	/// The order matters: styles must exist before create, which hands them to the widgets, and
	/// create must come before sendChatStart, which clears the view it builds. chatName is reset to
	/// the localized "common" on every show.
	/// </summary>
	public override void show(ScreenManager _sm)
	{
		chatName = Localization.Get("common");
		screenName = Localization.Get("Chat");

		base.show(_sm);

        // G480 gets smaller fonts (16 and 14) than the other size (24 and 18).
        if (_sm.gSize == GSize.G480)
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            chatNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF");
            chatStyle = StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont480, 14, "FFFFFF");
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            chatNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF");
            chatStyle = StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont800, 18, "FFFFFF");
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

		create(_sm);

		sendChatStart(chatId);
	}

	public static void showCommon()
	{
		Instance.show(COMMON_CHAT_ID);
	}

	public static void showClan()
	{
		Instance.show(CLAN_CHAT_ID);
	}

	private void show(int chatId)
	{
		this.chatId = chatId;
		show(ScreenManager.Instance);
	}

	/// <summary>
	/// Empties the list and zeroes count so the cap counts only the new room's messages. The wait
	/// panel shown here is hidden by addMessage0 or emptyChat.
	/// </summary>
	private void sendChatStart(int chatId)
	{
		WaitPanel.setVisi(true);
		view.clearAll();

		count = 0;
		NetworkManagerAsync.instance.sendChatStart(chatId);
	}

	public override void hide(ScreenManager sm)
	{
		base.hide(sm);
		count = 0;
	}

	/// <summary>
	/// Updates the mail button badge with the user's total message count.
	/// </summary>
	public override void refresh(ScreenManager sm)
	{
		newMailCountItem.setCount( UserState.Instance.SumMessageCount());
	}

	/// <summary>
	/// One chat entry. color is an RGB value, and a zero color on a user message is drawn as white;
	/// system entries are drawn as a single line.
	/// </summary>
	public class Message
	{
		public long id;
		public string message;
		public int color;
		public long when;
        public long ownerId;
        public string senderName; // could be null
        public int senderLevel;
        public int race;
		public bool system;
	}

	/// <summary>
	/// At the cap the first two rows of the table are taken. A row with a "race" child is a user
	/// message header, so its text row goes too, and one message is always one or two rows. With
	/// count at 50, one message is removed, count drops to 49 and returns to 50 after the draw.
	/// </summary>
	public void addMessage(long id, string message, int color, long when, long ownerId, string senderName, int senderLevel, int race, bool system)
	{
		Message m = new Message();
		m.id = id;
		m.message = message;
		m.color = color;
		m.when = when;
        m.ownerId = ownerId;
        m.senderName = senderName;
        m.senderLevel = senderLevel;
        m.race = race;
		m.system = system;
		
		if (count >= MESSAGES_COUNT)
		{
			GameObject[] items = new GameObject[2];

			int i=0;
			foreach (Transform item in view.table.transform)
			{
				items[i++] = item.gameObject;
				if ( i > 1) break;
			}

			bool pair = items[0] != null && items[0].transform.Find("race") != null;
			NGUITools.Destroy(items[0]);
			if (pair)
				NGUITools.Destroy(items[1]);
			count--;
		}

		addMessage0(m);
	}

	/// <summary>
	/// Does nothing while the view or table is missing. A system message becomes one label with the
	/// time, a color tag and the text, wrapped to the clip width. A user message becomes a header
	/// row (time, race icon, name and level, each anchored right of the one before) and then a text
	/// row wrapped to the clip width.
	/// </summary>
	void addMessage0(ScreenChat.Message m)
	{
		if (view == null || view.table == null)
			return;
		
		UserState user = UserState.Instance;
		if (m != null)
		{
			// Whether the list could scroll is read before and after the rows are added. The
			// scrollbar is set to 1 unless both reads are true.
			bool moveDown = view.scrollView.shouldMoveVertically;
			
			WaitPanel.setVisi(false);
			StringBuilder builder = new StringBuilder();
			// The time is written inside a gold color tag; on user messages the "[-] " after the
			// name closes it.
			builder.Append("[f2ce3d]");
			FormatUtils.appendTime(builder, m.when);

			if (m.system)
			{
				builder.Append("[-]");
				setColor(builder, m.color);
				builder.Append(" ").Append(m.message);
			}

			GameObject table = view.table.gameObject;
			GameObject item = NGUITools.AddChild(table);
			item.name = "item";
			
			float chatWidth = 0;
			UILabel label;

			if (m.system)
			{
				label = ScreenUtils.addLabel(item, "item", chatNameStyle, builder.ToString(), UIWidget.Pivot.Left, (int)view.panel.finalClipRegion.z, 0);
			}
			else
			{
				label = ScreenUtils.addLabel(item, "item", chatNameStyle, builder.ToString(), UIWidget.Pivot.Left);
			}

			chatWidth += label.localSize.x;

			if (!m.system)
			{
                // Clears the builder so it can be reused for the name part of the header.
                builder.Remove(0, builder.Length);

				UISprite raceIcon = ScreenUtils.addSprite(item, "race", FormatUtils.raceMarker(m.race), UIWidget.Pivot.Left);
				chatWidth+= raceIcon.width;
				ScreenUtils.addAnchor(raceIcon.gameObject, label.gameObject, Vector2.zero, UIAnchor.Side.Right);
				
				if (m.senderName!=null)
				{
					builder.Append(m.senderName);
					
					// The level is shown only when positive, e.g. "Name[12]".
					if (m.senderLevel > 0)
					{
						builder.Append("[");
						builder.Append(m.senderLevel);
						builder.Append("]");
					}
				}
				
				builder.Append("[-] ");
				
				label = ScreenUtils.addLabel(item, "item", chatNameStyle, builder.ToString(), UIWidget.Pivot.Left);
				chatWidth+= label.localSize.x;
				ScreenUtils.addAnchor(label.gameObject, raceIcon.gameObject, Vector2.zero, UIAnchor.Side.Right);
				
				view.addDragScrollView(item);
				
				// Sizes the header collider to the summed width of the time label, race icon and
				// name label, starting at the row's left. For widths 60+20+80 the size is 160 and
				// the center x is 80, so a click on that span opens the sender's profile.
				BoxCollider c = item.GetComponent<BoxCollider>();
				c.size = new Vector3(chatWidth, c.size.y);
				c.center = new Vector3(c.size.x / 2f, c.center.y);
				
				long finalOwnerId = m.ownerId;
				OnClickAction onClickAction = item.AddComponent<OnClickAction>();
				// Clicking your own message does nothing; any other opens the owner's character
				// screen.
				onClickAction.action = delegate {
					if (user.Id != finalOwnerId)
						ScreenUserCharacter.show(finalOwnerId);
				};

				builder.Remove(0, builder.Length);

				// This also writes white back into the message object.
				if (m.color == 0)
					m.color = 0xFFFFFF;

				setColor(builder, m.color);
				builder.Append(m.message);
				builder.Append("[-]");

				GameObject message = NGUITools.AddChild(table);
				message.name = "item";

				UILabel label2 = ScreenUtils.addLabel(message, "item", chatStyle, builder.ToString(), UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z, 0);
				label2.overflowMethod = UILabel.Overflow.ResizeHeight;
				label2.MakePixelPerfect();
				
				// Only moderators, and only on other users' messages in the common or backyard
				// room, can click the text row to open ban selection.
				if ( user.isModerator() && m.ownerId != user.Id )
				{
					// LOC: Выбор модератора в сообщении в чате, иначе сообщение не подлежит бану
					if (chatId == COMMON_CHAT_ID || chatId == BACKYARD_CHAT_ID)
					{
						ScreenChat.Message localMessage = m;
						onClickAction = message.AddComponent<OnClickAction>();
						onClickAction.action = delegate {
							ScreenBanSelect.show(localMessage);
						};
					}
				}
				view.addDragScrollView(message);
			}

			moveDown = moveDown && view.scrollView.shouldMoveVertically;
			
			if (!moveDown)
				view.scrollBar.value = 1;

			view.chatReposition();
			count++;
		}
	}

	/// <summary>
	/// X6 pads to six hex digits, e.g. 0xFF0000 gives "[FF0000]" and 0x00FF00 gives "[00FF00]".
	/// </summary>
	private void setColor(StringBuilder builder, int color)
	{
		builder.Append("[");
		builder.Append(color.ToString("X6"));
		builder.Append("]");
	}

	/// <summary>
	/// An empty-room notice for another room is ignored, so a late reply can't hide the wait panel
	/// for the current room.
	/// </summary>
	public void emptyChat(int chatId)
	{
		if (chatId == this.chatId)
			WaitPanel.setVisi(false);
	}

	/// <summary>
	/// Builds the chat panel under the manager's panel. The background sprite, inset by offsets for
	/// each screen size, is the parent of the wait panel and the frame for the scroll view and the
	/// input.
	/// </summary>
	private void create(ScreenManager _sm)
	{
		UIPanel panel = _sm._panel;
		GSize gSize = _sm.gSize;

        UIPanel panelScreen = ScreenUtils.addPanel(panel.gameObject, "chatPanel");
        this.panelScreen = panelScreen;

        Vector4 sizeOffset;
        if (gSize == GSize.G480)
        {
            sizeOffset = ScaleUtils.scaledVector(new Vector4(-55, 15, 45, -125));
        }
        else
        {
            sizeOffset = ScaleUtils.scaledVector(new Vector4(-77, 30, 65, -179));
        }

        UISprite sprite = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2);
        UISprite unified = sprite;
        AnchorsUtils.unified(unified, panelScreen.transform, sizeOffset);

        // Gives the background a collider so it blocks clicks on what lies behind it.
        NGUITools.AddWidgetCollider(sprite.gameObject);

        WaitPanel.create(sprite.gameObject, buttonStyle, sprite.gameObject);

        view = ScreenUtils.addScrollView(panelScreen.gameObject, sprite.transform, new Vector4(-ScreenUtils.topLeft.y, 0), 1, 1, UITable.Direction.Down);

        createButtons(panelScreen.gameObject, gSize);

        // School-mode users get no input field, so they can read but can't post.
        if (!UserState.Instance.isSchool())
            createInput(panelScreen.gameObject, sprite.gameObject, gSize);
    }

	/// <summary>
	/// Stacks the buttons downward under a top-right anchor, each one buttonHeight below the last.
	/// With height 32 the y positions are -16 (mail), -48 (common), -80 (backyard), then -112 for
	/// clan if present, then tavern.
	/// </summary>
	private void createButtons(GameObject _parent, GSize gSize)
	{
		int buttonWidth;
		int buttonHeight;
		int buttonLeft;
		Vector3 offset;
		if (gSize == GSize.G480) {
			buttonLeft = ScaleUtils.scaledPosition(90);
			buttonWidth = ScaleUtils.scaledPosition(110);
			buttonHeight = ScaleUtils.scaledPosition(32);
			offset = ScaleUtils.scaledVector(new Vector3(-15f, -54f));
		} else {
			buttonLeft = ScaleUtils.scaledPosition(137);
			buttonWidth = ScaleUtils.scaledPosition(146);
			buttonHeight = ScaleUtils.scaledPosition(45);
			offset = ScaleUtils.scaledVector(new Vector3(-30f, -77f));
		}

		// Вертикальный оффсет
		GameObject messagesOffset = NGUITools.AddChild(_parent);
		messagesOffset.name = "item";
		ScreenUtils.addAnchor(messagesOffset, null, Vector2.zero, UIAnchor.Side.TopRight);

		GameObject buttons = NGUITools.AddChild(messagesOffset);
		buttons.name = "Offset";
		buttons.transform.localPosition = offset;

		// The stack's start comes from the button height alone, overwriting the buttonLeft value
		// set above.
		buttonLeft = -buttonHeight/2;

		// Кнопки
		ImageButtonControl btnMail = ScreenUtils.addImageSlicedButton(buttons, "item",
		                                                              "a1_button-scale", "a1_button-scale-selected",
		                                                              buttonWidth, buttonHeight, buttonStyle, "mail");
		btnMail.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);
		newMailCountItem = new NumMessagesItem(btnMail.gameObject, buttonStyle, gSize, 9, UserState.Instance.SumMessageCount(), new Vector3(-btnMail.uisprite.width/2, 0));

		btnMail.button.addClickEvent(new EventDelegate.Callback(delegate {
			ScreenMail.Instance.show(ScreenManager.Instance);
		}));
		if (UserState.Instance.isSchool())
		{
			// School mode shows the mail button but disables it.
			btnMail.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		buttonLeft -= buttonHeight;
		
		// Each tab starts selected when its room matches chatId.
		TabControl commonChat = ScreenUtils.addTab(buttons, "item", 1, "common", true, buttonStyle,
		                                           "a1_button-scale", "a1_button-scale-selected",
		                                           buttonWidth, buttonHeight, this.chatId == COMMON_CHAT_ID);
		commonChat.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);
		TabControl cur = commonChat;
		// onChange fires when a toggle turns on and when it turns off. Checking the current toggle
		// and its value lets only the newly selected tab switch rooms.
		EventDelegate.Add(cur.toggle.onChange, new EventDelegate.Callback(delegate {
			if (UIToggle.current == cur.toggle && cur.toggle.value)
				changeChat(COMMON_CHAT_ID, "common");
		}));
		buttonLeft -= buttonHeight;
		
		TabControl courtyardChat = ScreenUtils.addTab(buttons, "item", 1, "backyard", true, buttonStyle,
		                                              "a1_button-scale", "a1_button-scale-selected",
		                                              buttonWidth, buttonHeight, this.chatId == BACKYARD_CHAT_ID);
		courtyardChat.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);
		TabControl cur1 = courtyardChat; 
		EventDelegate.Add(cur1.toggle.onChange, new EventDelegate.Callback(delegate {
			if (UIToggle.current == cur1.toggle && cur1.toggle.value)
				changeChat(BACKYARD_CHAT_ID, "backyard");
		}));
		
		// The clan tab exists only when the clan id is nonzero.
		if (ClanManager.Instance.Id != 0)
		{
			buttonLeft -= buttonHeight;
			TabControl clanChat = ScreenUtils.addTab(buttons, "item", 1, "clan", true, buttonStyle,
			                                         "a1_button-scale", "a1_button-scale-selected",
			                                         buttonWidth, buttonHeight, this.chatId == CLAN_CHAT_ID);
			clanChat.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);
			TabControl cur2 = clanChat;
			EventDelegate.Add(cur2.toggle.onChange, new EventDelegate.Callback(delegate {
				if (UIToggle.current == cur2.toggle && cur2.toggle.value)
					changeChat(CLAN_CHAT_ID, "clan");
			}));
		}
		buttonLeft -= buttonHeight;

		ImageButtonControl btnTavernChat = ScreenUtils.addImageSlicedButton(buttons, "item", 
		                                                             "a1_button-scale", "a1_button-scale-selected",
		                                                             buttonWidth, buttonHeight, buttonStyle, "tavern");
		btnTavernChat.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);

		// The tavern gets the current room's name and id, not a room of its own.
		btnTavernChat.button.addClickEvent(new EventDelegate.Callback(delegate {
			ScreenTavern.Instance.setChatName(chatName);
			ScreenTavern.show(chatId);
		}));

		// Only moderators get the moderators tab.
		if (UserState.Instance.isModerator())
		{
			buttonLeft -= buttonHeight;
			
			TabControl moderatorsChat = ScreenUtils.addTab(buttons, "item", 1, "moderators", true, buttonStyle,
			                                               "a1_button-scale", "a1_button-scale-selected",
			                                               buttonWidth, buttonHeight, this.chatId == MODERATORS_CHAT_ID);
			moderatorsChat.gameObject.transform.localPosition = new Vector3(-buttonWidth/2, buttonLeft);

			TabControl cur3 = moderatorsChat;
			EventDelegate.Add(cur3.toggle.onChange, new EventDelegate.Callback(delegate {
				if (UIToggle.current == cur3.toggle && cur3.toggle.value)
					changeChat(MODERATORS_CHAT_ID, "moderators");
			}));
		}
	}
	
	/// <summary>
	/// Sets the input's right edge inward from the background by a size-dependent amount; submitted
	/// text goes to sendChatMessage.
	/// </summary>
	private void createInput(GameObject _parent, GameObject target, GSize gSize)
	{
		Vector4 size;
		if (gSize == GSize.G480) {
			size = ScaleUtils.scaledVector(new Vector4(0, 0, -25, 0));
		} else {
			size = ScaleUtils.scaledVector(new Vector4(0, 0, -38, 0));
		}
        ScreenUtils.addInput(_parent, target.transform, size, 0, UIInput.InputType.Standard, 
                             UIInput.KeyboardType.Default, UIInput.Validation.None, 
                             "enter_text", inputStyle, sendChatMessage);
	}

	/// <summary>
	/// Null or whitespace-only input is dropped; other text is trimmed and sent to the current
	/// room.
	/// </summary>
	private void sendChatMessage(string text)
	{
		Debug.Log("sendChatMessage: " + text);

		if (text == null)
			return;

		text = text.Trim();
		
		if (text.Length == 0)
			return;
		
		NetworkManagerAsync.instance.sendChatMessage(chatId, text);
	}

	/// <summary>
	/// Choosing the room already shown does nothing; any other room clears the list and restarts
	/// the chat.
	/// </summary>
	private void changeChat(int chatId, string name)
	{
		if (this.chatId != chatId)
		{
			this.chatId = chatId;
			chatName = Localization.Get(name);
			sendChatStart(chatId);
		}
	}

	public int getChatId()
	{
		return chatId;
	}
}
