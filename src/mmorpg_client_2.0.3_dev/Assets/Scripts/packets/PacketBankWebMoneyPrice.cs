/// <summary>
/// Price entry that adds a numeric id to the BankPrice fields.
/// </summary>
public class PacketBankWebMoneyPrice : BankPrice {
	public int id;
}
