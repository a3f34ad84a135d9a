/// <summary>
/// Carries a purse string and the chosen price id; running doJob changes nothing.
/// </summary>
public class PacketBankWebMoneyPurchase : Packet {
	public string purse;
	public int priceId;

	public PacketBankWebMoneyPurchase() {}

	public PacketBankWebMoneyPurchase(string purse, int priceId) {
		this.purse = purse;
		this.priceId = priceId;
	}

	public override void doJob(PacketContext context) {
	}
}
