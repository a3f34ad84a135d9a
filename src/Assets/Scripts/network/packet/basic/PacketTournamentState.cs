/*
 * Hands its tournament items to ScreenTournamentRegistration.setTournaments.
 */
using UnityEngine;

public class PacketTournamentState : Packet {
	public PacketTournamentStateItem[] items;
	
	public PacketTournamentState() {
	}

	public override void doJob (PacketContext context)
	{
		ScreenTournamentRegistration.Instance.setTournaments(items);
	}
}
