/*
 * When run, replaces UserState's blow lists with the received list of lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketSuperBlowsList : Packet {
	public List<List<int>> blows;
	
	public PacketSuperBlowsList() {
	}

	public override void doJob(PacketContext context) {
		UserState.Instance.Blows = blows;
	}
}
