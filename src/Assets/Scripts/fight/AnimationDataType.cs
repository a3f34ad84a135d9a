/// <summary>
/// Kinds of fight animation data, numbered 0 to 5 in declared order.
/// </summary>
public enum AnimationDataType {
	EFFECTS,
	STATE,
	SHOW,
	HIDE,
	FINISH,
	ANIMATION
}
