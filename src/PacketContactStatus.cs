/// <summary>
/// Updates one user's online flag in UserState.
/// </summary>
public class PacketContactStatus : Packet {
    public long id;
    public bool online;
    public override void doJob(PacketContext context) {
        UserState.Instance.updateOnlineStatus(id, online);
    }
}
