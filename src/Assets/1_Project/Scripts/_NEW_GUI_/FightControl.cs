/*
 * Drives the fight screen's controls: three blow buttons, the shield button and the belt panel.
 * activate first backs out of screens until the fight screen is current. It then builds the blow
 * buttons on first use, shows them, marks the combo ring on one of them and turns on the belt and
 * shield. disactivate hides the blow buttons, greys the shield, switches the belt off and resets
 * the blow background sprite. A click on a blow button sends blow 1, 2 or 3 to the fight state
 * manager.
 */
using System;
using UnityEngine;

public class FightControl
{
	public UIPanel panel;
	public UILabel labelLevelLeft;
	public UILabel labelLevelRight;
	public UILabel labelNameLeft;
	public UILabel labelNameRight;
	public ProgressBarControl progressBarLeft;
	public ProgressBarControl progressBarRight;
	public ButtonBuilder.Button shieldBtn;
	public ImageButton2Control teamListControl;
	public UIPanel shieldPanel;
	public ImageButton2Control chatControl;
	public ImageButton2Control[] beltControl;
	public ImageButton2Control toolTipHelp;
	public UIPanel beltPanel;

	private int shieldCounter;
	/// <summary>
	/// Index 0 is the top button, 1 the centre and 2 the bottom; showRing relies on this order.
	/// </summary>
	private ImageButton3Control[] blowButtons;


	public void setBlowButtons(ImageButton3Control[] buttons)
	{
		this.blowButtons = buttons;
	}


	public void activate()
	{
		// Repeated back presses must eventually make ScreenFight current; the loop has no other
		// exit.
		while (ScreenManager.Instance.getCurrentScreen() != ScreenFight.Instance)
		{
			ScreenManager.Instance.getCurrentScreen().onBackPressed();
		}
		// Buttons are built only once, unless setBlowButtons has already supplied them.
		if (blowButtons == null)
		{
			createBlowButtons();
		}
		foreach (ImageButton3Control imageButtonControl in blowButtons)
		{
			NGUITools.SetActive(imageButtonControl.gameObject, true);
		}
		showRing();
		setBeltOn();
		setShieldState(true);
	}


	/// <summary>
	/// Turns on sprite3 only for the button whose index equals the combo ring id; an id of 1 marks
	/// the centre button, and an id outside 0 to 2 marks none.
	/// </summary>
	void showRing()
	{
		int ringId = ScreenFight.Instance.getBlowManager().getComboRingId();
		int counter = 0;
		foreach (var imageButtonControl in blowButtons)
		{
			imageButtonControl.sprite3.enabled = counter == ringId;
			counter += 1;
		}
	}


	public void setBeltOff()
	{
		beltPanel.enabled = false;
	}


	/// <summary>
	/// The belt turns on only while the fight screen is current and the fight state allows potions;
	/// otherwise it is left as it was.
	/// </summary>
	public void setBeltOn()
	{
		if (ScreenManager.Instance.getCurrentScreen() == ScreenFight.Instance && NetworkManagerAsync.instance.getPacketContext().fightStateManager.isCanUsePot)
		{
			beltPanel.enabled = true;
		}
	}


	public void disactivate()
	{
		if (blowButtons != null)
		{
			foreach (ImageButton3Control imageButtonControl in blowButtons)
			{
				NGUITools.SetActive(imageButtonControl.gameObject, false);
			}
		}
		setShieldState(false);
		setBeltOff();
		// Background 2 is the sprite the buttons are created with, so this returns them to their
		// first look.
		setBlowButtonColor(2);
	}


	/// <summary>
	/// Offsets are taken from the panel's right edge and multiplied by pixelSize. On G480 the top
	/// button sits at (-82, 65), the centre at (-64, 0) and the bottom at (-82, -65). Other sizes
	/// use -96, -100 and -76.
	/// </summary>
	void createBlowButtons()
	{
		GSize gSize = ScreenManager.Instance.gSize;
		int sideX, sideY, centerX;
		Vector3 selectOffset = Vector3.zero;
		if (gSize == GSize.G480)
		{
			sideX = -82;
			sideY = -65;
			centerX = -64;
			selectOffset = ScaleUtils.scaledVector(new Vector3(5f, 0f, 0f));
		}
		else
		{
			sideX = -96;
			sideY = -100;
			centerX = -76;
			selectOffset = ScaleUtils.scaledVector(new Vector3(6f, 0f, 0f));
		}

		blowButtons = new ImageButton3Control[3];
		float pixelSize = LocationSizeSetup.Instance.pixelSize;

		ImageButton3Control imageButtonControl = ScreenUtils.addImageButton3Sprite(panel.gameObject,
			 "buttonAttackTop", "a2_blow_bg_2", "a2_blow_bg_2", "a2_blow_upward",
			 Vector3.zero, "a2_select_round", selectOffset);

		// The collider is sized to sprite2's atlas dimensions rather than the widget bounds.
		imageButtonControl.fixColliderBySprite2();
		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.Right,
			 new Vector3(sideX, -sideY, 0f) * pixelSize);

		imageButtonControl.button.addClickEvent(delegate()
		{
			NetworkManagerAsync.instance.getPacketContext().fightStateManager.actionBlow(1);
		});
		blowButtons[0] = imageButtonControl;

		imageButtonControl = ScreenUtils.addImageButton3Sprite(panel.gameObject,
			 "buttonAttackCenter", "a2_blow_bg_2", "a2_blow_bg_2", "a2_blow_forward",
			 Vector3.zero, "a2_select_round", selectOffset);

		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.Right,
			 new Vector3(centerX, 0f, 0f) * pixelSize);
		imageButtonControl.fixColliderBySprite2();
		imageButtonControl.button.addClickEvent(delegate()
		{
			NetworkManagerAsync.instance.getPacketContext().fightStateManager.actionBlow(2);
		});

		blowButtons[1] = imageButtonControl;

		imageButtonControl = ScreenUtils.addImageButton3Sprite(panel.gameObject,
			 "buttonAttackBottom", "a2_blow_bg_2", "a2_blow_bg_2", "a2_blow_downward",
			 Vector3.zero, "a2_select_round", selectOffset);

		ScreenUtils.setPosition(imageButtonControl.gameObject, UIWidget.Pivot.Right,
			 new Vector3(sideX, sideY, 0f) * pixelSize);

		imageButtonControl.fixColliderBySprite2();
		imageButtonControl.button.addClickEvent(delegate()
		{
			 NetworkManagerAsync.instance.getPacketContext().fightStateManager.actionBlow(3);
		});

		blowButtons[2] = imageButtonControl;
	}


	/// <summary>
	/// The shield becomes usable only when state is true and at least one shield remains; otherwise
	/// it is half transparent with its collider off. A new counter therefore takes effect only at
	/// the next call here.
	/// </summary>
	public void setShieldState(bool state)
	{
		if (state && this.shieldCounter > 0)
		{
			this.shieldPanel.alpha = 1f;
			this.shieldBtn.target.collider.enabled = true;
			return;
		}
		this.shieldPanel.alpha = 0.5f;
		this.shieldBtn.target.collider.enabled = false;
	}


	/// <summary>
	/// Updates only the stored count and the label text; setShieldState must be called again to
	/// change clickability.
	/// </summary>
	public void setShieldCounter(int shieldCounter)
	{
		this.shieldCounter = shieldCounter;
		this.shieldBtn.label.text = shieldCounter.ToString();
	}

	/// <summary>
	/// For a color of 3 the name is "a2_blow_bg_3" for both the normal and pressed sprite. Any
	/// exception ends the loop quietly, leaving later buttons on their old sprite.
	/// </summary>
	public void setBlowButtonColor(int color)
	{
		string str = "a2_blow_bg_" + color;

		try
		{
			if (blowButtons != null)
			{
				foreach (var button in blowButtons)
				{
					button.setSprite(str);
					button.setSpritePressed(str);
				}
			}
		}
		catch (Exception)
		{
		}
	}

}
