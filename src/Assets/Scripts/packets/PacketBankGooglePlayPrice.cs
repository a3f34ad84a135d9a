/// <summary>
/// Google Play price entry: the BankPrice fields plus a product id, a name and a money text.
/// </summary>
public class PacketBankGooglePlayPrice : BankPrice {
	public string productId;
	public string productName;
	public string gameMoneyString;
}
