/// <summary>
/// Packet with no fields of its own whose doJob does nothing.
/// </summary>
public class PacketVoid : Packet {
	public PacketVoid()
	{
	}

	public override void doJob (PacketContext context)
	{
	}
}
