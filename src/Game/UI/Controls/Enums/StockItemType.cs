/*
 * Kinds of stock item; Lock is 0, so it is the default value.
 */
namespace Assets.Game.UI.Controls.Enums
{
	public enum StockItemType
	{
		Lock,
		Pokemon,
		Purchases,
		BuyCurrency
	}
}
