/*
 * Byte-backed identifiers of the game's screens and dialogs, 25 in all, so the values run from
 * WinFrame at 0 to PolicyFrame at 24 and fit easily in a byte.
 */
namespace Assets.Game.Enums
{
	public enum FrameTypes : byte
	{
		WinFrame,
		LoseFrame,
		LevelsFrame,
		SplashFrame,
		GameFrame,
		LanguageFrame,
		ShopFrame,
		TutorFrame,
		PegiFrame,
		SettingsFrame,
		QuestsFrame,
		GiftsFrame,
		LoadingVideoFrame,
		TakeGiftFrame,
		HeartsLossFrame,
		LevelLockedFrame,
		PokeballsFrame,
		CurrentPokemonFrame,
		ShopPokemonFrame,
		TakeChestFrame,
		NotEnoughtCurrencyFrame,
		OpenPokemonFrame,
		CollectStarsForOpenFrame,
		ChangeStateFrame,
		PolicyFrame
	}
}
