/*
 * Holds an image button's parts and switches it between a greyed, inert state and a live one.
 * disableFull turns off the collider, clears the click handlers and tints. enableFull adds a given
 * click handler and restores white at full alpha. disableOnlyUI only tints and turns off the
 * button component. setSprite updates the displayed sprite and the button's normal, pressed and
 * hover sprites, skipping whichever holder is null.
 */
using System;
using UnityEngine;

public class ImageButtonControl
{
	public GameObject gameObject;
	public UILabel label;
	public UISprite uisprite;
	public UISimpleButton button;
	public UIButton uiImageButton;
	public BoxCollider collider;

	/// <summary>
	/// The selected name serves for both the pressed and hover states.
	/// </summary>
	public void setSprite(String _spriteName, String _spriteNameSelected)
	{
		if (uisprite != null)
		{
			uisprite.spriteName = _spriteName;
		}
		if (uiImageButton != null)
		{
			uiImageButton.normalSprite = _spriteName;
			uiImageButton.pressedSprite = _spriteNameSelected;
			uiImageButton.hoverSprite = _spriteNameSelected;
		}
	}


	public void disableOnlyUI(Color color, float alpha)
	{
		this.button.enabled = false;
		this.uisprite.color = color;
		this.uisprite.alpha = alpha;
		if (this.label != null)
		{
			this.label.color = color;
			this.label.alpha = alpha;
		}
	}


	public void disableFull(Color color, float alpha)
	{
		if (this.collider != null)
		{
			this.collider.enabled = false;
		}
		this.button.clearEvents();
		this.button.enabled = false;
		this.uisprite.color = color;
		this.uisprite.alpha = alpha;
		if (this.label != null)
		{
			this.label.color = color;
			this.label.alpha = alpha;
		}
	}


	/// <summary>
	/// Adds the handler without clearing existing ones, so it is meant to follow disableFull, which
	/// removes them.
	/// </summary>
	public void enableFull(EventDelegate.Callback onClickAction)
	{
		if (this.collider != null)
		{
			this.collider.enabled = true;
		}
		EventDelegate.Add(this.button.onClick, onClickAction);
		this.button.enabled = true;
		this.uisprite.color = Color.white;
		this.uisprite.alpha = 1f;
		if (this.label != null)
		{
			this.label.color = Color.white;
			this.label.alpha = 1f;
		}
	}
}
