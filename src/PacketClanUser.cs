/// <summary>
/// One clan member entry, used as ClanManager's member list items and in clan change packets. Its
/// Status is numbered HEAD 1, MASTER 2, MEMBER 3, and doJob does nothing.
/// </summary>
public class PacketClanUser : Packet {
    public enum Status {
        HEAD = 1,
        MASTER = 2,
        MEMBER = 3
    }
    public long id;
    public string name;
    public int level;
    public int experience;
    public Status status;
    public int place;
    public bool frozen;
    public bool selected;
    public int ratio;
    public bool online;
    public override void doJob(PacketContext context) {
    }
}
