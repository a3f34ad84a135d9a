/*
 * Replaces the ban configuration in UserState with the received list.
 */
using System.Collections.Generic;

public class PacketBanList : Packet {
	public List<PacketBan> bans;

	public override void doJob(PacketContext context) {
		UserState.Instance.BansConfig = bans;
	}
}
