/*
 * Holds the parts of a three-sprite image button and switches how it looks and responds. disable
 * and enable act only on the collider. disableFull clears the click handlers, switches off the
 * button component and tints the sprites and label. disableOnlyUI tints the same way but keeps the
 * handlers. setSprite and setSpritePressed change the normal and pressed images.
 * fixColliderBySprite2 fits the collider to sprite2.
 */
using UnityEngine;

public class ImageButton3Control
{
	public UnityEngine.GameObject gameObject;
	public UISprite sprite;
	public UISprite sprite2;
	/// <summary>
	/// None of the disable methods changes this sprite; FightControl turns it on and off to mark
	/// the combo ring.
	/// </summary>
	public UISprite sprite3;
	public UILabel label;
	public UIImageButton imageButton;
	public UIButtonScale btnScale;
	public UnityEngine.BoxCollider collider;
	public UISimpleButton button;
	public UIPanel panel;


	public void disable()
	{
		collider.enabled = false;
	}


	public void enable()
	{
		collider.enabled = true;
	}


	public void disableFull(UnityEngine.Color color, float alpha)
	{
		// Clears the click handlers, so enabling the button again needs a new click handler.
		button.clearEvents();
		button.enabled = false;
		sprite.color = color;
		sprite.alpha = alpha;
		if (this.sprite2 != null)
		{
			this.sprite2.color = color;
			this.sprite2.alpha = alpha;
		}
		if (this.label != null)
		{
			this.label.color = color;
			this.label.alpha = alpha;
		}
	}


	public void disableOnlyUI(UnityEngine.Color color, float alpha)
	{
		button.enabled = false;
		sprite.color = color;
		sprite.alpha = alpha;
		if (this.sprite2 != null)
		{
			this.sprite2.color = color;
			this.sprite2.alpha = alpha;
		}
		if (this.label != null)
		{
			this.label.color = color;
			this.label.alpha = alpha;
		}
	}


	/// <summary>
	/// Both the displayed sprite and the normal-state sprite are set, so the next state change does
	/// not switch the image back.
	/// </summary>
	public void setSprite(string spriteName)
	{
		sprite.spriteName = spriteName;
		this.imageButton.normalSprite = spriteName;
	}


	public void setSpritePressed(string spriteName)
	{
		this.imageButton.pressedSprite = spriteName;
	}


	/// <summary>
	/// The collider takes sprite2's scaled atlas width and height with zero depth.
	/// </summary>
	public void fixColliderBySprite2()
	{
		UISpriteData atlasSprite = this.sprite2.GetAtlasSprite();
		this.collider.size = new Vector3(ScaleUtils.scaledPosition(atlasSprite.width), 
			ScaleUtils.scaledPosition(atlasSprite.height), 0f);
	}
}
