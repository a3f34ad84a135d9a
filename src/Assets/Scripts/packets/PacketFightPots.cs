/*
 * Replaces the fight state's pot list, which also refills the GUI pot slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketFightPotData {
	public long thingId;
	public int pos;
	public string imageName;
	public int count;
	public string description;
	public string name;
	public string properties;
	/// <summary>
	/// Defaults to true when it is not set.
	/// </summary>
	public bool isCanUse = true;
}

public class PacketFightPots : Packet {
	public List<PacketFightPotData> pots;

	public override void doJob(PacketContext context) {
		context.fightStateManager.setPots(pots);
	}
}
