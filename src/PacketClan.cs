/// <summary>
/// Receives the player's own clan, copies it into the shared ClanManager, then refreshes the
/// location screen if it is current. Before copying, the status switch widens the permission flags.
/// HEAD turns on assign-master, remove-member and assign-chempion. MASTER turns on assign-chempion
/// only. MEMBER and any other status keep the flags as they arrived. The switch only ever sets
/// flags to true, never false. Totem numbers are stored as zero-based indexes, so totem 3 becomes
/// TotemIndex 2 and totem 0 becomes -1.
/// </summary>
public class PacketClan : Packet {
	public int id;
    public long place;
    public int race;
	public string name;
	public int ratio;
    public int minimumRatio;
	public int purse;
	public int totem;
    public bool totemFrozen;
    public int userTotem;
    public long leaveTime;
    public bool canAssignMaster;
    public bool canAssignChempion;
    public bool canRemoveMember;
    public PacketClanUser.Status status;
    public int maxMastersCount;
    public int rent;
	public override void doJob(PacketContext context) {
           
        switch (status)
        {
            
            case PacketClanUser.Status.MASTER:
                canAssignChempion = true;
                break;
            case PacketClanUser.Status.HEAD:
                canAssignMaster = true;
                canRemoveMember = true;
                canAssignChempion = true;
                break;
        }


		ClanManager cm = ClanManager.Instance;
        cm.Id = id;
        cm.TopPlace = place;
        cm.Race = race;
        cm.Name = name;
        cm.Rating = ratio;
        cm.MinRating = minimumRatio;
		cm.Purse = purse;
        cm.Rent = rent;
        cm.TotemIndex = totem - 1;
        cm.UserTotemIndex = userTotem - 1;
        cm.TotemFrozen = totemFrozen;
        cm.LeaveServerTimestamp = leaveTime;
        cm.CanAssignMaster = canAssignMaster;
        cm.CanAssignChempion = canAssignChempion;
        cm.CanRemoveMember = canRemoveMember;
        cm.MaxMastersCount = maxMastersCount;
        cm.UserStatus = status;
        ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
	}
}
