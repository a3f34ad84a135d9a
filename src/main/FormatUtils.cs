/*
 * Turns numbers, times and tagged text into display strings for the UI. Words come from
 * Localization.Get, and colored text uses the [RRGGBB]...[-] NGUI tags that formatColor,
 * formatStyle, formatName and hyper emit. Game money is a single integer that convertMoney splits
 * by the GOLD and SILVER divisors into gold, silver and bronze, and formatMoney prints the result.
 * No state is kept, so the methods can be called in any order.
 */
using System;
using System.Text;

public static class FormatUtils
{
	/// <summary>
	/// One gold is 10000 game units and one silver is 100; whatever remains below 100 is bronze.
	/// </summary>
	private const int GOLD = 10000;
	private const int SILVER = 100;
	
	public static void appendDateTime(StringBuilder buf, long timestamp) {
		DateTime time = TimeConverter.fromJavaTimestamp(timestamp);
		buf.Append(time.ToString("dd.MM.yyyy HH:mm"));
	}
	public static void appendTime(StringBuilder buf, long timestamp) {
		appendTime(buf, timestamp, "HH:mm");
	}
	public static void appendTime(StringBuilder buf, long timestamp, String format) {
		DateTime time = TimeConverter.fromJavaTimestamp(timestamp);
		buf.Append(time.ToString(format));
	}
	
	public static String formatCurrentServerTime() {
		return TimeConverter.currentServerTime().ToString("HH:mm");
	}
	
	public static string format(this ColoredLabel label ) {
		if (label.color == 0) {
			return label.text;
		} else {
			return formatColor( label.text, label.color );
		}
	}
	
	/// <summary>
	/// X6 pads to at least six uppercase hex digits, so 0xFF8800 gives [FF8800]text[-] and 0x80
	/// gives [000080]text[-].
	/// </summary>
	public static string formatColor( String text, int color ) {
		return "[" + color.ToString("X6") + "]" + text + "[-]";
	}
	
	/// <summary>
	/// Only a positive count is appended, so 3 gives "Text (3)", while 0 or less leaves the
	/// localized text as it is.
	/// </summary>
	public static string localizeCountPostfix(string key, int count) {
		string text = Localization.Get(key);
		if (count > 0) {
			text = text + " (" + count + ")";
		}
		return text;
	}
	
	public static string localizeFormat(string key, params object[] formatArgs) {
		string format = Localization.Get(key);
		return string.Format(format, formatArgs);
	}
	
	public static string formatName( this PacketFightListItem fight ) {
		return fight.heroLeftName + " [BBDD33]VS[-] " + fight.heroRightName;
	}
	
	public static String raceMarker(int raceCode) {
		switch (raceCode) {
			case 1: return "a1_attack-marker";
			case 2: return "a1_defence-marker";
			default: return null;
		}
	}
	
	public static string hyper( this string text ) {
		return hyper( text, "142473" );
	}
	
	/// <summary>
	/// Converts a small set of tags: &lt;b&gt; opens a span in hexColor, &lt;/b&gt; closes it with
	/// [-], and every break or alignment tag becomes a newline; other tags are left unchanged.
	/// </summary>
	public static string hyper( this string text, string hexColor ) {
		StringBuilder hyperText = new StringBuilder(text);
		hyperText.Replace("<b>", "[" + hexColor + "]");
		hyperText.Replace("</b>", "[-]");
		hyperText.Replace("<br>", "\n");
		hyperText.Replace("</br>", "\n");
		hyperText.Replace("<br/>", "\n");
		hyperText.Replace("<left>", "\n");
		hyperText.Replace("<center>", "\n");
		hyperText.Replace("<right>", "\n");
		return text = hyperText.ToString();
	}
	
	/// <summary>
	/// Removes the same tags as hyper, but break and alignment tags leave nothing behind instead of
	/// a newline.
	/// </summary>
	public static string hyperRemove( this string text ) {
		StringBuilder hyperText = new StringBuilder(text);
		hyperText.Replace("<b>", string.Empty);
		hyperText.Replace("</b>", string.Empty);
		hyperText.Replace("<br>", string.Empty);
		hyperText.Replace("</br>", string.Empty);
		hyperText.Replace("<br/>", string.Empty);
		hyperText.Replace("<left>", string.Empty);
		hyperText.Replace("<center>", string.Empty);
		hyperText.Replace("<right>", string.Empty);
		return text = hyperText.ToString();
	}
	
	/// <summary>
	/// For example, 123456 gives 12 gold and leaves 3456, which gives 34 silver and 56 bronze.
	/// </summary>
	public static void convertMoney(int moneyGame, out int moneyGold, out int moneySilver, out int moneyBronze) {
		moneyGold = moneyGame / GOLD;
		moneyGame %= GOLD;
		moneySilver = moneyGame / SILVER;
		moneyBronze = moneyGame % SILVER;
	}
	
	public static int gold(int moneyGame) {
		return moneyGame / GOLD;
	}

	public static int fromGold(int gold) {
		return gold * GOLD;
	}
	
	public static String formatGold(int moneyGame) {
		return gold(moneyGame) + " " + Localization.Get("gold");
	}
	
	public static String formatMoney(int moneyReal) {
		return formatMoney(moneyReal, 0);
	}
	
	/// <summary>
	/// A positive real amount wins and moneyGame is ignored. Otherwise only non-zero tiers are
	/// written, with single spaces between them, so 10005 gives 1 gold 5 bronze in localized words
	/// and an amount of 0 or less gives an empty string.
	/// </summary>
	public static String formatMoney(int moneyReal, int moneyGame) {
		StringBuilder moneyStringBuilder = new StringBuilder();
		if (moneyReal > 0) {
			moneyStringBuilder.Append(moneyReal).Append(" ").Append(Localization.Get("plat"));
		} else {
			int moneyGold, moneySilver, moneyBronze;
			convertMoney(moneyGame, out moneyGold, out moneySilver, out moneyBronze);
			bool formatted = false;
			if (moneyGold > 0) {
				moneyStringBuilder.Append(moneyGold).Append(" ").Append(Localization.Get("gold"));
				formatted = true;
			}
			if (moneySilver > 0) {
				if (formatted) {
					moneyStringBuilder.Append(" ");
				} else {
					formatted = true;
				}
				moneyStringBuilder.Append(moneySilver).Append(" ").Append(Localization.Get("silver"));
			}
			if (moneyBronze > 0) {
				if (formatted) {
					moneyStringBuilder.Append(" ");
				}
				moneyStringBuilder.Append(moneyBronze).Append(" ").Append(Localization.Get("bronze"));
			}
		}
		return moneyStringBuilder.ToString();
	}
	
	public static String formatPrice(BankPrice price) {
		// realPrice is in hundredths, so 199 becomes 1.99; the third format argument is that price
		// divided by gameMoney.
		float realPriceFormatted = price.realPrice/100f;
		return localizeFormat("buy_game_currency_text", realPriceFormatted, price.realCurrency, realPriceFormatted / price.gameMoney);
	}

	/// <summary>
	/// Days are written only when non-zero, hours when non-zero or after days, and minutes always;
	/// seconds are dropped. One day and 5 minutes gives days 1, hours 0, mins 5, while 5 minutes
	/// alone gives only the minutes.
	/// </summary>
	public static void appendInterval(StringBuilder buf, TimeSpan interval) {
		bool formatted = false;
		int days = interval.Days;
		if (days > 0 || formatted) {
			String key = Localization.Get("days");
			buf.Append(days).Append(" ").Append(key).Append(" ");
    		formatted = true;
			interval = interval.Subtract(TimeSpan.FromDays(days));
		}
		int hours = interval.Hours;
		if (hours > 0 || formatted) {
			String key = Localization.Get("hours");
			buf.Append(hours).Append(" ").Append(key).Append(" ");
    		formatted = true;
			interval = interval.Subtract(TimeSpan.FromHours(hours));
		}
		int minutes = interval.Minutes;
		String key1 = Localization.Get("mins");
		buf.Append(minutes).Append(" ").Append(key1);
	}
	
	public static String formatCaptureDay(int day) {
		if (day == 0) {
			return Localization.Get("today");
		} else if (day == 1) {
			return Localization.Get("tomorrow");
		}
		return localizeFormat("capture_day", day);
	}
	
	public static String formatStyle(String styleName, int styleColor) {
		return Localization.Get("style") + ": [" + styleColor.ToString("X6") + "]" + styleName +"[-]";
	}
	
	/// <summary>
	/// Takes red, green and blue from bits 16-23, 8-15 and 0-7 and divides each by 256, so 0xFF0000
	/// gives a red of about 0.996; the three-argument Color sets alpha to 1.
	/// </summary>
	public static UnityEngine.Color toColor(this int color) {
		return new UnityEngine.Color( (255 & (color >> 16))/256f, (255 & (color >> 8))/256f, (255 & color)/256f );
	}
}
