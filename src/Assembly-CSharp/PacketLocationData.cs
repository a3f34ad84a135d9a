/*
 * Carries a location's id, name and list of transition items. Its doJob does nothing with them
 * when it runs.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.Collections.Generic;


public class PacketLocationData : Packet {
	public int locationId;
	public String locationName;
	public List<PacketLocationTransactionItem> transactions;
	
	public PacketLocationData() {
	}
	
	public override void doJob(PacketContext context) {
	}
}
