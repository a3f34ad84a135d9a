/*
 * Shows a scrollable list of news items, one colored rich-text label per item inside a bordered
 * panel, and marks news as read when the screen is hidden. setNewsList must supply the list before
 * show, because create iterates it. hide asks the server to mark news read, then clears the list's
 * haveNews flag and the user's unread count.
 */
using System.Text;
using UnityEngine;

public class ScreenNews : ScreenParent {

    private static readonly ScreenNews _instance = new ScreenNews();
    public static ScreenNews Instance {
        get { return _instance; }
    }

    private ScrollView view;
    /// <summary>
    /// Set only through setNewsList; show and hide both dereference it.
    /// </summary>
    private PacketNewsList newsList;
    private Style chatStyle;

    public ScreenNews()
        : base() {
    }

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("news");
        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            // Smaller 14-point text on the G480 size, 18-point otherwise.
            chatStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF");
        } else {
            chatStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF");
        }

        create(_sm);
    }

    public override void hide(ScreenManager sm) {
        base.hide(sm);
        NetworkManagerAsync.instance.sendReadNews();
        newsList.haveNews = false;
        UserState.Instance.NewsMessageCount = 0;
    }

    private void create(ScreenManager _sm) {
        UIPanel panel = _sm._panel;
        GSize gSize = _sm.gSize;

        Vector4 rect;
        if (gSize == GSize.G480) {
            // Scaled inset of the background from the panel edges; the G480 size uses tighter
            // margins.
            rect = ScaleUtils.scaledVector(new Vector4(-55, 15, 20, -15));
        } else {
            rect = ScaleUtils.scaledVector(new Vector4(-77, 30, 30, -30));
        }

        // создаем панельку
        UIPanel scrollPanel = ScreenUtils.addPanel(panel.gameObject, "chatPanel");
        panelScreen = scrollPanel;

        // backgroud
        UISprite bg = ScreenUtils.addSlicedSprite(scrollPanel.gameObject, "a1_bg", "a1_bg", 2, 2);
        UISprite bg2 = bg;
        AnchorsUtils.unified(bg2, scrollPanel.transform, rect);

        NGUITools.AddWidgetCollider(bg.gameObject);

        this.view = ScreenUtils.addScrollView(scrollPanel.gameObject, bg.transform, new Vector4(-ScreenUtils.topLeft.y, 0));

        addNews();
    }

    private void addNews() {
        foreach (var news in newsList.items) {
            addNews(news);
        }
        // Lays the table out once, after every label has been added.
        view.reposition();
    }

    private void addNews(PacketNewsItem news) {
        StringBuilder builder = new StringBuilder();

        // NGUI markup: the date and title share one color up to the [-] closing tag, and the body
        // follows on its own line.
        builder.Append("[f2ce3d]");
        FormatUtils.appendTime(builder, news.date, "dd.MM.yyyy");
        builder.Append(" ");
        builder.Append(news.title);
        builder.Append("[-] ");
        builder.Append("\n");
        builder.Append(FormatUtils.hyper(news.text, "4e9aff"));
        builder.Append("\n");

        GameObject go = view.table.gameObject;
        // Label width is the scroll panel's clip width (z of finalClipRegion), so text wraps
        // inside the visible area.
        UILabel label = ScreenUtils.addLabel(go, "item", chatStyle, builder.ToString(), UIWidget.Pivot.TopLeft, (int) view.panel.finalClipRegion.z);
        view.addDragScrollView(label.gameObject);
    }

    public void setNewsList(PacketNewsList newsList) {
        this.newsList = newsList;
    }

    public int newsCount()
    {
        // Reports zero before any list has been set.
        if (newsList == null) {
            return 0;
        }
        return newsList.items.Count;
    }
}
