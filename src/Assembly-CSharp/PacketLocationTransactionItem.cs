/// <summary>
/// Пакет для передачи информации о связанных с текущей локацией локациях.
/// Пакет содержит информацию об одной связанной локации.
/// </summary>
public class PacketLocationTransactionItem {
	/// <summary>
	/// Of these fields only locationId is public; the other two are private.
	/// </summary>
	public int locationId;
	private bool available;
	private int minLevel;
}
