/*
 * Maps effect and blow image ids to texture names; the three public constants are the blow ids.
 */
using System.Collections.Generic;

public class EffectImageConstants {
	public const int IMAGE_BLOW_SUPER = 1;
	public const int IMAGE_BLOW_DODGE = 2;
	public const int IMAGE_BLOW_BLOCK = 3;

	private Dictionary<int, string> idToImageName = new Dictionary<int, string>();

	public EffectImageConstants() {
		idToImageName.Add(196, "a2_effect_losses");
		idToImageName.Add(194, "a2_effect_attack");
		idToImageName.Add(235, "a2_effect_protection");
		idToImageName.Add(198, "a2_effect_stunning");
		idToImageName.Add(195, "a2_effect_block");
		idToImageName.Add(197, "a2_effect_absorbent");
		idToImageName.Add(192, "a2_effect_hits_plus");
		idToImageName.Add(193, "a2_effect_maxhits");
		idToImageName.Add(236, "a2_effect_hits_minus");
		idToImageName.Add(237, "a2_effect_hits_toxic");
		// Id 0 maps to null, so getTexture(0) returns null instead of throwing.
		idToImageName.Add(0, null);
		idToImageName.Add(IMAGE_BLOW_SUPER, "a2_blow-super");
		idToImageName.Add(IMAGE_BLOW_DODGE, "a2_blow-dodge");
		idToImageName.Add(IMAGE_BLOW_BLOCK, "a2_blow-block");
	}

	/// <summary>
	/// Uses the dictionary indexer, so an id with no entry throws KeyNotFoundException.
	/// </summary>
	public string getTexture(int id) {
		return idToImageName[id];
	}
}
