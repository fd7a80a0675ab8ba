/*
 * Two docking sides for a currency display, with Right as the zero default.
 */
namespace Assets.Game.Enums
{
	public enum CurrencyDockingType
	{
		Right,
		Left
	}
}
