public class Item {
	// uses types (PacketThingType.usesType) of things that can not be sold
	public enum USES_TYPE {
		SHOPING = 64,
		GIVE = 128
	}
}
