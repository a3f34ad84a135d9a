/*
 * Defines a fixed set of compass arrow presets, each holding an anchor offset and a rotation
 * angle, and spawns an animated arrow sprite from one of them. point adds the arrow sprite under
 * root and rotates it around the screen's forward axis. It anchors the sprite to the centre of
 * anchorContainer at the preset offset. It then starts a 0.7-second ease-out ping-pong tween that
 * moves the offset out to 1.3 times its preset and back.
 */
using UnityEngine;

public class CompassArrow
{
	public static readonly CompassArrow QUEST = new CompassArrow(new Vector2(0.65f, 0f), -90f);
	public static readonly CompassArrow PERS = new CompassArrow(new Vector2(0.0f, -0.6f), 180f);
	public static readonly CompassArrow LEFT_LOCATION = new CompassArrow(new Vector2(0.6f, 0f), -90f);
	public static readonly CompassArrow RIGHT_LOCATION = new CompassArrow(new Vector2(-0.6f, 0f), 90f);
	public static readonly CompassArrow SOCIAL = new CompassArrow(new Vector2(0.0f, 0.8f), 0f);
	public static readonly CompassArrow HUNTER = new CompassArrow(new Vector2(0.65f, 0.4f), -55f);
	public static readonly CompassArrow DUELS = new CompassArrow(new Vector2(-0.65f, 0.4f), 55f);
	public static readonly CompassArrow HUNTER_BOT = new CompassArrow(new Vector2(0.6f, 0.37f), -55f);
	public static readonly CompassArrow SHOP_ITEM = new CompassArrow(new Vector2(-0.65f, -0.5f), 105f);

	private Vector2 offset;
	private float angle;


	/// <summary>
	/// The constructor is private, so only the static presets above exist.
	/// </summary>
	private CompassArrow(Vector2 offset, float angle)
	{
		this.offset = offset;
		this.angle = angle;
	}


	public GameObject point(GameObject root, GameObject anchorContainer)
	{
		UISprite uisprite = ScreenUtils.addSprite(root, "compas", "a1_compas-direction", UIWidget.Pivot.Center, 3);
		GameObject gameObject = uisprite.gameObject;

		gameObject.transform.localRotation = Quaternion.AngleAxis(this.angle, Vector3.forward);
		ScreenUtils.addAnchor(gameObject, anchorContainer, this.offset, UIAnchor.Side.Center, false);
		float duration = 0.7f;
		UITweener.Method method = UITweener.Method.EaseOut;
		UITweener.Style style = UITweener.Style.PingPong;
		// For QUEST the offset (0.65, 0) swings out to (0.845, 0) and back, moving the arrow
		// further along the direction it points.
		TweenOffset o = TweenOffset.Begin(gameObject, duration, Vector2.Scale(offset, new Vector2(1.3f, 1.3f)));
		o.method = method;
		o.style = style;
		return gameObject;
	}
}
