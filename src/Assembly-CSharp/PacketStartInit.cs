/*
 * Stores the received race as the start selection screen's default race.
 */
using UnityEngine;

public class PacketStartInit : Packet {

	public int race;

	public PacketStartInit() {
	}
	
	public override void doJob(PacketContext context) {
		ScreenStartSelect.defaultRace = race;
	}
}
