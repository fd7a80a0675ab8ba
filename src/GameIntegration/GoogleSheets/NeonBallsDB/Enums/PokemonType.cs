/*
 * Pokemon kinds with None at 0; the last five members, Level50 to Level1500, are the consecutive
 * values 23 to 27.
 */
namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums
{
	public enum PokemonType
	{
		None,
		LaserAim,
		FireBoom,
		BallSwitcher,
		GameTime,
		Helper,
		MultiColor,
		GiftCoins,
		ChainLightning,
		Score,
		GiftPuzzles,
		Hearts,
		GiftSapphires,
		Quests,
		GiftSpeed,
		Restore,
		StarsChestCoins,
		Combinator,
		StarsChestPuzzles,
		Demoman,
		StarsChestSaphires,
		PuzzlesPrice,
		StarsChestTime,
		Level50,
		Level100,
		Level500,
		Level1000,
		Level1500
	}
}
