/*
 * Builds NGUI buttons under a parent object through two GameObject extension methods. Each method
 * fills a Button settings object and calls its draw method straight away. draw creates the child
 * object and adds a click handler, a press-scale effect, a click sound, a sprite and, if asked, a
 * label. It then adds a collider fitted to those widgets and stores each created piece back on the
 * Button. The returned Button is the handle for later greying out or sprite swaps, and those calls
 * expect draw to have run.
 */
using UnityEngine;

public static class ButtonBuilder
{
	/// <summary>
	/// Copies only the arguments both builders share and draws nothing, so any label settings must
	/// be set on the result before draw is called.
	/// </summary>
	private static Button setMainParams(GameObject parent, string name, string spriteName, Vector3 buttonPos,
		EventDelegate.Callback action, int depth, UIWidget.Pivot pivot, bool rotate)
	{
		return new Button
		{
			parent = parent,
			name = name,
			spriteName = spriteName,
			buttonPos = buttonPos,
			buttonAction = action,
			rotate = rotate,
			spritePivot = pivot,
			depth = depth
		};
	}

	public static Button setSimpleButtonParams(this GameObject parent, string name, string spriteName, Vector3 buttonPos,
		EventDelegate.Callback action, int depth = 1, UIWidget.Pivot pivot = UIWidget.Pivot.Center, bool rotate = false)
	{
		Button button = setMainParams(parent, name, spriteName, buttonPos, action, depth, pivot, rotate);
		button.draw();
		return button;
	}


	/// <summary>
	/// draw reads hasLabel, localize, style, value and labelPos once, so they are all set here
	/// before draw; lPos becomes a Vector3 with z = 0.
	/// </summary>
	public static Button setButtonWithTextParams(this GameObject parent, string name, string spriteName, Vector3 buttonPos,
		EventDelegate.Callback action, Style style, string text, Vector2 lPos, bool localize = false, int depth = 1,
		UIWidget.Pivot pivot = UIWidget.Pivot.Center, bool rotate = false)
	{
		Button button = setMainParams(parent, name, spriteName, buttonPos, action, depth, pivot, rotate);
		button.hasLabel = true;
		button.localize = localize;
		button.style = style;
		button.value = text;
		button.labelPos = lPos;
		button.draw();
		return button;
	}

	public class Button
	{
		public GameObject parent;
		public string name = "button";
		public Vector3 buttonPos = Vector3.zero;
		public EventDelegate.Callback buttonAction;
		public GameObject target;
		public UISprite sprite;
		public string spriteName;
		public UIWidget.Pivot spritePivot = UIWidget.Pivot.Center;
		public int depth;
		public Collider col;
		public bool rotate;

		private UIButtonScale buttonScale;
		public UISimpleButton simpleBtn;
		public UILabel label;
		public bool hasLabel;
		public Style style;
		/// <summary>
		/// Neither builder method sets this, so it reaches the label helpers as 0 unless a caller
		/// changes it before draw.
		/// </summary>
		public int maxLines;
		public bool localize;
		public string value = string.Empty;
		public Vector3 labelPos = Vector3.zero;


		public void draw()
		{
			// Everything below hangs off this new child of parent, and target keeps it for callers
			// that need the root object, such as to reach its collider.
			GameObject gameObject = NGUITools.AddChild(parent);
			gameObject.name = name;
			gameObject.transform.localPosition = buttonPos;
			target = gameObject;
			UISimpleButton uisimpleButton = gameObject.AddComponent<UISimpleButton>();
			EventDelegate.Add(uisimpleButton.onClick, buttonAction);
			simpleBtn = uisimpleButton;
			// The scale effect shrinks the button to 90% while pressed and keeps normal size on
			// hover.
			UIButtonScale uibuttonScale = gameObject.AddComponent<UIButtonScale>();
			uibuttonScale.tweenTarget = gameObject.transform;
			uibuttonScale.pressed = new Vector3(0.9f, 0.9f, 0.9f);
			uibuttonScale.hover = Vector3.one;
			this.buttonScale = uibuttonScale;
			ScreenUtils.addSound(gameObject, "button_click");
			// A rotated button gets the opposite pivot before the sprite is created, because
			// addSprite takes the pivot at creation; the field is overwritten, so a second draw on
			// the same Button would flip it back.
			if (this.rotate)
			{
				spritePivot = ScreenUtils.getOppositePivot(this.spritePivot);
			}
			UISprite uisprite = ScreenUtils.addSprite(gameObject, "Sprite", spriteName, spritePivot, depth);
			this.sprite = uisprite;
			// Turns the sprite half a turn around the Y axis so the rotated button shows mirrored.
			if (this.rotate)
			{
				uisprite.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
			}
			uisprite.transform.localPosition = Vector3.zero;
			if (this.hasLabel)
			{
				// The label's maximum width is the atlas sprite's width after scaling, so text
				// wraps within the button image.
				UISpriteData atlasSprite = uisprite.GetAtlasSprite();
				int labelMaxWidth = ScaleUtils.scaledPosition(atlasSprite.width);
				UILabel uilabel;
				if (this.localize)
				{
					uilabel = ScreenUtils.addLabelLocalized(gameObject, "label", style, value, UIWidget.Pivot.Center, labelMaxWidth, maxLines, 2);
				}
				else
				{
					uilabel = ScreenUtils.addLabel(gameObject, "label", style, value, UIWidget.Pivot.Center, labelMaxWidth, maxLines, 2);
				}
				this.label = uilabel;
				uilabel.transform.localPosition = this.labelPos;
			}
			// The collider is added after the sprite and label exist so it is sized to cover them;
			// col is read back as the BoxCollider it creates.
			NGUITools.AddWidgetCollider(gameObject);
			this.col = gameObject.gameObject.GetComponent<BoxCollider>();
		}


		/// <summary>
		/// Stops the press scaling, turns off the collider if there is one, removes every click
		/// handler and tints sprite and label. Reusing the button needs a new onClick handler, and
		/// buttonScale is only set once draw has run.
		/// </summary>
		public void disableFull(Color color, float alpha)
		{
			buttonScale.enabled = false;
			if (this.col != null)
			{
				this.col.enabled = false;
			}
			this.simpleBtn.onClick.Clear();
			this.sprite.color = color;
			this.sprite.alpha = alpha;
			if (this.label != null)
			{
				this.label.color = color;
				this.label.alpha = alpha;
			}
		}

		/// <summary>
		/// Changes only colour and alpha; the collider and click handlers stay active, so the
		/// button still responds to clicks.
		/// </summary>
		public void disableOnlyUI(Color color, float alpha)
		{
			sprite.color = color;
			sprite.alpha = alpha;
			if (this.label != null)
			{
				this.label.color = color;
				this.label.alpha = alpha;
			}
		}


		/// <summary>
		/// Only the first name is used; the selected sprite name is ignored.
		/// </summary>
		public void setSprite(string _spriteName, string _spriteNameSelected)
		{
			if (sprite != null)
			{
				sprite.spriteName = _spriteName;
			}
		}
	}
}
