/*
 * Labels for gifts, purchases, quests and similar sources, with None as the zero default.
 */
namespace Assets.Game.Enums
{
	public enum Affilation
	{
		None,
		StartGameGift,
		StageEnd,
		ShowVideo,
		InAppPurchases,
		InAppPurchasesGift,
		Quests,
		GiftStars,
		GiftPage,
		GiftDay_0,
		GiftDay_1,
		GiftDay_2,
		GiftDay_3
	}
}
