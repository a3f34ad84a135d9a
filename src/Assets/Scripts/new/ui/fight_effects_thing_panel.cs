/*
 * Builds a stat panel for one item that lists only the bonuses that are non-zero or that differ
 * from a worn item. Each row shows the item's signed bonus and, when the worn item is valid, the
 * signed difference in green or red. Values come from two SCTAdaptor objects, one for the item
 * shown and one for the worn item, and rows with nothing to show are skipped without leaving a
 * gap. Because rows can be skipped, any label or difference-row field may stay null, and each
 * method that touches them checks first. Difference rows are created hidden and are then shown,
 * colored or hidden by updateDiffLabels and hideDiffLabels.
 */
using UnityEngine;

public class FightEffectsThingPanel {
	
	private Style fightEffectStyle;
	
	/// <summary>
	/// Created only with showStyle; it first shows the item type's style text, and updateStyle
	/// later replaces that with the character's style.
	/// </summary>
	UILabel styleLabel;
	
	/// <summary>
	/// Holds the difference label returned by createFightEffect, or null when the row was skipped
	/// or showed no difference.
	/// </summary>
	UILabel hitmaxLabel;
	
	UILabel lossesLabel;
	
	UILabel attackLabel;
	
	UILabel absorbentLabel;
	
	UILabel protectionLabel;
	
	UILabel critLabel;
	
	UILabel blockLabel;
	
	/// <summary>
	/// Null when the matching row was skipped.
	/// </summary>
	EffectEL hitmaxDiffLabel;
	
	EffectEL lossesDiffLabel;
	
	EffectEL attackDiffLabel;
	
	EffectEL absorbentDiffLabel;
	
	EffectEL protectionDiffLabel;
	
	EffectEL critDiffLabel;
	
	EffectEL blockDiffLabel;
	
	public FightEffectsThingPanel(GameObject root, Style fightEffectStyle, int panelX, int panelY, int panelW, int panelH, UIWidget.Pivot pivot, float offsetX, int lineH, int bgW, int bgH, bool showStyle, bool showBackground, SCTAdaptor adaptorCurrent, SCTAdaptor adaptorWeared) {
		
		this.fightEffectStyle = fightEffectStyle;

		UIPanel panel = ScreenUtils.addPanel(root, "fightEffects", -1);
		// Under NGUI depth ordering, depth 2 draws this panel above panels with lower depth.
		panel.depth = 2;
		
		ScreenUtils.setPosition(panel.gameObject, pivot, new Vector3(panelX, panelY, 0F));

		if (showBackground) {
			ScreenUtils.addSlicedSprite(panel.gameObject, "a1_bg", "a1_shop_stats_bg", panelW, panelH, UIWidget.Pivot.BottomLeft, 0);
		}
		
		int lineY = 0;
		
		// Negating lineH makes every lineY -= lineH below move upward, so rows stack up from the
		// style row at 0; with lineH 30 the style row sits at 0, the first stat row at 45 after
		// the half line and a full line, and the next at 75.
		lineH = -lineH;
		
		if (showStyle) {
			UILabel effectLabel = ScreenUtils.addLabel(panel.gameObject, "effectLabel", fightEffectStyle, Localization.Get ("style"), UIWidget.Pivot.Left, 2);
			
			effectLabel.gameObject.transform.localPosition = new Vector3(0, lineY, -1);

			styleLabel = ScreenUtils.addLabel(panel.gameObject, "diffLabel", fightEffectStyle, adaptorCurrent.type.style, UIWidget.Pivot.Left, 2);
			styleLabel.gameObject.transform.localPosition = new Vector3(effectLabel.width * 1.5f, lineY, -1);
			
			lineY -= lineH/2;
		}
		
		// Without the style row, the first stat row sits one line above 0.
		lineY -= lineH;
		
		GameObject bg;
		// Rows run bottom to top: hitmax, losses, attack, absorbent, protection, crit, block; the
		// worn adaptor's isValid decides whether differences are shown.
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-health", adaptorCurrent.getBonusHitMax(), lineY, out hitmaxLabel, adaptorWeared.getBonusHitMax(), adaptorWeared.isValid());
		// lineY advances only when a row was built, so a skipped stat leaves no gap.
		if (bg != null) {
			hitmaxDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}

		bg = createFightEffect(panel.gameObject, "a1_fight-effect-damage", adaptorCurrent.getBonusLosses(), lineY, out lossesLabel, adaptorWeared.getBonusLosses(), adaptorWeared.isValid());
		if (bg != null) {
			lossesDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-accuracy", adaptorCurrent.getBonusAttack(), lineY, out attackLabel, adaptorWeared.getBonusAttack(), adaptorWeared.isValid());
		if (bg != null) {
			attackDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}

		bg = createFightEffect(panel.gameObject, "a1_fight-effect-armour", adaptorCurrent.getBonusAbsorbent(), lineY, out absorbentLabel, adaptorWeared.getBonusAbsorbent(), adaptorWeared.isValid());
		if (bg != null) {
			absorbentDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}

		bg = createFightEffect(panel.gameObject, "a1_fight-effect-dodge", adaptorCurrent.getBonusProtection(), lineY, out protectionLabel, adaptorWeared.getBonusProtection(), adaptorWeared.isValid());
		if (bg != null) {	
			protectionDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}

		bg = createFightEffect(panel.gameObject, "a1_fight-effect-stunning", adaptorCurrent.getBonusCriticalStunning(), lineY, out critLabel, adaptorWeared.getBonusCriticalStunning(), adaptorWeared.isValid());
		if (bg != null) {	
			critDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}
		
		bg = createFightEffect(panel.gameObject, "a1_fight-effect-block", adaptorCurrent.getBonusBlock(), lineY, out blockLabel, adaptorWeared.getBonusBlock(), adaptorWeared.isValid());
		if (bg != null) {
			blockDiffLabel = createDiffLabel(panel.gameObject, bg, lineY, bgW, bgH, offsetX);
			lineY -= lineH;
		}
	}
	
	/// <summary>
	/// Builds a row only when value is non-zero or, with showValue2, when value minus value2 is
	/// non-zero; it returns the sprite or null and sets label to the difference label or null.
	/// </summary>
	private GameObject createFightEffect(GameObject root, string spriteName, int value, int y, out UILabel label, int value2, bool showValue2) {
		
		if (showValue2) {
			// value2 becomes the difference from the worn item: a current 5 against a worn 3 gives
			// +2.
			value2 = value-value2;
		}
		
		// A current 0 against a worn 4 still builds a row showing 0 and a red - 4, because the
		// difference is -4.
		if (value != 0 || (showValue2 && value2 != 0)) {
			UISprite bg = ScreenUtils.addSprite(root, "effectSprite", spriteName, UIWidget.Pivot.BottomLeft, 2);
			GameObject obj = bg.gameObject;
			obj.transform.localPosition = new Vector3(0, y, -1);
			
			// The bonus itself is anchored to the right of the sprite with a fixed offset of 2.
			UILabel label1 = ScreenUtils.addLabel(root, "effectLabel", fightEffectStyle, getValStr(value), UIWidget.Pivot.Right, 2);
			ScreenUtils.addAnchor(label1.gameObject, obj, new Vector2(2, 0), UIAnchor.Side.Right);
	
			if (showValue2 && value2 != 0) {
				label = ScreenUtils.addLabel(root, "effectLabel", fightEffectStyle, getValStr(value2), UIWidget.Pivot.Right, 2);
				// The difference label sits at a scaled x of 150, at the same height as the bonus
				// label.
				label.transform.localPosition = new Vector3(ScaleUtils.scaledPosition(150), label1.transform.localPosition.y, 0);
				
				if (value2 > 0) {
					label.color = Color.green;
				} else if (value2 < 0) {
					label.color = Color.red;
				}
				
			} else {
				label = null;
			}
		
			return obj;
		} else {
			label = null;
		}
		
		return null;
	}
	
	/// <summary>
	/// Formats a signed value: -4 becomes "- 4" with a space, 4 becomes "+4", and 0 stays "0".
	/// </summary>
	private string getValStr(int val) {
		if(val < 0) {
			return "- " + (-val);
		} else if(val > 0) {
			return "+" + val;
		}
		return val.ToString();
	}
	
	/// <summary>
	/// Creates a hidden difference row: a line background at y and a right-pivoted label anchored
	/// to the stat sprite at offsetX.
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
	
	/// <summary>
	/// The null checks are needed because skipped rows have no difference row.
	/// </summary>
	public void hideDiffLabels() {
		if (hitmaxDiffLabel != null) NGUITools.SetActive(hitmaxDiffLabel.root, false);
		if (lossesDiffLabel != null) NGUITools.SetActive(lossesDiffLabel.root, false);
		if (attackDiffLabel != null) NGUITools.SetActive(attackDiffLabel.root, false);
		if (absorbentDiffLabel != null) NGUITools.SetActive(absorbentDiffLabel.root, false);
		if (protectionDiffLabel != null) NGUITools.SetActive(protectionDiffLabel.root, false);
		if (critDiffLabel != null) NGUITools.SetActive(critDiffLabel.root, false);
		if (blockDiffLabel != null) NGUITools.SetActive(blockDiffLabel.root, false);
	}
	
	/// <summary>
	/// Compares the given item type's bonuses with the first worn item of the same usesType; when
	/// nothing is worn, or when usesType is 8 with exactly one item worn, the raw bonuses are used.
	/// </summary>
	public void updateDiffLabels(PacketThingType type) {
		CharacterState characterState = CharacterState.Instance;
		
		System.Collections.Generic.List<PacketThing> list = characterState.getThingByUsesTypeWeared(type.usesType);
		if (list.Count == 0 || (type.usesType == 8 && list.Count == 1)) {
			showDiffLabel(hitmaxDiffLabel, type.bonusHitMax);
			showDiffLabel(lossesDiffLabel, type.bonusLosses);
			showDiffLabel(attackDiffLabel, type.bonusAttack);
			showDiffLabel(absorbentDiffLabel, type.bonusAbsorbentLosses);
			showDiffLabel(protectionDiffLabel, type.bonusProtection);
			showDiffLabel(critDiffLabel, type.bonusCriticalStunning);
			showDiffLabel(blockDiffLabel, type.bonusBlock);
		} else {
			// Differences are candidate minus worn, so a worn item with the larger bonus gives a
			// negative, red value.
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
	/// Missing rows are ignored; positive values get a plus and turn green, negative ones turn red,
	/// and zero hides the row.
	/// </summary>
	private void showDiffLabel(EffectEL el, int value) {
		if (el == null) {
			return;
		}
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
	/// Writes CharacterState values into whichever labels exist, skipping the fields left null by
	/// skipped rows.
	/// </summary>
	public void updateFightEffects() {
		CharacterState characterState = CharacterState.Instance;
		
		if (blockLabel != null) blockLabel.text = characterState.block.ToString();
		if (critLabel != null) critLabel.text = characterState.critMin + ".." + characterState.critMax;
		if (protectionLabel != null) protectionLabel.text = characterState.protectionMin + ".." + characterState.protectionMax;
		if (absorbentLabel != null) absorbentLabel.text = characterState.absorbent.ToString();
		if (attackLabel != null) attackLabel.text = characterState.attackMin + ".." + characterState.attackMax;
		if (lossesLabel != null) lossesLabel.text = characterState.lossesMin + ".." + characterState.lossesMax;
		if (hitmaxLabel != null) hitmaxLabel.text = characterState.hitmax.ToString();
		
		if (styleLabel != null) {
			updateStyle();
		}
	}
	
	/// <summary>
	/// No style gives the localized none text in white, a broken style gives the localized broken
	/// text in grey, and any other style gives its name and converted color; black drops the
	/// outline effect.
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
	/// Groups a difference row's root, line background and label; toggling the root shows or hides
	/// the whole row.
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
