/*
 * Sprite names numbered from 0; some blocks repeat the names of PokemonType and CurrencyType
 * members with a suffix added.
 */
namespace Assets.GameIntegration.Access.Enums
{
	public enum SpriteType
	{
		/// <summary>
		/// These 27 entries, through StarsChestTime_Sprite, are each a PokemonType name other than
		/// None with _Sprite appended. Their order differs from PokemonType, so casting a
		/// PokemonType to SpriteType would not pair them.
		/// </summary>
		BallSwitcher_Sprite,
		ChainLightning_Sprite,
		Combinator_Sprite,
		Demoman_Sprite,
		FireBoom_Sprite,
		GameTime_Sprite,
		GiftCoins_Sprite,
		GiftPuzzles_Sprite,
		GiftSapphires_Sprite,
		GiftSpeed_Sprite,
		Hearts_Sprite,
		Helper_Sprite,
		LaserAim_Sprite,
		MultiColor_Sprite,
		PuzzlesPrice_Sprite,
		Quests_Sprite,
		Level50_Sprite,
		Level100_Sprite,
		Level500_Sprite,
		Level1000_Sprite,
		Level1500_Sprite,
		Restore_Sprite,
		Score_Sprite,
		StarsChestCoins_Sprite,
		StarsChestPuzzles_Sprite,
		StarsChestSaphires_Sprite,
		StarsChestTime_Sprite,
		ArrowDown,
		Bomb,
		BombPack,
		Check,
		Coin_Sprite,
		Electro,
		Hearts,
		Multy,
		QuestPoint,
		/// <summary>
		/// Rune0_Sprite to Rune3_Sprite are consecutive, as Rune0 to Rune3 are in CurrencyType.
		/// </summary>
		Rune0_Sprite,
		Rune1_Sprite,
		Rune2_Sprite,
		Rune3_Sprite,
		Sapphire_Sprite,
		Star,
		BigHeart,
		Gift_1,
		Gift_2,
		Gift_3,
		Gift_4,
		MagicChest_3,
		MagicChest_disabled,
		PokemonButton,
		PokemonButtonDisabled,
		ActionBack,
		Coins1500,
		Coins3000,
		Coins9000,
		Coins15000,
		Coins19500,
		Coins100000,
		Gems100,
		Gems500,
		Gems1200,
		Gems2500,
		Gems6500,
		Gems15000,
		Lock,
		Rune0_big,
		Rune1_big,
		Rune2_big,
		Rune3_big,
		Active_0,
		Active_1,
		ActiveStar,
		LeftButton,
		Locked,
		NotActive_0,
		NotActiveStar,
		PokemonButton_32,
		PokemonButtonDisabled_32,
		SelectedLevel_1,
		TimeIcon,
		PlaySmall,
		SilverChest_3,
		SilverChest_Disabled,
		StarDisabled,
		StarEnabled,
		PokemonArea,
		Questionable
	}
}
