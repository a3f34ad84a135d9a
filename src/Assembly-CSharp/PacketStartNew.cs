/*
 * Carries one character id. Its doJob does nothing when it runs.
 */
using UnityEngine;

public class PacketStartNew : Packet {

	public int characterId;
	
	public PacketStartNew(int characterId) {
		this.characterId = characterId;
	}
	
	public override void doJob(PacketContext context) {
	}
}
