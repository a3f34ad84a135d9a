/*
 * Queues the right hero's appearance, with shield as 0 or 1 plus its stats and armour, in the
 * second animation slot. When data is null it queues a HIDE animation instead.
 */
using System;
using UnityEngine;

public class PacketFightHeroR : Packet {
	public PacketFightHeroData data;

	public override void doJob(PacketContext context) {
		if(data != null) {
			context.fightHeroManager.showAnimations(null, new AnimationData(data.name, null, Convert.ToInt32(data.shield), data.health, data.healthMax, data.level, data.id, data.armour));
		} else {
			context.fightHeroManager.showAnimations(null, new AnimationData(AnimationDataType.HIDE));
		}
	}
}
