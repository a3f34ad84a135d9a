/*
 * Shows a drink animation for one side, passing the scroll flag along.
 */
using UnityEngine;

public class PacketFightActionPotDrink : Packet {
	public bool left;
	public bool scroll;

	public override void doJob(PacketContext context) {
		context.fightHeroManager.showDrink(left, scroll);
	}
}
