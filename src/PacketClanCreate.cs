/// <summary>
/// Asks to create a clan with the given name; doJob does nothing on receipt.
/// </summary>
public class PacketClanCreate : Packet {
	public string name;
	
	public PacketClanCreate(string name) {
		this.name = name;
	}

	public override void doJob(PacketContext context) {
	}
}
