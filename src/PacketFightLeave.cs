/// <summary>
/// Fight leave packet with an optional mode; on receipt, doJob clears UserState.InFight.
/// </summary>
public class PacketFightLeave : Packet {
    public int mode;
    public PacketFightLeave() { }
    public PacketFightLeave(int mode) {
        this.mode = mode;
    }
    public override void doJob(PacketContext context) {
        UserState.Instance.InFight = false;
	}
}
