/*
 * Drives the fight HUD for two sides: the hit bars, the name and level labels, the shield button,
 * the potion belt and the floating effect numbers. setPacketContext and setFightControl must run
 * before the other public methods, which read those references without null checks. Start stores
 * the screen size in static fields that every placement reads. showEffects stacks each side's new
 * effect panels downward under the last one shown, and each panel gets an EffectDestroyer with a
 * timeout.
 */
using System.Collections.Generic;

using UnityEngine;

public class FightGuiManager : MonoBehaviour
    {
        private EffectImageConstants effectImageConstants = new EffectImageConstants();

        /// <summary>
        /// Per-side cursors are copied from the static posYStart when this instance is built, which
        /// is 0 until a Start has run. Update moves them by EffectDestroyer.SPEED each frame and
        /// keeps them at or below posYStart.
        /// </summary>
        private float posYLeft = posYStart;
        private float posYRight = posYStart;

        public GameObject _parent;

        public GameObject vitalbarPrefab;
        public GameObject shieldPrefab;

        public GameObject slotPrefab;

        public GameObject namelabelLeftPrefab;
        public GameObject namelabelRightPrefab;
        public GameObject vitalbarLabelPrefab;
        public GameObject levelPrefab;
        public GameObject chatPrefab;
        public GameObject settingPrefab;

        public int[] sizeStart;

        public static int baseWidth;
        public static int baseHeight;
        private static float posYStart;

        private int vitalbarWidth;

        private int shieldWidth;

        private GameObject leftName;
        private GameObject rightName;

        private UILabel leftLevelLabel;
        private UILabel rightLevelLabel;

        private GameObject vitalbarLeft;
        private UISlider vitalbarSliderLeft;
        private GameObject vitalbarLabelLeft;

        private GameObject vitalbarRight;

        private UISlider vitalbarSliderRight;
        private GameObject vitalbarLabelRight;

        private GameObject shield;
        private UILabel shieldLabel;

        private FightStateManager fightStateManager;
        private PacketContext packetContext;

        private float levelBoxHeght;

        private FightControl fightControl;

        private Style labelStyle;

        private UnityEngine.GameObject lastEffectLeft;
        private UnityEngine.GameObject lastEffectRight;

        public void setPacketContext(PacketContext packetContext)
        {
            this.packetContext = packetContext;
            this.fightStateManager = packetContext.fightStateManager;
        }

        public void setFightControl(FightControl fightControl)
        {
            this.fightControl = fightControl;
            // Clearing onClick first leaves a single handler even if this runs again. The handler
            // reads fightStateManager at click time, so setPacketContext only has to run before
            // the first click.
            fightControl.shieldBtn.simpleBtn.onClick.Clear();
            EventDelegate.Add(fightControl.shieldBtn.simpleBtn.onClick, delegate()
	        {
		        fightStateManager.changeShield();
	        });
        }

        private void Start()
        {
            _parent = UnityEngine.GameObject.Find("fightPanel");
            baseWidth = ScreenUtils.screenWidth;
            baseHeight = ScreenUtils.screenHeight;


            // Integer division runs first, so a height of 721 gives -360 as the line that effects
            // start from.
            posYStart = -baseHeight / 2;

            // A bold size-30 label style in the F2CE3D color with a black outline, shared by every
            // effect number.
            labelStyle = StyleFactory.valueOf(FontManager.Instance.ChaparralPro_Bold.font, 30, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }

        /// <summary>
        /// Places the settings prefab on the right edge, with x set to half the screen width minus
        /// half its own scaled width and its top edge levelBoxHeght below the parent origin. The
        /// collider is sized to the same scaled sprite, so the whole background takes clicks.
        /// </summary>
        private void showPotsFightDetailsButton()
        {
            //add setting button
            GameObject settingPotsContainer = NGUITools.AddChild(_parent, settingPrefab);
            //redraw contents
            UISprite blackRectanInfoContainer = settingPotsContainer.transform.FindChild("SettingsBackground").GetComponent<UISprite>();
            blackRectanInfoContainer.MakePixelPerfect();
            UISpriteData atlasSpriteBlackRectPot = blackRectanInfoContainer.GetAtlasSprite();

            float xButtonSize = ScaleUtils.scaledPosition(atlasSpriteBlackRectPot.width);
            float yButtonSize = ScaleUtils.scaledPosition(atlasSpriteBlackRectPot.height);

            settingPotsContainer.transform.localPosition = new Vector3(baseWidth / 2 - xButtonSize / 2, -levelBoxHeght - (yButtonSize / 2f), settingPotsContainer.transform.localPosition.z);
            BoxCollider containerCollider = settingPotsContainer.GetComponent<BoxCollider>();
            containerCollider.size = new Vector3(xButtonSize, yButtonSize, 0);
        }


        /// <summary>
        /// Walks the belt slots, not the list. Pots past the last slot are not shown, and slots
        /// past pots.Count get the spacer sprite, no count and no tooltip.
        /// </summary>
        public void fillPots(List<PacketFightPotData> pots)
        {
	        for (int i = 0; i < fightControl.beltControl.Length; i++)
	        {
				ImageButton2Control pico = fightControl.beltControl[i];
		        bool exist = i < pots.Count;
		        NGUITools.SetActive(pico.sprite2.gameObject, true);
		        // The count label and the click action need both a pot in this slot and isCanUse;
		        // an unusable pot still shows its icon and tooltip.
		        bool haveUses = exist && pots[i].isCanUse;
		        pico.sprite2.spriteName = exist ? "a4_" + pots[i].imageName : "a2_spacer";
		        pico.sprite2.atlas = LocationSizeSetup.Instance.getAtlas(pico.sprite2.spriteName);
		        pico.sprite2.MakePixelPerfect();
		        pico.label.text = haveUses ? pots[i].count.ToString() : string.Empty;
		        pico.label.depth = 3;

		        if (exist)
		        {
			        // AddMissingComponent reuses a tooltip left by an earlier call, and assigning
			        // onShow replaces its handler rather than adding a second one.
			        UITooltipItem toolTip = NGUITools.AddMissingComponent<UITooltipItem>(pico.gameObject);
			        toolTip.text = "[F2CE3D]" + pots[i].name + "[-]\n" + FormatUtils.hyper(pots[i].properties, "7ecff4");
			        toolTip.onShow = () =>
			        {
                        // The first time a tooltip is shown, the pot hint flag is set and saved,
                        // and the help tooltip, if still present, is destroyed and its reference
                        // cleared.
                        if (!Settings.isPotHintShowed()) {
                            Settings.setPotHintShowed();
                            Settings.save();                           

                            if (Settings.isPotHintShowed() && fightControl.toolTipHelp != null) {                            
                                NGUITools.Destroy(fightControl.toolTipHelp.gameObject);
                                fightControl.toolTipHelp = null;                            
                            }
                        }
                    };

			        // This is a copy for each pass: a C# for loop shares one i, so without the
			        // copy the closure would read the final value, the belt length, and index past
			        // the slot.
			        var ii = i;
			        if (haveUses)
			        {
				        pico.button.addClickEvent(delegate()
				        {
					        Debug.Log(" click " + pots[ii].thingId);
					        // pots is captured by reference, so a click uses whatever element the
					        // list holds at that index when the click happens.
					        fightStateManager.usePot(pots[ii]);
				        });
			        }
		        }
		        else
		        {
		            UITooltipItem toolTipedit = pico.gameObject.GetComponent<UITooltipItem>();
		            if (toolTipedit != null)
		            {
			            NGUITools.Destroy(toolTipedit);
		            }			        
		        }
	        }
        }

        public void setShieldCounter(int i)
        {
            fightControl.setShieldCounter(i);
        }

        public void setHits(bool left, int hits, int hitsMax)
        {
            if (left)
            {
                // A maximum of 0 or less disables the slider and clears the label here; the
                // right-side branch below only disables its slider and leaves the label text as it
                // was.
                if (hitsMax > 0)
                {
                    fightControl.progressBarLeft.slider.enabled = true;
                    // hits * 1f forces float division: 30 of 120 gives 0.25, where integer
                    // division would give 0.
                    fightControl.progressBarLeft.slider.value = hits * 1f / hitsMax;
                    fightControl.progressBarLeft.label.text = hits + " / " + hitsMax;
                }
                else
                {
                    fightControl.progressBarLeft.slider.enabled = false;
                    fightControl.progressBarLeft.label.text = string.Empty;
                }
            }
            else
            {
                if (hitsMax > 0)
                {
                    fightControl.progressBarRight.slider.enabled = true;
                    fightControl.progressBarRight.slider.value = hits * 1f / hitsMax;
                    fightControl.progressBarRight.label.text = hits + " / " + hitsMax;
                }
                else
                {
                    fightControl.progressBarRight.slider.enabled = false;
                }
            }
        }

        public void setShieldState(bool shieldVal)
        {
            if (shieldVal)
            {
                fightControl.shieldBtn.setSprite("a2_Block-on", "a2_Block-on");
            }
            else
            {
                fightControl.shieldBtn.setSprite("a2_Block-off", "a2_Block-off");
            }
        }

        public void setName(bool left, string name , int level)
        {
            if (left)
            {
                // A null or empty name blanks both labels, so the level is shown only alongside a
                // name.
                if (name != null && name.Length > 0)
                {
                    fightControl.labelLevelLeft.text = level.ToString();
                    fightControl.labelNameLeft.text = name;
                }
                else
                {
                    fightControl.labelNameLeft.text = string.Empty;
                    fightControl.labelLevelLeft.text = string.Empty;
                }
            }
            else
            {
                if (name != null && name.Length > 0)
                {
                    fightControl.labelNameRight.text = name;
                    fightControl.labelLevelRight.text = level.ToString();
                }
                else
                {
                    fightControl.labelNameRight.text = string.Empty;
                    fightControl.labelLevelRight.text = string.Empty;
                }
            }
        }

        private void Update()
        {						
			posYLeft += EffectDestroyer.SPEED;
			posYRight += EffectDestroyer.SPEED;

			if (posYLeft > posYStart)
            {
                posYLeft = posYStart;
            }

			if (posYRight > posYStart)
            {
                posYRight = posYStart;
            }
        }


		public void showEffects(bool left, List<PacketFightEffectData> effects, int hits, int hitsMax)
		{
			// Only a hitsMax above -100 updates the bar and checks for death; at -100 or lower the
			// method shows the effects without touching the bar.
			if (hitsMax > -100) {
				setHits (left, hits, hitsMax);
				// When the left side drops to 0 hits, the kill is marked as caused by an effect
				// and the defeat animation is put first, with data {0, 0, hitsMax, 0, 0}.
				if (hits == 0 && left) {
					packetContext.fightHeroManager.setKilledByEffect (true);
					packetContext.fightHeroManager.showAnimationsFirst (new AnimationData (AnimationDataType.ANIMATION, AnimationNames.ACTION_DEFEAT, AnimationNames.ACTION_DEFEAT, 0, hitsMax), null);
				}
			}

			int x = 0;
			
			// Effects sit 10% of the screen width left or right of center, computed in integer
			// math: a width of 1280 gives -128 or 128.
			if (left) {
				x = -10 * baseWidth / 100;
			} else {
				x = 10 * baseWidth / 100;
			}

			// Grows by one per effect, so timeouts run 5, 6, 7 and onward and a batch disappears
			// one panel at a time.
			int deltaTimeout = 0;
			
			foreach (PacketFightEffectData effect in effects) {
				
				float posY = posYStart;
				// Unity reports a destroyed previous panel as equal to null, so stacking restarts
				// at posYStart once the last effect is gone.
				GameObject last = left ? lastEffectLeft : lastEffectRight;
				if(last != null)
				{				
					posY = last.transform.localPosition.y;
				
					float effectLabelHeight = 0;
					UILabel labelEffect = last.GetComponentInChildren<UILabel>();
					if(labelEffect != null)
					{
						effectLabelHeight = labelEffect.localSize.y;
					}
					
					UISprite spriteEffect  = last.GetComponentInChildren<UISprite>();
					if(spriteEffect != null)
					{
						float lastSpriteHeight = ScaleUtils.scaledPosition(spriteEffect.GetAtlasSprite().height);
						if(lastSpriteHeight > effectLabelHeight)
						{
							effectLabelHeight = lastSpriteHeight;
						}
					}
					
					// The previous panel's height is the taller of its label and its scaled atlas
					// sprite. The new position sits below that panel's center by half this height
					// plus a two-pixel gap: with the last panel at -360, a height of 40 and a
					// pixelSize of 1, this gives -382.
					posY -= effectLabelHeight / 2f + 2f * LocationSizeSetup.Instance.pixelSize;
				}
				
				// Each effect gets its own panel, registered with ScreenFight and enabled only
				// when that screen is visible.
				UIPanel effectPanel = ScreenUtils.addPanel(_parent, "effect", 0);
			
				GameObject goEffect = effectPanel.gameObject;

				EffectDestroyer effectDestroyer = goEffect.AddComponent<EffectDestroyer>();
				effectDestroyer.timeout = 5;
				
				UISprite sprite = null;
				UILabel label = null;

				float labelHeight = 0;
				float spriteHeight = 0;

				ScreenFight.Instance.addPanel(effectPanel);
				effectPanel.enabled = ScreenFight.Instance.isVisible();
				int effectDelta = 0;
				
				// A value of 0 draws no number, and values beyond ±9999 are capped as 9999+ or
				// -9999+.
				if(effect.value != 0)
				{
					string text;
					if(effect.value > 9999)
					{
						text = "9999+";
					}
					else if(effect.value < -9999)
					{
						text = "-9999+";
					}
					else
					{
						text = effect.value.ToString();
					}
					label = ScreenUtils.addLabel(goEffect, "effect", labelStyle, text, UIWidget.Pivot.Center, 4);
					// A lone label sits 5 pixels right of the panel center; if a sprite is also
					// added, both are moved back to the center below.
					label.transform.localPosition = new Vector3(5f * LocationSizeSetup.Instance.pixelSize, 0);
					labelHeight = label.localSize.y;
				}

				effectDestroyer.timeout += deltaTimeout;

				if(effect.imageId > 0)
				{
					string spriteName = effectImageConstants.getTexture(effect.imageId);						
					UISprite sp = ScreenUtils.addSprite(goEffect, "sprite", spriteName, UIWidget.Pivot.Center, 4);
					sprite = sp;
					spriteHeight = ScaleUtils.scaledPosition(sprite.height);
				}
				
				// With both present, the icon's right edge and the number's left edge meet at the
				// panel center, with the icon on the left.
				if(sprite != null && label != null)
				{
					sprite.pivot = UIWidget.Pivot.Right;
					sprite.transform.localPosition = Vector3.zero;
					label.pivot = UIWidget.Pivot.Left;
					label.transform.localPosition = Vector3.zero;
				}

				deltaTimeout ++;

				

				// The position then drops by half of this effect's own height, so centers sit half
				// of each height plus the gap apart: a 30-high effect under the example above
				// lands at -397.
				posY -= Mathf.Max(labelHeight, spriteHeight) / 2f;
				
				if(posY > posYStart)
				{
					posY = posYStart;
				}
				
				goEffect.transform.localPosition = new Vector3(x + effectDelta, posY, 0);
				
				// Remembered so that the next effect on this side stacks under this one.
				if(left)
				{
					lastEffectLeft = goEffect;
				}
				else
				{
					lastEffectRight = goEffect;
				}
			}
	    }
    }
