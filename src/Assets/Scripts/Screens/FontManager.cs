/*
 * A lazily built holder for the game's three fonts. On first access to Instance it loads each one
 * with Resources.Load from FONTS_PATH plus the font's name. A font that is not found leaves that
 * FontItem's font null.
 */
using UnityEngine;

// the game's fonts, loaded from Resources/Fonts by ScreenManager.init
public class FontManager {
	public class FontItem {
		public readonly string name;
		public Font font;

		public FontItem(string name) {
			this.name = name;
		}
	}

	public const string FONTS_PATH = "Fonts/";

	/// <summary>
	/// The first read of Instance creates this and fills it through setFonts, so callers get fonts
	/// already loaded.
	/// </summary>
	private static FontManager instance;

	public static FontManager Instance {
		get {
			if (instance == null) {
				instance = new FontManager();
				instance.setFonts();
			}
			return instance;
		}
	}

	public readonly FontItem a_AlternaRg = new FontItem("a_AlternaRg");
	public readonly FontItem LehmannC = new FontItem("LehmannC");
	public readonly FontItem ChaparralPro_Bold = new FontItem("ChaparralPro_Bold");

	/// <summary>
	/// Calling this again reloads all three fonts in place.
	/// </summary>
	public void setFonts() {
		foreach (FontItem item in new FontItem[] { a_AlternaRg, LehmannC, ChaparralPro_Bold }) {
			item.font = Resources.Load<Font>(FONTS_PATH + item.name);
		}
	}
}
