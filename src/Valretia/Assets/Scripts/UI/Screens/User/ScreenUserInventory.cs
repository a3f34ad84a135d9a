/*
 * Lists the items another character is wearing inside a titled background with a vertical scroll
 * view. The profile screen calls setCharacterInfo and then show. show picks fonts, builds the
 * layout in create, and fills it from characterInfo.weared, so the info must be set before show.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenUserInventory : ScreenParent
{
    private ScrollView view;
    private PacketCharacterOther characterInfo;
    private Style style;
    private Style titleStyle;

    public ScreenUserInventory() { }

    private static readonly ScreenUserInventory _instance = new ScreenUserInventory();

    public static ScreenUserInventory Instance
    {
        get { return _instance; }
    }

    public void setGifts(List<string> gifts)
    {
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("screenCharacter");
        base.show(_sm);

        if (_sm.gSize == GSize.G480)
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 14, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            titleStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 24, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
            style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 18, "FFFFFF", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        setGifts(null);
        create(_sm);
    }

    public void setCharacterInfo(PacketCharacterOther info)
    {
        characterInfo = info;
    }

    private void create(ScreenManager _sm)
    {
        UIPanel panel = _sm._panel;
        GSize gSize = _sm.gSize;

        int bottomPanelH;

        // create elements on panel
        Vector4 screenRectOffsets;

        if (gSize == GSize.G480)
        {
            bottomPanelH = ScaleUtils.scaledPosition(5);
            // These are offsets from the panel edges for the background rect; the larger layout
            // uses wider margins.
            screenRectOffsets = ScaleUtils.scaledVector(new Vector4(-55f, 110f, 55f, -110f));
        }
        else
        {
            bottomPanelH = ScaleUtils.scaledPosition(6);
            screenRectOffsets = ScaleUtils.scaledVector(new Vector4(-77f, 180f, 83f, -180f));
        }

        UIPanel panelScreen = ScreenUtils.addPanel(panel.gameObject, "panel", -1);
        this.panelScreen = panelScreen;

        UISprite screenRect = ScreenUtils.addSlicedSprite(panelScreen.gameObject, "a1_bg", "a1_bg", 2, 2, UIWidget.Pivot.Center, 1);
        AnchorsUtils.unified(screenRect, panelScreen.transform, screenRectOffsets);
        NGUITools.AddWidgetCollider(screenRect.gameObject);

        UILabel title = ScreenUtils.addLabelLocalized(screenRect.gameObject, "title", titleStyle, "outfit", UIWidget.Pivot.Center, 2);
        AnchorsUtils.unified(title, screenRect.transform, new Vector4(-title.height, 0, -2 * title.height), new Vector4(1, 0, 1, 1));

        GameObject delimiter = ScreenUtils.addSlicedSprite(screenRect.gameObject, "a1_delimiter", "a1_delimiter", screenRect.width, bottomPanelH, UIWidget.Pivot.Center, 2).gameObject;
        AnchorsUtils.unified(delimiter, screenRect.transform, new Vector4(-2 * title.height, 0, -2 * title.height - bottomPanelH), new Vector4(1, 0, 1, 1));

        // The scroll view fills the background below the delimiter, and its top offset is derived
        // from the delimiter's y and bottomPanelH.
        this.view = ScreenUtils.addScrollView(panelScreen.gameObject, screenRect.transform, new Vector4(-screenRect.height / 2 + delimiter.transform.localPosition.y - bottomPanelH, 0),
            1, 2, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler", UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
        // Shifts the scrollbar sideways to just beyond the rect's right edge: x becomes half the
        // rect width plus the handle width, so 400 and 10 give 210, and y stays the same.
        view.scrollBar.transform.localPosition += new Vector3(-view.scrollBar.transform.localPosition.x + screenRect.width / 2 + view.scrollBar.foregroundWidget.width, 0);

        fillPanel(gSize);
    }

    /// <summary>
    /// Adds two labels per worn item, the name and then the formatted value, each half as wide as
    /// the scroll clip region, and registers each for drag scrolling. The table is repositioned
    /// once at the end. An empty weared map leaves the list empty.
    /// </summary>
    private void fillPanel(GSize gSize)
    {
        GameObject parent = view.table.gameObject;
        foreach (KeyValuePair<string, ColoredLabel> kvp in characterInfo.weared)
        {
            string itemName = kvp.Key;
            ColoredLabel colored = kvp.Value;

            UILabel label = ScreenUtils.addLabel(parent, "item", this.style, itemName, UIWidget.Pivot.Left, (int)view.panel.finalClipRegion.z / 2);
            view.addDragScrollView(label.gameObject);

            label = ScreenUtils.addLabel(parent, "item", this.style, FormatUtils.hyper(FormatUtils.format(colored)), UIWidget.Pivot.Left, (int)view.panel.finalClipRegion.z / 2);
            view.addDragScrollView(label.gameObject);
        }

        view.reposition();
    }

    private void createGiftsPanel(GameObject parent, GSize gSize) { }
}
