/// <summary>
/// SMS price entry: the BankPrice fields plus a country id, the number to send to and the message
/// text.
/// </summary>
public class PacketBankSmsPrice : BankPrice {
	public int countryId;
	public string smsNumber;
	public string smsText;
}
