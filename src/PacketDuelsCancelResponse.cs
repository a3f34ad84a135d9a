/// <summary>
/// Tells the wait screen that the duels cancel has been received.
/// </summary>
public class PacketDuelsCancelResponse : Packet {
    public override void doJob(PacketContext context) {
        ScreenWait.Instance.cancelReceived();
	}
}
