/*
 * Returns shared Style instances, creating each one only the first time its settings are requested
 * and keeping it in one static dictionary for all overloads. The key joins the font's instance ID,
 * the scaled size and the remaining settings with "|". The size is multiplied by
 * LocationSizeSetup.Instance.pixelSize and truncated before it goes into both the key and the
 * Style, so 14 with a pixelSize of 1.5 becomes 21.
 */
using System.Collections.Generic;
using UnityEngine;

public class StyleFactory
{
    private static Dictionary<string, Style> styles = new Dictionary<string, Style>();
    
    public static Style valueOf(Font font, int size, string textColorHEX, UILabel.Effect effect, Color effectColor, Vector2 distance)
    {
        // Passes zero spacing, so this shares its cache entry with a call that gives Vector2.zero
        // explicitly.
        return valueOf(font, size, textColorHEX, effect, effectColor, distance, Vector2.zero);
    }
    
    public static Style valueOf(Font font, int size, string textColorHEX, UILabel.Effect effect, Color effectColor, Vector2 distance, Vector2 spacing)
    {
        size = (int) (size*LocationSizeSetup.Instance.pixelSize);
        // A null font throws here when GetInstanceID is called.
        string key = font.GetInstanceID() + "|" + size + "|" + effect + "|" + effectColor.ToString("R") + "|"
                      + distance.ToString("R") + "|" + spacing.ToString("R") + "|" + textColorHEX;
        Style style;
        bool found = styles.TryGetValue(key, out style);
        if (!found)
        {
            styles.Add(key, style = new Style(font, size, textColorHEX, effect, effectColor, distance, spacing));
        }
        return style;
    }
    
    public static Style valueOf(Font font, int size, string textColorHEX)
    {
        size = (int)(size * LocationSizeSetup.Instance.pixelSize);
        string key = font.GetInstanceID() + "|" + size + "|" + textColorHEX;
        Style style;
        bool found = styles.TryGetValue(key, out style);
        if (!found)
        {
            styles.Add(key, style = new Style(font, size, textColorHEX));
        }
        return style;
    }
	public static Style valueOf(UIFont font, int size, string textColorHEX)
	{
		size = (int)(size * LocationSizeSetup.Instance.pixelSize);
		string key = font.GetInstanceID() + "|" + size + "|" + textColorHEX;
		Style style;
		bool found = styles.TryGetValue(key, out style);
		if (!found)
		{
			styles.Add(key, style = new Style(font, size, textColorHEX));
		}
		return style;
	}
}
