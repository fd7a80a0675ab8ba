/*
 * Pool fixed to one prefab type. Create always passes the constructor's PrefabType to CreateItem,
 * which reuses a parked instance before instantiating a new one.
 */
using Assets.Game.Core.Pooling.Base;
using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.Game.Core.Pooling
{
    public class SimpleGamePooling<T> : PoolingBase<T> where T : PoolingItemBase
    {
        private PrefabType _type;

        public SimpleGamePooling(PrefabType type)
        {
            _type = type;
        }
    
        public T Create()
        {
            return CreateItem(_type);
        }
    }
}
