/*
 * Lists the countries given to setCountries as a two-column grid of buttons. A click passes the
 * country's integer id to ScreenBankSMS.show, which rechecks telephony and shows that country's
 * SMS prices. setCountries must run before show, since create enumerates countryTable without a
 * null check.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenBankSMSChooseCountry : ScreenParent {
    private static readonly ScreenBankSMSChooseCountry _instance = new ScreenBankSMSChooseCountry();

    public static ScreenBankSMSChooseCountry Instance {
        get { return _instance; }
    }

    private Dictionary<int, string> countryTable;
    private Style buttonStyle;

    public override void show(ScreenManager _sm) {
        screenName = Localization.Get("Bank");

        base.show(_sm);

        if (_sm.gSize == GSize.G480) {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        } else {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        create(_sm);
    }

    private void create(ScreenManager _sm) {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        int width, height, padding;

        if (gSize == GSize.G480) {
            width = ScaleUtils.scaledPosition(214);
            height = ScaleUtils.scaledPosition(43);
            padding = ScaleUtils.scaledPosition(9);
        } else {
            width = ScaleUtils.scaledPosition(319);
            height = ScaleUtils.scaledPosition(64);
            padding = ScaleUtils.scaledPosition(15);
        }

        // Columns are centred on x = 0: with width 214 and padding 9, offsetX = -223 / 2 = -111
        // (integer division truncates), and the second column sits at 112. Rows start at height +
        // padding / 2 and step down by height + padding.
        int offsetX = -(width + padding) / 2;
        int offsetY = height + padding / 2;

        int i = 0;

        foreach (KeyValuePair<int, string> row in countryTable) {
            int rowX = offsetX + (width + padding) * (i % 2);
            int rowY = offsetY - (height + padding) * (i / 2);

            ++i;

            ImageButtonControl button = addButton(panel.gameObject, rowX, rowY, width, height, row.Value);

            // Copied per iteration so each click handler keeps its own id.
            int localCountryId = row.Key;

            button.button.addClickEvent(delegate {
                ScreenBankSMS.show(localCountryId);
            }
            );
        }
    }

    private ImageButtonControl addButton(GameObject parent, int x, int y, int w, int h, string text) {
        ImageButtonControl buttonItem = ScreenUtils.addImageSlicedButton(parent, "item", "a1_button-2", "a1_button-2-selected", w, h, buttonStyle, text, UIWidget.Pivot.Center, Vector3.zero);
        ScreenUtils.setPosition( buttonItem.gameObject, UIWidget.Pivot.Center, new Vector3( x, y, -1 ) );
        return buttonItem;
    }

    public void setCountries(Dictionary<string, string> countries) {
        // Rebuilt from scratch on each call, so earlier countries are dropped.
        countryTable = new Dictionary<int, string>(countries.Count);

        foreach (KeyValuePair<string, string> row in countries) {
            // int.Parse throws on a non-numeric key, and Add throws when two keys parse to the
            // same id, e.g. "7" and "07".
            countryTable.Add(int.Parse(row.Key), row.Value);
        }
    }
}
