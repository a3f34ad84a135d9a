/*
 * Builds a stat panel that lists the character's fight effects, one row per stat, each row a
 * sprite with its current value beside it, plus a hidden difference line per row for previewing an
 * item. Both constructors build the same rows from CharacterState.Instance and differ only in how
 * the panel is positioned. updateDiffLabels compares a candidate item's bonuses with the first
 * worn item of the same use type and shows signed, colored differences, and hideDiffLabels clears
 * them. updateFightEffects rereads CharacterState to refresh the values and, when the style row
 * was built, the style name and color.
 */
using UnityEngine;

public class FightEffectsPanel {
	
	/// <summary>
	/// Label style shared by every label the panel creates; updateStyle also copies its outline
	/// effect settings onto the style label.
	/// </summary>
	private Style fightEffectStyle;
	
	/// <summary>
	/// Set only when a constructor ran with showStyle, so updateFightEffects checks it for null
	/// before calling updateStyle.
	/// </summary>
	UILabel styleLabel;
	
	UILabel hitmaxLabel;
	
	UILabel lossesLabel;
	
	UILabel attackLabel;
	
	UILabel absorbentLabel;
	
	UILabel protectionLabel;
	
	UILabel critLabel;
	
	UILabel blockLabel;
	
	/// <summary>
	/// Difference rows, one per stat, all created hidden; showDiffLabel shows or hides each one by
	/// the sign of its value.
	/// </summary>
	EffectEL hitmaxDiffLabel;
	
	EffectEL lossesDiffLabel;
	
	EffectEL attackDiffLabel;
	
	EffectEL absorbentDiffLabel;
	
	EffectEL protectionDiffLabel;
	
	EffectEL critDiffLabel;
	
	EffectEL blockDiffLabel;
	
	/// <summary>
	/// Places the panel through ScreenUtils.setPosition with the given pivot; bgW and bgH size each
	/// difference row's line background, and offsetX shifts its label along the right side of the
	/// stat sprite.
	/// </summary>
	public FightEffectsPanel(GameObject root, Style fightEffectStyle, int panelX, int panelY, int panelW, int panelH, UIWidget.Pivot pivot, float offsetX, int lineH, int bgW, int bgH, bool showStyle, bool showBackground) {
		
		CharacterState characterState = CharacterState.Instance;
		
		this.fightEffectStyle = fightEffectStyle;

		UIPanel panel = ScreenUtils.addPanel(root, "fightEffects", -1);
		ScreenUtils.setPosition(panel.gameObject, pivot, new Vector3(panelX, panelY, 0F));

		if (showBackground) {
			ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_shop_stats_bg", panelW, panelH, UIWidget.Pivot.BottomLeft, 0);
		}
		
		// Rows go downward from 0 in steps of lineH, top to bottom: block, crit, protection,
		// absorbent, attack, losses, hitmax; with lineH 30 they sit at 0 and -30 through -180, and
		// lineY ends at -210.
		int lineY = 0;
		
		GameObject bg;
		// Each difference row is built right after its stat row at the same lineY, so its line
		// background lies under that row.
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-block", characterState.block.ToString(), lineY, out blockLabel);
		blockDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		// Range stats are shown as min..max, for example 3..7.
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-stunning", characterState.critMin + ".." + characterState.critMax, lineY, out critLabel);
		critDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-dodge", characterState.protectionMin + ".." + characterState.protectionMax, lineY, out protectionLabel);
		protectionDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-armour", characterState.absorbent.ToString(), lineY, out absorbentLabel);
		absorbentDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-accuracy", characterState.attackMin + ".." + characterState.attackMax, lineY, out attackLabel);
		attackDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-damage", characterState.lossesMin + ".." + characterState.lossesMax, lineY, out lossesLabel);
		lossesDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-health", characterState.hitmax.ToString(), lineY, out hitmaxLabel);
		hitmaxDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		// The style row is pushed down another half line, so with lineH 30 it lands at -225; its
		// value label starts at 1.5 times the caption's width.
		if (showStyle) {
			lineY -= lineH / 2;
			
			UILabel effectLabel = ScreenUtils.addLabel(panel.gameObject, "effectLabel", fightEffectStyle, Localization.Get ("style"), UIWidget.Pivot.Left, 2);
			
			effectLabel.gameObject.transform.localPosition = new Vector3(0, lineY, -1);

			styleLabel = ScreenUtils.addLabel(panel.gameObject, "diffLabel", fightEffectStyle, "", UIWidget.Pivot.Left, 2);
			styleLabel.gameObject.transform.localPosition = new Vector3(effectLabel.width * 1.5f, lineY, -1);
			
			// Fills the style label now, because it was created with empty text.
			updateStyle();
		}
	}
	
	/// <summary>
	/// Builds the same rows as the other constructor but sets the panel's local position directly
	/// instead of going through a pivot.
	/// </summary>
	public FightEffectsPanel(GameObject root, Style fightEffectStyle, int panelX, int panelY, int panelW, int panelH,  float offsetX, int lineH, int bgW, int bgH, bool showStyle, bool showBackground) {
		
		CharacterState characterState = CharacterState.Instance;
		
		this.fightEffectStyle = fightEffectStyle;

		UIPanel panel = ScreenUtils.addPanel(root, "fightEffects", -1);
		
		panel.gameObject.transform.localPosition = new Vector3 (panelX, panelY, 0);
		
		if (showBackground) {
			ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_shop_stats_bg", panelW, panelH, UIWidget.Pivot.BottomLeft, 0);
		}
		
		int lineY = 0;
		
		GameObject bg;
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-block", characterState.block.ToString(), lineY, out blockLabel);
		blockDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-stunning", characterState.critMin + ".." + characterState.critMax, lineY, out critLabel);
		critDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-dodge", characterState.protectionMin + ".." + characterState.protectionMax, lineY, out protectionLabel);
		protectionDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-armour", characterState.absorbent.ToString(), lineY, out absorbentLabel);
		absorbentDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-accuracy", characterState.attackMin + ".." + characterState.attackMax, lineY, out attackLabel);
		attackDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-damage", characterState.lossesMin + ".." + characterState.lossesMax, lineY, out lossesLabel);
		lossesDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-health", characterState.hitmax.ToString(), lineY, out hitmaxLabel);
		hitmaxDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX); lineY -= lineH;
		
		if (showStyle) {
			lineY -= lineH / 2;
			
			UILabel effectLabel = ScreenUtils.addLabel(panel.gameObject, "effectLabel", fightEffectStyle, Localization.Get ("style"), UIWidget.Pivot.Left, 2);
			
			effectLabel.gameObject.transform.localPosition = new Vector3(0, lineY, -1);

			styleLabel = ScreenUtils.addLabel(panel.gameObject, "diffLabel", fightEffectStyle, "", UIWidget.Pivot.Left, 2);
			styleLabel.gameObject.transform.localPosition = new Vector3(effectLabel.width * 1.5f, lineY, -1);
			
			updateStyle();
		}
	}
	
	/// <summary>
	/// Adds a stat row: the sprite with its bottom-left corner at (0, y) and a value label anchored
	/// to the sprite's right side; it returns the sprite so the difference row can anchor to it.
	/// </summary>
	private GameObject createFightEffect(GameObject root, string spriteName, string value, int y, out UILabel label) {
		const int BG_X = 0;
		UISprite bg = ScreenUtils.addSprite(root, "effectSprite", spriteName, UIWidget.Pivot.BottomLeft, 2);
		GameObject obj = bg.gameObject;
		obj.transform.localPosition = new Vector3(BG_X, y, -1);
		
		label = ScreenUtils.addLabel(root, "effectLabel", fightEffectStyle, value, UIWidget.Pivot.Left, 2);
		ScreenUtils.addAnchor(label.gameObject, obj, new Vector2(0.1f, 0), UIAnchor.Side.Right);
		
		return obj;
	}
	
	/// <summary>
	/// Creates an inactive child holding a sliced line background at y and a right-pivoted label
	/// anchored to the stat sprite's right side at offsetX; it stays inactive until showDiffLabel
	/// gets a non-zero value.
	/// </summary>
	private EffectEL createDiffLabel(GameObject root, GameObject go, int y, int w, int h, float offsetX) {
		GameObject effect = NGUITools.AddChild(root);
		effect.name = "effect";
		GameObject bitg = ScreenUtils.addSlicedSprite(effect, "a1_bg", "a1_shop_stats_line", w, h, UIWidget.Pivot.BottomLeft, 1).gameObject;
		bitg.transform.localPosition = new Vector3(0, y, -1);
		UILabel label = ScreenUtils.addLabel(effect, "diffLabel", fightEffectStyle, "", UIWidget.Pivot.Right, 2);
		ScreenUtils.addAnchor(label.gameObject, go, new Vector2(offsetX, 0), UIAnchor.Side.Right);
		NGUITools.SetActive(effect, false);
		return new EffectEL(effect, bitg, label);
	}
	
	public void hideDiffLabels() {
		NGUITools.SetActive(hitmaxDiffLabel.root, false);
		NGUITools.SetActive(lossesDiffLabel.root, false);
		NGUITools.SetActive(attackDiffLabel.root, false);
		NGUITools.SetActive(absorbentDiffLabel.root, false);
		NGUITools.SetActive(protectionDiffLabel.root, false);
		NGUITools.SetActive(critDiffLabel.root, false);
		NGUITools.SetActive(blockDiffLabel.root, false);
	}
	
	/// <summary>
	/// Shows what would change if the given item type were worn, measured against the first worn
	/// item with the same usesType.
	/// </summary>
	public void updateDiffLabels(PacketThingType type) {
		CharacterState characterState = CharacterState.Instance;
		
		System.Collections.Generic.List<PacketThing> list = characterState.getThingByUsesTypeWeared(type.usesType);
		// With nothing of that use type worn, the item's raw bonuses are the differences; the same
		// holds when usesType is 8 and exactly one such item is worn.
		if (list.Count == 0 || (type.usesType == 8 && list.Count == 1)) {
			showDiffLabel(hitmaxDiffLabel, type.bonusHitMax);
			showDiffLabel(lossesDiffLabel, type.bonusLosses);
			showDiffLabel(attackDiffLabel, type.bonusAttack);
			showDiffLabel(absorbentDiffLabel, type.bonusAbsorbentLosses);
			showDiffLabel(protectionDiffLabel, type.bonusProtection);
			showDiffLabel(critDiffLabel, type.bonusCriticalStunning);
			showDiffLabel(blockDiffLabel, type.bonusBlock);
		} else {
			// Otherwise each difference is candidate minus worn: an attack bonus of 12 against a
			// worn 8 shows +4 in green, and 5 against 9 shows -4 in red.
			PacketThingType wearedType = list[0].getThingType();
			showDiffLabel(hitmaxDiffLabel, type.bonusHitMax - wearedType.bonusHitMax);
			showDiffLabel(lossesDiffLabel, type.bonusLosses - wearedType.bonusLosses);
			showDiffLabel(attackDiffLabel, type.bonusAttack - wearedType.bonusAttack);
			showDiffLabel(absorbentDiffLabel, type.bonusAbsorbentLosses - wearedType.bonusAbsorbentLosses);
			showDiffLabel(protectionDiffLabel, type.bonusProtection - wearedType.bonusProtection);
			showDiffLabel(critDiffLabel, type.bonusCriticalStunning - wearedType.bonusCriticalStunning);
			showDiffLabel(blockDiffLabel, type.bonusBlock - wearedType.bonusBlock);
		}
	}
	
	/// <summary>
	/// Positive values get an explicit plus and turn green, negative ones keep their minus and turn
	/// red, and zero hides the whole row along with its line background.
	/// </summary>
	private void showDiffLabel(EffectEL el, int value) {
		UILabel label = el.label;
		if (value > 0) {
			label.text = "+" + value;
			label.color = Color.green;
			NGUITools.SetActive(el.root, true);
		} else if (value < 0) {
			label.text = value.ToString();
			label.color = Color.red;
			NGUITools.SetActive(el.root, true);
		} else {
			NGUITools.SetActive(el.root, false);
		}
	}
	
	/// <summary>
	/// Rewrites each value label from the current CharacterState in the same formats the
	/// constructors used.
	/// </summary>
	public void updateFightEffects() {
		CharacterState characterState = CharacterState.Instance;
		
		blockLabel.text = characterState.block.ToString();
		critLabel.text = characterState.critMin + ".." + characterState.critMax;
		protectionLabel.text = characterState.protectionMin + ".." + characterState.protectionMax;
		absorbentLabel.text = characterState.absorbent.ToString();
		attackLabel.text = characterState.attackMin + ".." + characterState.attackMax;
		lossesLabel.text = characterState.lossesMin + ".." + characterState.lossesMax;
		hitmaxLabel.text = characterState.hitmax.ToString();
		
		if (styleLabel != null) {
			updateStyle();
		}
	}
	
	/// <summary>
	/// Picks the style text and color: no style gives the localized none text in white, a broken
	/// style gives the localized broken text in grey, and any other style gives its own name and
	/// converted color.
	/// </summary>
	private void updateStyle() {
		string styleStr;
		Color c;
		
		CharacterState.Style style = CharacterState.Instance.getStyle();
		
		if (style == null) {
			styleStr = Localization.Get ("style_none");
			c = Color.white;
		} else {
			
			if (style.Broken) {
				styleStr = Localization.Get ("style_broken");
				c = Color.grey;
			} else {
				styleStr = style.Name;
				c = FormatUtils.toColor (style.Color);
			}
		}
		
		// A black color drops the outline effect; any other color gets the effect settings of the
		// panel's label style.
		if (Color.black == c) {
			styleLabel.effectStyle = UILabel.Effect.None;
		} else {
			styleLabel.effectStyle = fightEffectStyle.effect;
			styleLabel.effectColor = fightEffectStyle.effectColor;
			styleLabel.effectDistance = fightEffectStyle.effectDistance;
		}
		
		styleLabel.text = styleStr;
		styleLabel.color = c;
	}
	
	/// <summary>
	/// Groups a difference row's root object, its line background and its label; the root is what
	/// gets toggled to show or hide the row.
	/// </summary>
	private class EffectEL {
		
		public GameObject root;
		
		public UILabel label;
		
		public GameObject bg;
		
		public EffectEL(GameObject root, GameObject bg, UILabel label) {
			this.root = root;
			this.bg = bg;
			this.label = label;
		}
		
	}

}
