/// <summary>
/// Pairs a store product id with its purchase receipt string; running doJob changes nothing on the
/// client.
/// </summary>
public class PacketBankApplePurchase : Packet {
	public string productId;
	public string receipt;

	public PacketBankApplePurchase() {}

	public PacketBankApplePurchase(string productId, string receipt) {
		this.productId = productId;
		this.receipt = receipt;
	}

	public override void doJob(PacketContext context) {
	}
}
