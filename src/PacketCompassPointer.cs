/// <summary>
/// One compass target: a location number, a Type of target and an id.
/// </summary>
public class PacketCompassPointer {
	public int loc;
	public Type type;
	public int id;
	public enum Type {
		NONE = 0,
		LOCATION = 1,
		MOB = 2,
		QUEST = 3,
		SHOP = 4,
		DUELS = 5
	}
}
