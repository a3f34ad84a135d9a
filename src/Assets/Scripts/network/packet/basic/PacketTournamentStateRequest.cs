/*
 * Carries only a type value. Its doJob is empty, so handling it does nothing.
 */
using UnityEngine;

public class PacketTournamentStateRequest : Packet {
	public int type;
	
	public PacketTournamentStateRequest(int type) {
		this.type = type;
	}

	public override void doJob (PacketContext context)
	{
	}
}
