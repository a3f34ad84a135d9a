/*
 * Replaces ClanManager's member list with the received list, then copies each member's online flag
 * into UserState.
 */
using System.Collections.Generic;
public class PacketClanUserList : Packet {
	public List<PacketClanUser> list;
	public override void doJob(PacketContext context) {
		ClanManager.Instance.Members = list;
        foreach (PacketClanUser clanUser in list) {
            UserState.Instance.updateOnlineStatus(clanUser.id, clanUser.online);
        }
	}
}
