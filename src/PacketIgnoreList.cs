/*
 * Replaces UserState's ignore list with the received items.
 */
using System.Collections.Generic;
public class PacketIgnoreList : Packet {
	public List<PacketIgnoreListItem> items;

	public override void doJob(PacketContext context) {
		UserState.Instance.IgnoreList = items;
	}
}
