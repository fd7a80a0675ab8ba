/*
 * Contract for objects that are updated with a time value passed as a long.
 */
namespace Assets.Game.Core
{
	public interface IUpdate
	{
		void OnUpdate(long time);
	}
}
