using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Animation or tween event direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, matching the signs of the DisableCondition members for
		/// the same direction; Toggle is 0.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Tween disable condition.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Disable the tweener component after playing in reverse.
		/// </summary>

		DisableAfterReverse = -1,

		/// <summary>
		/// Do not disable tweener after playing.
		/// </summary>

		DoNotDisable = 0,

		/// <summary>
		/// Always disable the tweener after playing.
		/// </summary>

		DisableAfterForward = 1,
	}

	/// <summary>
	/// Enable condition specifies what happens when the tweened object receives an "enable" notification.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Do absolutely nothing. The tweened object must be in there intended place (animation will assume so).
		/// </summary>

		DoNothing = 0,

		/// <summary>
		/// Immediately enable the tweened object and play the tween from where it's left off.
		/// </summary>

		EnableThenPlay = 1,
	}

	/// <summary>
	/// Specify when to start playing the tweens.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// These members have no explicit values, so inserting one renumbers every member after it,
		/// including any already stored as an integer.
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
