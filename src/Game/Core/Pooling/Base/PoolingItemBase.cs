/*
 * Base component for pooled objects. The pool calls BeginItem once per instance to bind itself,
 * then activates the GameObject on each create and deactivates it on each destroy. DestroyItem
 * hands the item back to that pool, so it needs BeginItem to have run.
 */
using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.Game.Core.Pooling.Base
{
    public class PoolingItemBase : MonoBehaviour 
    {
        [HideInInspector]
        public int Id;
        [HideInInspector]
        public PrefabType PrefabType;
        
        IPooling _pooling;
    
        public void BeginItem(IPooling pooling)
        {
            _pooling = pooling;
            OnBeginItem();
        }

        protected virtual void OnBeginItem()
        {
        }

        public virtual void OnCreateItem()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnDestroyItem()
        {
            gameObject.SetActive(false);
        }

        public void DestroyItem()
        {
            _pooling.DestroyItem(this);
        }
    }
}
