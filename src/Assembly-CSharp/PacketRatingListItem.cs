using System;

/// <summary>
/// Пакет содержит табличные данные по статистике участника битв
/// </summary>
public class PacketRatingListItem {
	/// <summary>
	/// One row: user, name, race and a rating value.
	/// </summary>
	public long userId;
	public String name;
	public int race;
	public int value;
}
