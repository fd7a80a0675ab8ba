/*
 * Contract for a pool that takes back an item derived from PoolingItemBase.
 */
using Assets.Game.Core.Pooling.Base;

namespace Assets.Game.Core.Pooling.Base
{
	public interface IPooling
	{
		void DestroyItem(PoolingItemBase item);
	}
}
