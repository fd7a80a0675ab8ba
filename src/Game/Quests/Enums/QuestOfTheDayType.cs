/*
 * Goal kinds for the quest of the day, with Score as 0.
 */
namespace Assets.Game.Quests.Enums
{
	public enum QuestOfTheDayType
	{
		Score,
		Balls,
		Chain
	}
}
