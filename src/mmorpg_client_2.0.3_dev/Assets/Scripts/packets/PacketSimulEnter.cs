/// <summary>
/// Calls NetworkManagerAsync.simulEnter when run and carries no data.
/// </summary>
public class PacketSimulEnter : Packet {
	public override void doJob(PacketContext context) {
		NetworkManagerAsync.instance.simulEnter();
	}
}
