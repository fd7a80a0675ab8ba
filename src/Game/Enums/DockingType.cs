/*
 * Docking modes: None at zero, then Left, Right, Scretch and ScretchWidth.
 */
namespace Assets.Game.Enums
{
	public enum DockingType
	{
		None,
		Left,
		Right,
		Scretch,
		ScretchWidth
	}
}
