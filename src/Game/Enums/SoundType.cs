namespace Assets.Game.Enums
{
	/// <summary>
	/// Star_0 to Star_2 and GlassCrash_01 to GlassCrash_03 are consecutive, so an offset from the
	/// first works.
	/// </summary>
	public enum SoundType
	{
		Combo,
		Hit,
		Splash,
		Boom,
		BombBoom,
		ElectroBoom,
		BombTick,
		WallHit,
		HitEmpty,
		MechTick,
		Fon,
		Star_0,
		Star_1,
		Star_2,
		LevelComplete,
		Loss,
		Pegi3,
		QuestPointsUp,
		QuestLevelUp,
		NextFloor,
		GlassCrash_01,
		GlassCrash_02,
		GlassCrash_03,
		TimeEndLoop,
		LevelsCollectStar,
		PokemonTaked,
		ShowAchievement,
		SwitchQueue,
		SwitchQueueDisabled,
		ChestLoop,
		ChestOpened,
		CardStop,
		DialogOpen,
		DialogClose,
		GotPuzzles,
		GotFullPuzzles,
		TakeMoney,
		PokemonPuzzlesUp,
		NotFoundMoney,
		GotMoney,
		GotCristalls,
		OpenChest,
		QuestComplete,
		MagicWand,
		StarGot
	}
}
