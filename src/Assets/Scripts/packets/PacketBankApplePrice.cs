/// <summary>
/// Apple store price entry: the BankPrice fields plus a product id, a name and a money text.
/// </summary>
public class PacketBankApplePrice : BankPrice {
	public string productId;
	public string productName;
	public string gameMoneyString;
}
