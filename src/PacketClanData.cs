/// <summary>
/// Stores the clan creation and joining rules in ClanManager: the required levels, the creation
/// price and whether the player may create or join. It then refreshes the location screen if that
/// screen is showing.
/// </summary>
public class PacketClanData : Packet {
    public int createLevel;
    public int joinLevel;
    public int createCost;    
    public bool canCreate;
    public bool canJoin;
    public override void doJob(PacketContext context) {
        ClanManager cm = ClanManager.Instance;
        cm.CreateLevel = createLevel;
        cm.JoinLevel = joinLevel;
        cm.CreatePrice = createCost;
        cm.CanCreate = canCreate;
        cm.CanJoin = canJoin;
        ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
    }
}
