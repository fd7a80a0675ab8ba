/*
 * Leaderboard kinds; Points is the only member and has the value 0.
 */
namespace Assets.Game.Enums
{
	public enum LeaderBoardType
	{
		Points
	}
}
