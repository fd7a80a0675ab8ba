/*
 * Skill parameters with None at 0; every other name joins a prefix such as LaserAim or Level50 to
 * a suffix such as _Radius, _Time, _Percent or _Count. The order differs from PokemonType, so the
 * ordinals of the two enums do not correspond.
 */
namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums
{
	public enum PokemonSkillType
	{
		None,
		LaserAim_Reflections,
		BallSwitcher_BallCount,
		FireBoom_Radius,
		Level50_Radius,
		Hearts_Count,
		ChainLightning_BallCount,
		Helper_BallsCount,
		MultiColor_MinePercent,
		Level100_Radius,
		GiftCoins_CoinsPercent,
		Score_Additional,
		GiftPuzzles_Percent,
		GameTime_Additional,
		GiftSapphires_Percent,
		Quests_Time,
		GiftSpeed_Time,
		Level500_Radius,
		Restore_Time,
		StarsChestCoins_Percent,
		Combinator_Time,
		StarsChestPuzzles_Percent,
		Level1000_Radius,
		Demoman_Time,
		StarsChestSaphires_Percent,
		Level1500_Radius,
		PuzzlesPrice_Percent,
		StarsChestTime_Time,
		Level2000_Radius,
		Level2500_Radius
	}
}
