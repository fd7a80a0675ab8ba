/*
 * Currency kinds with None at zero; Rune0 to Rune3 are the consecutive values 1 to 4.
 */
namespace Assets.Game.Enums
{
	public enum CurrencyType
	{
		None,
		Rune0,
		Rune1,
		Rune2,
		Rune3,
		Coins,
		Sapphire,
		Hearts,
		Real,
		Bomb,
		Multy,
		Electro
	}
}
