/*
 * Gathers the animation clip names the fight code asks for as shared read-only strings, so every
 * caller uses one spelling for each action.
 */
using UnityEngine;

public class AnimationNames {

    public static readonly string ACTION_ATTACK_1 = "attack_top";
    /// <summary>
    /// The numbering runs top, center, bottom: ATTACK_2 is the center attack and ATTACK_3 the
    /// bottom one, even though 3 is declared first.
    /// </summary>
    public static readonly string ACTION_ATTACK_3 = "attack_bottom";
    public static readonly string ACTION_ATTACK_2 = "attack_center";

	public static readonly string ACTION_SUPER_1 = "attack_super_1";
	public static readonly string ACTION_SUPER_2 = "attack_super_2";
	public static readonly string ACTION_SUPER_3 = "attack_super_3";
	public static readonly string ACTION_SUPER_4 = "attack_super_4";
	public static readonly string ACTION_SUPER_5 = "attack_super_5";
	
	
    public static readonly string ACTION_DEFEAT = "defeat";
    public static readonly string ACTION_DRINK = "drink";

    public static readonly string ACTION_DODGE = "dodge";
    public static readonly string ACTION_DODGE_SHIELD = "dodge_shield";
    public static readonly string ACTION_IDLE = "idle";
    public static readonly string ACTION_IDLE_SHIELD = "idle_shield";
    public static readonly string ACTION_REACTION = "reaction";
	
    public static readonly string ACTION_REACTION_SHIELD = "reaction_shield";
    public static readonly string ACTION_STUNNING = "stun";
    /// <summary>
    /// Both stunning names hold stun, so a stun plays the same clip with or without a shield.
    /// </summary>
    public static readonly string ACTION_STUNNING_SHIELD = "stun";
    public static readonly string ACTION_CAST_SPELL = "cast_spell";
    public static readonly string ACTION_BLOCK = "block";
	
}
