/*
 * Byte-backed ball states, numbered from Queue at 0 to Glass at 4.
 */
namespace Assets.Game.Enums
{
	public enum BallState : byte
	{
		Queue,
		Game,
		Dark,
		Dead,
		Glass
	}
}
