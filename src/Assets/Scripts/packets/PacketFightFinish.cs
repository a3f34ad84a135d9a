/*
 * Queues a FINISH animation in the second slot, with winner converted to 1 or 0.
 */
using System;
using UnityEngine;  

public class PacketFightFinish : Packet {
	public bool winner;

	public override void doJob(PacketContext context) {
		Debug.Log("PacketFightFinish winneer : " + winner);
		context.fightHeroManager.showAnimations(null, new AnimationData(AnimationDataType.FINISH, Convert.ToInt32(winner)));
	}
}
