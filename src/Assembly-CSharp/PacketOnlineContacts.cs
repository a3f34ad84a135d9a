/*
 * Marks each contact id in the list as online in UserState. The list must not be null.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketOnlineContacts : Packet {
	
	public List<long> list;
	
	public PacketOnlineContacts() {
	}

	public override void doJob(PacketContext context) {
		foreach (long cid in list) {
			UserState.Instance.updateOnlineStatus(cid, true);
		}
	}
}
