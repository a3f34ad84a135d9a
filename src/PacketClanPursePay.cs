/// <summary>
/// Carries a gold amount to pay into the clan purse; doJob does nothing.
/// </summary>
public class PacketClanPursePay : Packet {
	public int gold;
	public PacketClanPursePay(int gold) {
		this.gold = gold;
	}
	
	public override void doJob(PacketContext context) {
	}
}
