/*
 * Quest kinds numbered 0 to 6, with Max following them as 7.
 */
namespace Assets.Game.Quests.Base.Enums
{
	public enum QuestType
	{
		RateUs,
		ShowVideo,
		QuestOfTheDay,
		Combo,
		DestroyMines,
		BombsUsed,
		ThreeStarsComplete,
		Max
	}
}
