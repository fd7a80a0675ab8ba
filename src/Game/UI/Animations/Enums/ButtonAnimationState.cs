/*
 * Button animation states, with None as the zero default, followed by Open and Close.
 */
namespace Assets.Game.UI.Animations.Enums
{
	public enum ButtonAnimationState
	{
		None,
		Open,
		Close
	}
}
