/// <summary>
/// Carries a data string that the constructor can set; doJob does nothing.
/// </summary>
public class PacketHello : Packet {
	public string data;
	public PacketHello() { }

	public PacketHello(string data) {
		this.data = data;
	}

	public override void doJob(PacketContext context) {
	}
}
