/*
 * Queues effect animations for one side. When left is true the AnimationData goes into the first
 * slot of showAnimations, otherwise into the second, and the other slot is null.
 */
using System.Collections.Generic;
using UnityEngine;  

/// <summary>
/// One effect entry, pairing an image id with a value.
/// </summary>
public class PacketFightEffectData {
	public int imageId;
	public int value;

	public PacketFightEffectData() {}

	public PacketFightEffectData(int imageId, int value) {
		this.imageId = imageId;
		this.value = value;
	}
}

public class PacketFightEffects : Packet {
	public bool left;
	public List<PacketFightEffectData> effects;

	public int hits;
	public int hitsMax;

	public override void doJob(PacketContext context) {
		if(left) {
    		context.fightHeroManager.showAnimations(new AnimationData(effects, hits, hitsMax), null);
		} else {
			context.fightHeroManager.showAnimations(null, new AnimationData(effects, hits, hitsMax));
		}
	}
}
