/// <summary>
/// Price entry that adds a numeric id to the BankPrice fields.
/// </summary>
public class PacketBankMCPrice : BankPrice {
	public int id;
}
