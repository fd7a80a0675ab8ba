/*
 * Special ball modes with explicit values; None is 3, not 0, so Simple is the default value.
 */
namespace Assets.Game.Enums
{
	public enum SpecState
	{
		Simple = 0,
		Bomb = 1,
		Electro = 2,
		None = 3,
		Multy = 4,
		SpecBomb = 5,
		SpecElectro = 6,
		Teleport = 7
	}
}
