/*
 * Shows the mail thread with one user and the actions available on it, as a shared singleton. The
 * static show sets the target user and mode, then the instance show builds the layout. It then
 * draws a cached thread or requests it from the network. addMailThread caches every thread it
 * receives but draws only the one for the current user. addMessage(long, Mail) appends to both the
 * cached thread and the open view. The view keeps at most maxEntries rows by dropping the oldest.
 * On hide the rows are cleared and unread state for the opening mail item is reset.
 */
using System.Collections.Generic;
using System.Text;

public class ScreenContactBaseChat : ScreenParent {
	/// <summary>
	/// The chat id selects which buttons createButtons builds. The static show always uses
	/// CONTACT_CHAT_ID.
	/// </summary>
	public const int CONTACT_CHAT_ID = 1;
	public const int FRIEND_CHAT_ID = 2;
	public const int IGNORE_CHAT_ID  = 3;
	/// <summary>
	/// Upper bound on message rows in the view. count tracks how many are currently shown.
	/// </summary>
	const int maxEntries = 30;

	int chatId;
	/// <summary>
	/// A userId of 0 marks the administration thread. It gets no input field and no action buttons.
	/// </summary>
	long userId;
	string userName;
	/// <summary>
	/// Local copy of the ignore state. It is read when the ignore buttons are built and flipped by
	/// toggleIgnored.
	/// </summary>
	bool ignored;

	/// <summary>
	/// The list entry the screen was opened from; it may be null. hide uses it to clear the unread
	/// marker.
	/// </summary>
	PacketMailItem mailItem;
	/// <summary>
	/// Stays null until init draws a thread. The profile, clear and remove buttons skip their
	/// thread-based actions while it is null.
	/// </summary>
	PacketMailThread mailThread;

	UILabel receivingLabel;

	ScrollView view;
	Style inputStyle, chatStyle, chatNameStyle, buttonStyle;

	static readonly ScreenContactBaseChat _instance = new ScreenContactBaseChat();

	/// <summary>
	/// Keyed by thread id, which the code compares with userId, so each entry belongs to one other
	/// user. The cache outlives hide and is emptied only by clear. The clear and remove buttons
	/// drop single entries.
	/// </summary>
	Dictionary<long, PacketMailThread> mailThreadCache = new Dictionary<long, PacketMailThread>();
	/// <summary>
	/// Number of rows in the view. hide resets it to 0.
	/// </summary>
	int count = 0;

	public static ScreenContactBaseChat Instance {
		get {return _instance;}
	}

	public override void show (ScreenManager _sm) {
		screenName = Localization.Get("screenContactChat");
		base.show (_sm);
		if (_sm.gSize == GSize.G480) {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "FFDAB5",
                UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
			chatStyle = StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont480, 14, "FFFFFF");
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF",
                UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
            chatNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF");
        } else {
			inputStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5",
                UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
			chatStyle = StyleFactory.valueOf(LocationSizeSetup.Instance.chatFont800, 18, "FFFFFF");
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF",
                UILabel.Effect.Outline, UnityEngine.Color.black, UnityEngine.Vector2.one);
            chatNameStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF");
        }

		create(_sm);
		// Reset before the lookup so the buttons cannot act on a previous user's thread until init
		// assigns the new one.
		mailThread = null;
		PacketMailThread cachedMailThread = null;
		// A cache hit draws immediately with no request. A miss relies on the reply arriving
		// through addMailThread.
		if (mailThreadCache.TryGetValue(userId, out cachedMailThread)) {
			UnityEngine.Debug.Log("PacketMailThread from cache: " + cachedMailThread.mail.Count);
			init(cachedMailThread);
		} else {
			UnityEngine.Debug.Log("PacketMailThread from network");
			NetworkManagerAsync.instance.sendMailThreadOpen(userId);
		}
	}

	/// <summary>
	/// The fields must be set before show because create reads userName, chatId and ignored while
	/// building the layout.
	/// </summary>
	public static void show(long userId, string userName, PacketMailItem mailItem) {
		Instance.chatId = ScreenContactBaseChat.CONTACT_CHAT_ID;
		Instance.userId = userId;
		Instance.userName = userName;
		Instance.ignored = UserState.Instance.isIgnored(userId);
		Instance.mailItem = mailItem;
		Instance.show(ScreenManager.Instance);
	}

	public override void hide (ScreenManager sm) {
		// Clearing and nulling view makes any later addMessage call a no-op until the next show
		// builds a new view.
		if (view != null) {
			view.clearAll();
		}
		view = null;
		count = 0;
		base.hide(sm);
		if (mailItem != null) {
			// A positive mNew means unread messages. Each counter drops by one for the thread, and
			// the friends counter drops only when the user is a friend.
			if (mailItem.mNew > 0) {
				NetworkManagerAsync.instance.sendMailThreadRead(mailItem.id);
				UserState us = UserState.Instance;
				if (us.isFriend(userId)) {
					us.FriendsMessageCount--;
				}
				us.AllMessageCount--;
				// Zeroing mNew stops a second hide from decrementing the counters again.
				mailItem.mNew = 0;
			}
			// Runs whenever a mail item is set, even if nothing was unread.
			ScreenMail.Instance.setNewMessages(mailItem.id, 0);
		}
	}

	void create (ScreenManager _sm) {
		UIPanel _panel = _sm._panel;
		GSize gSize = _sm.gSize;
		UnityEngine.Vector4 area;
		int width;
        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(5);
            // The area offsets leave room at the bottom for the input field and the button row.
            area = ScaleUtils.scaledVector(new UnityEngine.Vector4(-55, 15, 45, -134));
        } else {
            width = ScaleUtils.scaledPosition(6);
            area = ScaleUtils.scaledVector(new UnityEngine.Vector4(-77, 30, 73, -204));
        }

		UIPanel p = ScreenUtils.addPanel(_panel.gameObject, "panel");
		panelScreen = p;

		UISprite channeSprite =ScreenUtils.addSlicedSprite(p.gameObject, "a1_bg", "a1_bg", 2, 2);
		AnchorsUtils.unified(channeSprite, p.transform, area);
		NGUITools.AddWidgetCollider(channeSprite.gameObject);

		string name = FormatUtils.localizeFormat("dialog_with", userName);
		UILabel title = ScreenUtils.addLabel(channeSprite.gameObject, "item", inputStyle, name, UIWidget.Pivot.Top, 2);
		AnchorsUtils.unified(title, channeSprite.transform, 
			new UnityEngine.Vector4(-ScreenUtils.topLeft.y, 0f, -ScreenUtils.topLeft.y - title.height, 0f),
			new UnityEngine.Vector4(1f, 0f, 1f, 1f));

		string receiving = FormatUtils.localizeFormat("ignore_msg", userName);
		receivingLabel = ScreenUtils.addLabel(channeSprite.gameObject, "item", buttonStyle, receiving, UIWidget.Pivot.Top, 2);
		AnchorsUtils.unified(receivingLabel, title.transform, 
			new UnityEngine.Vector4(0f, 0f, -receivingLabel.height, 0f),
			new UnityEngine.Vector4(0f, 0f, 0f, 1f));

		UnityEngine.GameObject delimiter = ScreenUtils.addSlicedSprite(channeSprite.gameObject, "a1_delimiter", "a1_delimiter",
			channeSprite.width, width, UIWidget.Pivot.Top, 2).gameObject;
		AnchorsUtils.unified(delimiter, receivingLabel.transform,
			new UnityEngine.Vector4(0f, 0f, -width, 0f),
			new UnityEngine.Vector4(0f, 0f, 0f, 1f));
		// The ignore notice stays hidden until init finds a thread whose receiving flag is false.
		NGUITools.SetActive(receivingLabel.gameObject, false);

		// The top offset uses half the background height minus the delimiter's y plus the
		// delimiter thickness. This starts the message list just below the delimiter.
		view = ScreenUtils.addScrollView(p.gameObject, channeSprite.transform,
			new UnityEngine.Vector4 (-(channeSprite.height / 2 
				- delimiter.transform.localPosition.y + width), 0f), 1, 1,
			UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", 
            UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Left);

		if (!isAdministration()) {
			createInput(p.gameObject, channeSprite.gameObject, gSize);
		}
		createButtons(p.gameObject, gSize, channeSprite.gameObject);
	}

	bool isAdministration() {
		// 0 is the only id treated as administration.
		return userId == 0;
	}

	void createInput (UnityEngine.GameObject _parent, UnityEngine.GameObject target, GSize gSize) {
		UnityEngine.Vector4 pos;
        if (gSize == GSize.G480) {
			pos = ScaleUtils.scaledVector(new UnityEngine.Vector4 (0, 0, -25));
		} else {
			pos = ScaleUtils.scaledVector(new UnityEngine.Vector4 (0, 0, -38));
		}
		ScreenUtils.addInput (_parent, target.transform, pos, 0, UIInput.InputType.Standard, 
			UIInput.KeyboardType.Default, UIInput.Validation.None, "enter_text", inputStyle, sendMailMessage);
	}

	void sendMailMessage(string text) {
		UnityEngine.Debug.Log("sendMailMessage: " + text);
		// Only sends the text; nothing is added to the view here.
		NetworkManagerAsync.instance.sendMail(userId, text);
	}

	void createButtons(UnityEngine.GameObject _parent, GSize gSize, UnityEngine.GameObject target) {
		int buttonsOffset;
		UnityEngine.Vector4 pos;
        if (gSize == GSize.G480) {
	        buttonsOffset = ScaleUtils.scaledPosition(32);
	        pos = ScaleUtils.scaledVector(new UnityEngine.Vector4(0, 5, -32, 115));
	    } else {
	        buttonsOffset = ScaleUtils.scaledPosition(48);
	        pos = ScaleUtils.scaledVector(new UnityEngine.Vector4(0, 10, -48, 148));
	    }

		// Each next button moves one slot by subtracting buttonsOffset from the first and third
		// components. The friend chat skips two slots, so its clear button lands in the same slot
		// as in the other modes.
		if (chatId == IGNORE_CHAT_ID) {
			addProfileButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset, 0, buttonsOffset);
			addIgnoreButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset, 0, buttonsOffset);
			addClearButton(_parent, target, pos);
		} else if (chatId == CONTACT_CHAT_ID) {
			addProfileButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset, 0, buttonsOffset);
			addIgnoreButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset, 0, buttonsOffset);
			addClearButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset, 0, buttonsOffset);
			addRemoveContactButton(_parent, target, pos);
		} else if (chatId == FRIEND_CHAT_ID) {
			addProfileButton(_parent, target, pos);
			pos -= new UnityEngine.Vector4(buttonsOffset * 2, 0, buttonsOffset * 2);
			addClearButton(_parent, target, pos);
		}
	}

	void addProfileButton(UnityEngine.GameObject _parent, UnityEngine.GameObject anchor, UnityEngine.Vector4 pos) {
		if (isAdministration()) {
			return;
		}
		ImageButtonControl profileButton = ScreenUtils.addImageSlicedButton(_parent, "item",
			"a1_button-scale", "a1_button-scale-selected", 2, 2,
			buttonStyle, "profile");
        AnchorsUtils.unified(profileButton.uisprite, anchor.transform, pos, new UnityEngine.Vector4(1f, 1f, 1f, 1f));
		profileButton.button.addClickEvent(delegate {
			if (mailThread != null) {
				ScreenUserCharacter.show(mailThread.id);
			}
		});
	}

	void addIgnoreButton(UnityEngine.GameObject _parent, UnityEngine.GameObject anchor, UnityEngine.Vector4 pos) {
		if (isAdministration()) {
			return;
		}
		// Friends get no ignore buttons, which leaves a gap in their slot in the row.
		if (UserState.Instance.isFriend(userId)) return;
        // Both buttons share one position. The block at the end shows whichever one matches
        // ignored.
        ImageButtonControl toIgnore = ScreenUtils.addImageSlicedButton(_parent, "item",
			"a1_button-scale", "a1_button-scale-selected", 2, 2,
			buttonStyle, "toIgnoreList");
        AnchorsUtils.unified(toIgnore.uisprite, anchor.transform, pos, new UnityEngine.Vector4(1f, 1f, 1f, 1f));
		ImageButtonControl fromIgnore = ScreenUtils.addImageSlicedButton(_parent, "item",
			"a1_button-scale", "a1_button-scale-selected", 2, 2,
			buttonStyle, "fromIgnoreList");
        AnchorsUtils.unified(fromIgnore.uisprite, anchor.transform, pos, new UnityEngine.Vector4(1f, 1f, 1f, 1f));

		toIgnore.button.addClickEvent(delegate {
			toggleIgnored(toIgnore, fromIgnore);
		});
		fromIgnore.button.addClickEvent(delegate {
			toggleIgnored(toIgnore, fromIgnore);
		});

		if (ignored) {
			NGUITools.SetActive(toIgnore.gameObject, false);
			NGUITools.SetActive(fromIgnore.gameObject, true);
		} else {
			NGUITools.SetActive(toIgnore.gameObject, true);
			NGUITools.SetActive(fromIgnore.gameObject, false);
		}
	}

	void toggleIgnored(ImageButtonControl toIgnore, ImageButtonControl fromIgnore) {
		// The flag flips first, then the branch updates the local list, the server and the two
		// buttons to match the new value.
		ignored = !ignored;
		if (ignored) {
			UserState.Instance.ignoreListAdd(userId, userName);
			NetworkManagerAsync.instance.sendIgnoreListAdd(userId);
			NGUITools.SetActive(toIgnore.gameObject, false);
			NGUITools.SetActive(fromIgnore.gameObject, true);
		} else {
			UserState.Instance.ignoreListRemove(userId);
			NetworkManagerAsync.instance.sendIgnoreListRemove(userId);
			NGUITools.SetActive(toIgnore.gameObject, true);
			NGUITools.SetActive(fromIgnore.gameObject, false);
		}
	}

	void addClearButton(UnityEngine.GameObject _parent, UnityEngine.GameObject anchor, UnityEngine.Vector4 pos) {
		if (isAdministration()) {
			return;
		}
		ImageButtonControl clearButton = ScreenUtils.addImageSlicedButton(_parent, "item",
			"a1_button-scale", "a1_button-scale-selected", 2, 2,
			buttonStyle, "clearMsg");
        AnchorsUtils.unified(clearButton.uisprite, anchor.transform, pos, new UnityEngine.Vector4(1f, 1f, 1f, 1f));
		// The view is cleared even when no thread is loaded. The server and the cache are touched
		// only when one is.
		clearButton.button.addClickEvent(delegate {
			view.clearAll();
			if (mailThread != null) {
				NetworkManagerAsync.instance.sendMailThreadClear(mailThread.id);
				mailThreadCache.Remove(mailThread.id);
			}
		});
	}

	void addRemoveContactButton(UnityEngine.GameObject _parent, UnityEngine.GameObject anchor, UnityEngine.Vector4 pos) {
		if (isAdministration()) {
			return;
		}
		ImageButtonControl removeContactButton = ScreenUtils.addImageSlicedButton(_parent, "item",
			"a1_button-scale", "a1_button-scale-selected", 2, 2,
			buttonStyle, "removeContact");
        AnchorsUtils.unified(removeContactButton.uisprite, anchor.transform, pos, new UnityEngine.Vector4(1f, 1f, 1f, 1f));
		// Even with no thread loaded, the button still leaves the screen.
		removeContactButton.button.addClickEvent(delegate {
			if (mailThread != null) {
				ScreenMail.Instance.removeMailItem(mailThread.id);
				NetworkManagerAsync.instance.sendMailThreadRemove(mailThread.id);
				mailThreadCache.Remove(mailThread.id);
			}
			ScreenManager.Instance.showPreviousScreen();
		});
	}

	void init (PacketMailThread data) {
		mailThread = data;
		// A thread with receiving false shows the ignore notice over the messages.
		if (!data.receiving) {
			NGUITools.SetActive(receivingLabel.gameObject, true);
		}
		addMessage(data);
	}

	public void addMailThread (PacketMailThread mailThread) {
		// Every thread is cached, including those for other users. A later show for that user then
		// needs no request.
		mailThreadCache[mailThread.id] = mailThread;
		if (mailThread.id == userId) {
			init(mailThread);
		}
	}

	void addMessage (PacketMailThread data) {
		// Threads for other users are ignored, so a late reply cannot draw into the wrong chat.
		if (data.id != userId) {
			return;
		}
		foreach (Mail m in data.mail) {
			addMessage(m);
		}
	}

	void addMessage (Mail m) {
		if (m != null && view != null) {
			// wasScrollable ends true only if the list scrolled both before and after this row.
			// Otherwise the bar is set to 1, so the list jumps only when content first overflows
			// and the reader's position is kept after that.
			bool wasScrollable = view.scrollView.shouldMoveVertically;
			// At the cap, the loop destroys just the first child, the oldest row, and then breaks.
			// For example, with 30 rows shown, the oldest is destroyed, count becomes 29, and the
			// new row brings it back to 30.
			if (count >= maxEntries) {
				foreach (UnityEngine.Transform child in view.table.transform) {
					NGUITools.Destroy(child.gameObject);
					break;
				}
				count--;
			}
			UnityEngine.GameObject item = NGUITools.AddChild(view.table.gameObject);
			item.name = "chatItem";
			System.Text.StringBuilder nameHeader = new System.Text.StringBuilder();
			// The [FFFFFF] and [f2ce3d] tags colour the text and [-] ends each colour. inState
			// true shows the other user's name; otherwise the localized "you" is shown.
			nameHeader.Append("[FFFFFF]");
			if (m.inState) {
				nameHeader.Append(userName);
			} else {
				nameHeader.Append(Localization.Get("you"));
			}
		    nameHeader.Append("[-] ");
		    nameHeader.Append("[f2ce3d]");
		    nameHeader.Append(" (");
		    FormatUtils.appendDateTime(nameHeader, m.dateMillis);
			nameHeader.Append("):\n");
		    nameHeader.Append("[-] ");
		    // Labels take the clip region's z value as their width, so text fits the visible list.
		    ScreenUtils.addLabel(item, "item0", chatNameStyle, nameHeader.ToString(), UIWidget.Pivot.Left, (int)view.panel.finalClipRegion.z);
			
			StringBuilder messageText = new StringBuilder();
			messageText.Append("[FFFFFF]");
			messageText.Append(m.text);
			messageText.Append("[-] ");
			messageText.Append("\n");
			ScreenUtils.addLabel(item, "item1", chatStyle, messageText.ToString(), UIWidget.Pivot.TopLeft, (int)view.panel.finalClipRegion.z);
			
			view.addDragScrollView(item);
			wasScrollable &= view.scrollView.shouldMoveVertically;
			if (!wasScrollable) {
				view.scrollBar.value = 1;
			}
			view.chatReposition();
			count++;
		}
	}

	/// <summary>
	/// Appends to the cached thread when one exists, and to the view only when the message belongs
	/// to the open chat. The local variable shadows the cache field, which is why the field is
	/// reached through this.
	/// </summary>
	public void addMessage (long userId, Mail message) {
		if (message == null) {
			return;
		}
		PacketMailThread mailThreadCache = null;
		if (this.mailThreadCache.TryGetValue(userId, out mailThreadCache)) {
			mailThreadCache.addMessage(message);
		}
		if (this.userId == userId) {
			addMessage(message);
		}
	}

	public void clear() {
		// Drops every cached thread, so the next show for any user requests its thread from the
		// network.
		mailThreadCache.Clear();
	}
}
