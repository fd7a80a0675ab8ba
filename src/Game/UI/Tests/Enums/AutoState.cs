/*
 * Steps of an automatic test run, from Begin at 0 to EndGame at 6.
 */
namespace Assets.Game.UI.Tests.Enums
{
	public enum AutoState
	{
		Begin,
		LaserBeamCheck,
		WaitBegin,
		Wait,
		Force,
		Turn,
		EndGame
	}
}
