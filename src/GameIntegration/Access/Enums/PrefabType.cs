/*
 * Names of prefabs, 14 in all, numbered from BonusBalloon at 0 to StarsChest at 13.
 */
namespace Assets.GameIntegration.Access.Enums
{
	public enum PrefabType
	{
		BonusBalloon,
		Chesttem,
		GiftButton,
		GotStarParticlePrefab,
		NotFoundedGridPrefab,
		NotFoundedPokemonPrefab,
		NotFoundedPrefab,
		Pointbar,
		PokemonItem,
		PokemonStockItem,
		ProgressBar,
		QuestItem,
		ShopButton,
		StarsChest
	}
}
