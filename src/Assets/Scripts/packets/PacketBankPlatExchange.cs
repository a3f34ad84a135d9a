/// <summary>
/// Carries a sum to exchange; running doJob changes nothing on the client.
/// </summary>
public class PacketBankPlatExchange : Packet {
	public int sum;

	public PacketBankPlatExchange(int sum) {
		this.sum = sum;
	}

	public override void doJob(PacketContext context) {
	}
}
