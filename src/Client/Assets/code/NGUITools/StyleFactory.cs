using System.Collections.Generic;
using UnityEngine;

public class StyleFactory
{
    private static Dictionary<int, Style> styles = new Dictionary<int, Style>();
    
    public static Style valueOf(Font font, int size, string textColorHEX, UILabel.Effect effect, Color effectColor, Vector2 distance)
    {
        return valueOf(font, size, textColorHEX, effect, effectColor, distance, Vector2.zero);
    }
    
    public static Style valueOf(Font font, int size, string textColorHEX, UILabel.Effect effect, Color effectColor, Vector2 distance, Vector2 spacing)
    {
        size = (int) (size*LocationSizeSetup.Instance.pixelSize);
        int hash = font.GetHashCode() + size.GetHashCode() + textColorHEX.GetHashCode() + effect.GetHashCode()
                      + effectColor.GetHashCode() + distance.GetHashCode() + spacing.GetHashCode();
        Style style;
        bool found = styles.TryGetValue(hash, out style);
        if (!found)
        {
            styles.Add(hash, style = new Style(font, size, textColorHEX, effect, effectColor, distance, spacing));
        }
        return style;
    }
    
    public static Style valueOf(Font font, int size, string textColorHEX)
    {
        size = (int)(size * LocationSizeSetup.Instance.pixelSize);
        int hash = font.GetHashCode() + size.GetHashCode() + textColorHEX.GetHashCode();
        Style style;
        bool found = styles.TryGetValue(hash, out style);
        if (!found)
        {
            styles.Add(hash, style = new Style(font, size, textColorHEX));
        }
        return style;
    }
	public static Style valueOf(UIFont font, int size, string textColorHEX)
	{
		size = (int)(size * LocationSizeSetup.Instance.pixelSize);
		int hash = font.GetHashCode() + size.GetHashCode() + textColorHEX.GetHashCode();
		Style style;
		bool found = styles.TryGetValue(hash, out style);
		if (!found)
		{
			styles.Add(hash, style = new Style(font, size, textColorHEX));
		}
		return style;
	}
}
