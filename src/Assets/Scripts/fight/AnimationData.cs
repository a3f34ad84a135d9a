/*
 * Carries one queued fight animation or effect event. The type tells which constructor built it
 * and so which fields are filled; the other fields stay null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationData
{
    public AnimationDataType type;
    public string animation;
    public string animationIdle;
    /// <summary>
    /// The layout depends on the constructor: {hits, hitsMax} for effects, a single value for the
    /// type-and-int form, or {shield, health, healthMax, level, id} for the animation and SHOW
    /// forms.
    /// </summary>
    public int[] data;
    public List<PacketFightEffectData> effects;
    public PacketFightState state;
    public int[] armour;

    public AnimationData(List<PacketFightEffectData> effects, int hits, int hitsMax)
    {
        type = AnimationDataType.EFFECTS;
        this.effects = effects;
        this.data = new int[]{ hits, hitsMax };
    }

    public AnimationData(int effectsImage, int hits, int hitsMax)
    {
        List<PacketFightEffectData> effects = new List<PacketFightEffectData>();
        // A lone image id is wrapped as a one-element effect list, so readers of effects handle
        // both effect constructors the same way.
        effects.Add(new PacketFightEffectData(effectsImage, 0));

        type = AnimationDataType.EFFECTS;
        this.effects = effects;
        this.data = new int[] { hits, hitsMax };
    }



    public AnimationData(PacketFightState state)
    {
        type = AnimationDataType.STATE;
        this.state = state;
    }

    public AnimationData(AnimationDataType type, int data)
    {
        this.type = type;
        this.data = new int[]{ data };
    }

    public AnimationData(AnimationDataType type)
    {
        this.type = type;
    }


	public AnimationData (AnimationDataType type, string animation, string animationIdle,
		int health, int healthMax)
	{
        this.type = type;
		this.animation = animation;
		this.animationIdle = animationIdle;
		// Zeros fill the shield, level and id slots, so index 1 and index 2 hold health and
		// healthMax, just as in the SHOW layout.
		this.data = new int[]{ 0, health, healthMax, 0, 0 };
	}
	
	public AnimationData(string animation, string animationIdle, int shield, int health,
		int healthMax, int level, int id, int[] armour)
	{
		this.type = AnimationDataType.SHOW;
		this.animation = animation;
		this.animationIdle = animationIdle;
		this.data = new int[]{ shield, health, healthMax, level, id };
		this.armour = armour;
	}
}
