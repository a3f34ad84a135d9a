/*
 * Carries a location id and its list of redirects. Its doJob does nothing when it runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketLocationTransaction : Packet {
	
	public int locationId;
	public List<LocationRedirectData> transactions;
	
	public PacketLocationTransaction() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
