/*
 * Describes one scheduled creation in DelayPooling. Reset reuses the record for a new time and
 * type, and Init is a hook run on the item once it exists.
 */
using Assets.Game.Core.Pooling.Base;
using Assets.GameIntegration.Access.Enums;

namespace Assets.Game.Core.Pooling.DataContracts
{
    public class DelayInfoBase<T> where T : PoolingItemBase
    {
        public PrefabType PrefabType;
        public long TimeToCreate;

        public virtual void Init(T item)
        {

        }
        public void Reset(long timeToCreate, PrefabType prefabType)
        {
            TimeToCreate = timeToCreate;
            PrefabType = prefabType;
        }

        public bool IsTimeToCreate(long time)
        {
            // The check is strictly later: with TimeToCreate 100, time 100 is not due but 101 is.
            return TimeToCreate < time;
        }
    }
}
