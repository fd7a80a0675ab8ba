/*
 * Contract for objects that receive a tick callback carrying a bool flag.
 */
namespace Assets.Game.Core
{
	public interface ITick
	{
		void OnTick(bool isTick);
	}
}
