/// <summary>
/// Forwards the clan creation result, the clan id and the error text, to the no-clan screen.
/// </summary>
public class PacketClanCreateResult : Packet {
	public int clanId;
	public string error;
	public override void doJob(PacketContext context) {
        ScreenClanNotExist.Instance.clanCreateResponse(clanId, error);
	}
}
