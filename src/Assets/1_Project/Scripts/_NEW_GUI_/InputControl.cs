/// <summary>
/// Groups an input field's GameObject, NGUI input component, label and sprite.
/// </summary>
public class InputControl
{
	public UnityEngine.GameObject gameObject;
	public UIInput input;
	public UILabel label;
	public UISprite sprite;
}
