/*
 * Holds a tab's sprites, toggle and label and greys it out or restores it. disableFull stops the
 * optional press-scale effect, tints the sprite and label, and disables the toggle and its active
 * sprite. enable undoes each step, using white at full alpha.
 */
using UnityEngine;

public class TabControl
{
	public GameObject gameObject;
	public UISprite sprite;
	public UISprite activeSprite;
	public UIToggle toggle;
	public UILabel label;

	public void disableFull(Color color, float alpha)
	{
		UIButtonScale buttonScale = this.gameObject.GetComponent<UIButtonScale>();
		if (buttonScale != null)
		{
			buttonScale.enabled = false;
		}
		this.sprite.color = color;
		this.sprite.alpha = alpha;
		if (this.label != null)
		{
			this.label.color = color;
			this.label.alpha = alpha;
		}
		this.toggle.enabled = false;
		// This changes the toggle's own activeSprite, not the activeSprite field of this class.
		this.toggle.activeSprite.enabled = false;
	}


	public void enable()
	{
		UIButtonScale buttonScale = this.gameObject.GetComponent<UIButtonScale>();
		if (buttonScale != null)
		{
			buttonScale.enabled = true;
		}
		this.sprite.color = Color.white;
		this.sprite.alpha = 1f;
		if (this.label != null)
		{
			this.label.color = Color.white;
			this.label.alpha = 1f;
		}
		this.toggle.enabled = true;
		this.toggle.activeSprite.enabled = true;
	}
}
