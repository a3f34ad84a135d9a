using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// The target play direction (affects tweens and animations).
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, opposite signs.
		/// </summary>
		Reverse		= -1,
		Toggle		=  0,
		Forward		=  1,
	}

	/// <summary>
	/// The action that UITweener2 should take when it gets enabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing			= 0,
		EnableThenPlay		= 1,
		IgnoreDisabledState	= 2,
	}

	/// <summary>
	/// The action that UITweener2 should take when it finishes.
	/// </summary>
	
	public enum DisableCondition
	{
		/// <summary>
		/// Same numbers as Direction, so DisableAfterReverse equals Reverse at -1.
		/// </summary>
		DisableAfterReverse	= -1,
		DoNotDisable		=  0,
		DisableAfterForward =  1,
	}

	/// <summary>
	/// What action to take when the UITweener2 is triggered.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// Implicit values run 0 to 13; inserting shifts later ones.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
