/// <summary>
/// Carries a phone number and the chosen price id; running doJob changes nothing.
/// </summary>
public class PacketBankMCPurchase : Packet {
	public string phoneNumber;
	public int priceId;

	public PacketBankMCPurchase() {}

	public PacketBankMCPurchase(string phoneNumber, int priceId) {
		this.phoneNumber = phoneNumber;
		this.priceId = priceId;
	}

	public override void doJob(PacketContext context) {
	}
}
