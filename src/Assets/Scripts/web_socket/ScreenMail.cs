/*
 * The contacts screen, a singleton that keeps two paged caches, one for all threads and one for
 * friends, which survive between visits. Showing it builds the panel, draws rows from the cache of
 * the selected tab, and asks for the first page if that cache's total is unknown. Dragging near
 * the bottom asks for the next page. Server replies arrive through addMailItems and
 * addFriendMailItems, which merge by id and redraw only when the screen is visible on the matching
 * tab. insertMailItem, setNewMessages and removeMailItem keep both caches in step, and clear
 * resets everything.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// the contacts (mail threads) list with the tabs "All" and "Friends"; rows open ScreenContactBaseChat
public class ScreenMail : ScreenParent {
	/// <summary>
	/// The number of items asked for in each contacts request.
	/// </summary>
	private const int PAGE_SIZE = 20;

	private class Contacts {
		public readonly List<PacketMailItem> items = new List<PacketMailItem>();
		/// <summary>
		/// -1 means no reply has arrived yet. The wait panel shows while total is -1 and a first
		/// request is sent.
		/// </summary>
		public int total = -1;
		/// <summary>
		/// The index just past the highest page requested so far, used to stop the same page being
		/// asked for twice.
		/// </summary>
		public int requested;

		public PacketMailItem find(long id) {
			return items.Find(item => item.id == id);
		}

		public void clear() {
			items.Clear();
			total = -1;
			requested = 0;
		}
	}

	private static readonly ScreenMail _instance = new ScreenMail();

	public static ScreenMail Instance { get { return _instance; } }

	private readonly Contacts all = new Contacts();
	private readonly Contacts friendContacts = new Contacts();
	/// <summary>
	/// The selected tab. It stays selected across visits until the other tab is picked or clear
	/// runs.
	/// </summary>
	private bool friends;

	/// <summary>
	/// Null while the screen is hidden, which tells addItems not to redraw.
	/// </summary>
	private ScrollView view;
	private EmptyPanel emptyPanel;
	private Style style;
	private Style buttonStyle;

	private Contacts current { get { return friends ? friendContacts : all; } }

	public static void showFriends() {
		// The flag is set before show so that create selects the Friends tab.
		Instance.friends = true;
		Instance.show(ScreenManager.Instance);
	}

	public override void show(ScreenManager _sm) {
		screenName = Localization.Get("mail");
		base.show(_sm);
		// The G480 size uses smaller fonts than every other size.
		if (_sm.gSize == GSize.G480) {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		} else {
			style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
			buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
		}
		create(_sm);
	}

	public override void refresh(ScreenManager sm) {
		// Rebuilds the panel from the caches. No request is made unless the current total is still
		// unknown.
		create(sm);
	}

	public override void hide(ScreenManager sm) {
		view = null;
		base.hide(sm);
	}

	private void create(ScreenManager _sm) {
		GSize gSize = _sm.gSize;
		int rowHeight;
		Vector4 bgInsets;
		if (gSize == GSize.G480) {
			rowHeight = ScaleUtils.scaledPosition(36);
			bgInsets = ScaleUtils.scaledVector(new Vector4(-55, 195, 38, -15));
		} else {
			rowHeight = ScaleUtils.scaledPosition(48);
			bgInsets = ScaleUtils.scaledVector(new Vector4(-77, 320, 38, -30));
		}
		UIPanel panel = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
		panelScreen = panel;
		UISprite bg = ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
		AnchorsUtils.unified(bg, panel.transform, bgInsets);
		NGUITools.AddWidgetCollider(bg.gameObject);

		view = ScreenUtils.addScrollView(panel.gameObject, bg.transform, new Vector4(-ScreenUtils.topLeft.y, 0f), 1,
		                                 bg.width - 2 * ScaleUtils.scaledPosition(20), rowHeight, 1, UIGrid.Arrangement.Horizontal,
		                                 UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler",
		                                 UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
		// A drag that ends with the scrollbar at 0.95 or more counts as reaching the bottom. The
		// view check matters because this handler can still fire after hide.
		view.scrollView.onDragFinished += () => {
			if (view != null && view.scrollBar != null && view.scrollBar.value >= 0.95f) {
				requestMore();
			}
		};
		emptyPanel = new EmptyPanel(bg.gameObject, Localization.Get("empty_mail_list"), style, bg.gameObject);
		WaitPanel.create(bg.gameObject, style, bg.gameObject);

		addButtons(panel.gameObject, gSize);
		showItems();
	}

	private void addButtons(GameObject _parent, GSize gSize) {
		int xSize;
		int ySize;
		int ySep;
		Vector3 insets;
		if (gSize == GSize.G480) {
			xSize = ScaleUtils.scaledPosition(160);
			ySize = ScaleUtils.scaledPosition(43);
			ySep = ScaleUtils.scaledPosition(43);
			insets = ScaleUtils.scaledVector(new Vector3(15, -55));
		} else {
			xSize = ScaleUtils.scaledPosition(286);
			ySize = ScaleUtils.scaledPosition(64);
			ySep = ScaleUtils.scaledPosition(65);
			insets = ScaleUtils.scaledVector(new Vector3(30, -77));
		}
		GameObject item = NGUITools.AddChild(_parent);
		item.name = "item";
		ScreenUtils.addAnchor(item, null, Vector2.zero, UIAnchor.Side.TopLeft);
		GameObject offset = NGUITools.AddChild(item);
		offset.name = "Offset";
		offset.transform.localPosition = insets;
		// At scale 1 on G480 the first tab sits at -21, the second at -64, news at -128 after a
		// gap of one and a half steps (3*43/2 = 64), the ignore list at -171 and options at -214.
		int y = -ySize / 2;

		addTab(offset, "Tab 1", "All", false, xSize, ySize, y);
		y -= ySep;
		addTab(offset, "Tab 2", "Friends", true, xSize, ySize, y);
		y -= 3 * ySep / 2;

		ImageButtonControl news = addButton(offset, "news", xSize, ySize, y, () => ScreenNews.Instance.show(ScreenManager.Instance));
		new NumMessagesItem(news.gameObject, style, gSize, 9, UserState.Instance.NewsMessageCount, new Vector3(-xSize / 2, 0));
		// The news button is disabled when there are no news items.
		if (ScreenNews.Instance.newsCount() == 0) {
			news.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
		}
		y -= ySep;
		addButton(offset, "ignoreList", xSize, ySize, y, () => ScreenIgnoreList.Instance.show(ScreenManager.Instance));
		y -= ySep;
		addButton(offset, "screenOptions", xSize, ySize, y, () => ScreenOptions.Instance.show(ScreenManager.Instance));
	}

	private void addTab(GameObject parent, string name, string text, bool friendsTab, int xSize, int ySize, int y) {
		TabControl tab = ScreenUtils.addTab(parent, name, 1, text, true, buttonStyle, "a1_button-scale", "a1_button-scale-selected", xSize, ySize, friends == friendsTab);
		tab.gameObject.transform.localPosition = new Vector3(xSize / 2, y);
		EventDelegate.Add(tab.toggle.onChange, () => {
			// onChange fires for each toggle in the group. Only the toggle that changed, turned on
			// and actually switches the tab redraws the list.
			if (UIToggle.current == tab.toggle && tab.toggle.value && friends != friendsTab) {
				friends = friendsTab;
				showItems();
			}
		});
	}

	private ImageButtonControl addButton(GameObject parent, string text, int xSize, int ySize, int y, EventDelegate.Callback action) {
		ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, "item", "a1_button-scale", "a1_button-scale-selected", xSize, ySize, buttonStyle, text);
		button.gameObject.transform.localPosition = new Vector3(xSize / 2, y);
		button.button.addClickEvent(action);
		return button;
	}

	private void showItems() {
		view.clearAll();
		addRows(current.items);
		view.reposition();
		// Only the first page is requested here. request itself ignores a page that was already
		// asked for.
		if (current.total < 0) {
			request(current, friends, 0);
		}
		updateWait();
	}

	private void addRows(List<PacketMailItem> items) {
		foreach (PacketMailItem item in items) {
			ImageButtonControl row = ScreenUtils.addImageSlicedButton(view.grid.gameObject, "item", "a1_line", "a1_line-selected", (int)view.grid.cellWidth, (int)view.grid.cellHeight);
			StringBuilder text = new StringBuilder(item.name).Append("   ");
			FormatUtils.appendTime(text, item.date, "dd.MM.yyyy HH:mm");
			text.Append("   ").Append(item.mAll);
			row.label = ScreenUtils.addLabel(row.gameObject, "label", style, text.ToString(), UIWidget.Pivot.Center, 2);
			new NumMessagesItem(row.gameObject, style, ScreenManager.Instance.gSize, 9, item.mNew, new Vector3(-view.grid.cellWidth / 2, 0));
			// A copy per pass, so that each row's click handler keeps its own item.
			PacketMailItem localItem = item;
			row.button.addScaleEvent(() => ScreenContactBaseChat.show(localItem.id, localItem.name, localItem));
			view.addDragScrollView(row.gameObject);
		}
	}

	private void updateWait() {
		// The wait panel shows until the first reply arrives, and the empty panel shows only when
		// the server reports zero threads.
		WaitPanel.setVisi(current.total < 0);
		emptyPanel.setVisible(current.total == 0);
	}

	private void request(Contacts contacts, bool friendsList, int fromIndex) {
		// Example: the first request sets requested to 20, so another request from 0 is skipped. A
		// request from 20 is allowed and sets requested to 40.
		if (contacts.requested > fromIndex) {
			return;
		}
		contacts.requested = fromIndex + PAGE_SIZE;
		NetworkManagerAsync.instance.sendContactsRequest(fromIndex, PAGE_SIZE, friendsList);
	}

	private void requestMore() {
		// Asks for more only while fewer items are loaded than the server's total.
		if (current.items.Count < current.total) {
			request(current, friends, current.items.Count);
		}
	}

	public void addMailItems(List<PacketMailItem> items, int fromIndex, int total) {
		addItems(all, false, items, fromIndex, total);
	}

	public void addFriendMailItems(List<PacketMailItem> items, int fromIndex, int total) {
		addItems(friendContacts, true, items, fromIndex, total);
	}

	private void addItems(Contacts contacts, bool friendsList, List<PacketMailItem> items, int fromIndex, int total) {
		// A first page replaces the whole list. Items whose id is already present are skipped, so
		// pages that overlap after insertions add no duplicates.
		if (fromIndex == 0) {
			contacts.items.Clear();
		}
		List<PacketMailItem> added = new List<PacketMailItem>();
		foreach (PacketMailItem item in items) {
			if (contacts.find(item.id) == null) {
				contacts.items.Add(item);
				added.Add(item);
			}
		}
		contacts.total = total;
		// A first page redraws everything. A later page appends rows only for the items that were
		// actually added.
		if (view != null && friends == friendsList) {
			if (fromIndex == 0) {
				showItems();
			} else {
				addRows(added);
				view.grid.Reposition();
				updateWait();
			}
		}
	}

	// a new or updated thread goes to the top
	public void insertMailItem(PacketMailItem item) {
		insert(all, item);
		// A thread also goes into the friends cache when UserState marks its id as a friend.
		if (UserState.Instance.isFriend(item.id)) {
			insert(friendContacts, item);
		}
	}

	private void insert(Contacts contacts, PacketMailItem item) {
		PacketMailItem old = contacts.find(item.id);
		// An existing thread is moved to the top without changing total. A new one raises total,
		// but only once the list has been loaded.
		if (old != null) {
			contacts.items.Remove(old);
		} else if (contacts.total >= 0) {
			contacts.total++;
		}
		contacts.items.Insert(0, item);
	}

	public void setNewMessages(long id, int count) {
		foreach (Contacts contacts in new Contacts[] { all, friendContacts }) {
			PacketMailItem item = contacts.find(id);
			if (item != null) {
				item.mNew = count;
			}
		}
		// Passes this screen to ScreenManager.refreshIfCurrent after updating the new-message
		// counts in both caches.
		ScreenManager.Instance.refreshIfCurrent(this);
	}

	public void removeMailItem(long id) {
		foreach (Contacts contacts in new Contacts[] { all, friendContacts }) {
			// total goes down only when an item was removed and total is positive, so it never
			// drops below zero from here.
			if (contacts.items.RemoveAll(item => item.id == id) > 0 && contacts.total > 0) {
				contacts.total--;
			}
		}
		ScreenManager.Instance.refreshIfCurrent(this);
	}

	public PacketMailItem findMailItem(long id) {
		// Looks in the all cache first, then in the friends cache.
		return all.find(id) ?? friendContacts.find(id);
	}

	/// <summary>
	/// Resets both caches and selects the All tab again. The view is left as it is.
	/// </summary>
	public void clear() {
		all.clear();
		friendContacts.clear();
		friends = false;
	}
}
