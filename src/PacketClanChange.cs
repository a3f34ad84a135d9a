/// <summary>
/// Applies one clan change to ClanManager, chosen by type. CLAN_RATIO, CLAN_PURSE and CLAN_TOTEM
/// set clan values from param; the totem is made zero-based, so param 2 gives index 1. USER_RATIO
/// sets the ratio of the first member whose id equals userId, and does nothing if Members is null
/// or no member matches. ADD adds the user object, and REMOVE removes by userId. Every other type
/// sets a member status: STATUS_HEAD and STATUS_MASTER map directly, and anything else,
/// STATUS_MEMBER included, becomes MEMBER.
/// </summary>
public class PacketClanChange : Packet {
	public Type type;
	public long userId;
	public PacketClanUser user;
	public int param;
	
	public override void doJob(PacketContext context) {
		ClanManager cm = ClanManager.Instance;
		if (type == Type.CLAN_RATIO) {
			cm.Rating = param;
		} else if (type == Type.USER_RATIO) {
			if (cm.Members != null) {
				foreach (PacketClanUser us in cm.Members) {
					if (us.id == userId) {
						us.ratio = param;
						break;
					}
				}
			}
		} else if (type == Type.ADD) {
			cm.addMember(user);
		} else if (type == Type.REMOVE) {
			cm.removeMember(userId);
		} else if (type == Type.CLAN_TOTEM) {
			cm.TotemIndex = param - 1;
		} else if (type == Type.CLAN_PURSE) {
			cm.Purse = param;
		} else {
			PacketClanUser.Status newStatus = PacketClanUser.Status.MEMBER;
			if (type == Type.STATUS_HEAD) {
				newStatus = PacketClanUser.Status.HEAD;
			} else if (type == Type.STATUS_MASTER) {
                newStatus = PacketClanUser.Status.MASTER;
			} 
			cm.setMemberStatus(userId, newStatus);
		}
	}
	public enum Type {
		STATUS_HEAD = 1,
		STATUS_MASTER = 2,
		STATUS_MEMBER = 3,
		ADD = 4,
		REMOVE = 5,
		CLAN_TOTEM = 6,
        CLAN_PURSE = 7,
        CLAN_RATIO = 8,
        USER_RATIO = 9
	}
}
