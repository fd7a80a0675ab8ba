/*
 * Byte-backed layer numbers starting at 8, so Queue is 9 and BeamCollision is 14.
 */
namespace Assets.Game.Enums
{
	public enum LayerType : byte
	{
		Balls = 8,
		Queue,
		Queued,
		Wall,
		Dead,
		WallCollision,
		BeamCollision
	}
}
