/*
 * Keeps pooled MonoBehaviour items of type T. CreateItem either dequeues a parked instance of the
 * requested PrefabType or instantiates the prefab from PrefabAccess, and Destroy or DestroyAll
 * park active items back into per-type queues. Every live item sits in ActiveArray, and every item
 * ever instantiated stays in _items under its id, so GetById still finds parked items. Items
 * return to the pool through IPooling.DestroyItem, which PoolingItemBase.DestroyItem calls on the
 * pool that ran BeginItem on them. SetParent and SubscribeOnBegin affect only items instantiated
 * after they are called.
 */
using System;
using System.Collections.Generic;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.Game.Core.Pooling.Base
{
    public class PoolingBase<T> : IPooling where T : PoolingItemBase
    {
        Transform _parent;
        Action<Transform> _onItemParentChanged;
        /// <summary>
        /// Parked items per prefab type. CreateItem makes a type's queue the first time that type
        /// is requested, and Destroy relies on this when it indexes the dictionary.
        /// </summary>
        Dictionary<PrefabType, Queue<T>> _destroyedQueues = new Dictionary<PrefabType, Queue<T>>();
        /// <summary>
        /// Ids start at 1 because _itemId is incremented before use. Entries are never removed,
        /// including for parked items.
        /// </summary>
        Dictionary<int, T> _items = new Dictionary<int, T>();
 
        /// <summary>
        /// Active items in creation order, read by GetRandomItem and IsPoolEmpty.
        /// </summary>
        public List<T> ActiveArray = new List<T>();

        int _itemId;
        private Action<T> _onCreate;
        private Action<T> _onBegin;
 
        public PoolingBase()
        {
        }

        public T GetById(int id)
        {
            T item = null;
            _items.TryGetValue(id, out item);

            return item;
        }

        /// <summary>
        /// Precondition: ActiveArray must not be empty. The int overload of Random.Range excludes
        /// its max, so with 3 items it yields 0, 1 or 2; with none, indexing element 0 throws.
        /// </summary>
        public T GetRandomItem()
        {
            return ActiveArray[UnityEngine.Random.Range(0, ActiveArray.Count)];
        }

        /// <summary>
        /// Keeps only the last callback given. It runs once per instantiated item, before
        /// OnCreateItem.
        /// </summary>
        public void SubscribeOnBegin(Action<T> onBegin)
        {
            _onBegin = onBegin;
        }

        /// <summary>
        /// Keeps only the last callback given. It runs on every CreateItem, for new and reused
        /// items alike, after OnCreateItem.
        /// </summary>
        public void SubscribeOnCreate(Action<T> onCreate)
        {
            _onCreate = onCreate;
        }

        /// <summary>
        /// Without a callback, each newly instantiated child gets its local scale, position and
        /// rotation reset.
        /// </summary>
        public void SetParent(Transform parent, Action<Transform> onItemParentChanged = null)
        {
            _parent = parent;
            _onItemParentChanged = onItemParentChanged;

            if (_onItemParentChanged == null)
            {
                _onItemParentChanged = OnItemParentChanged;
            }
        }

        public virtual bool IsPoolEmpty()
        {
            return ActiveArray.Count == 0;
        }

        protected T CreateItem(PrefabType value)
        {
            Queue<T> queue;
            if (_destroyedQueues.TryGetValue(value, out queue) == false)
            {
                queue = new Queue<T>();
                _destroyedQueues.Add(value, queue);
            }
 
            // A new instance is made only when no parked one of this type exists. The id,
            // PrefabType, BeginItem and _onBegin steps therefore happen once per instance.
            if (queue.Count == 0)
            {
                T item;
                if (_parent == null)
                {
                    item = UnityEngine.Object.Instantiate(PrefabAccess.Instance.GetPrefab(value)).GetComponent<T>();
                }
                else
                {
                    Transform tr = UnityEngine.Object.Instantiate(PrefabAccess.Instance.GetPrefab(value)).transform;
                    // SetParent keeps the world position by default, so the callback runs
                    // afterwards to settle the local transform.
                    tr.SetParent(_parent);

                    if (_onItemParentChanged != null)
                    {
                        _onItemParentChanged(tr);

                    }

                    item = tr.GetComponent<T>();
                }
         
                _itemId++;
                _items.Add(_itemId, item);
                item.Id = _itemId;
                item.PrefabType = value;
                item.BeginItem(this);

                if (_onBegin != null)
                {
                    _onBegin(item);
                }

                item.OnCreateItem();

                if (_onCreate != null)
                {
                    _onCreate(item);
                }

                ActiveArray.Add(item);
 
                return item;
            }
            // On the reused path the item keeps its old Id and PrefabType, and only OnCreateItem
            // and _onCreate run again.
            T destroyedItem = queue.Dequeue();
            ActiveArray.Add(destroyedItem);
            destroyedItem.OnCreateItem();

            if (_onCreate != null)
            {
                _onCreate(destroyedItem);
            }
            return destroyedItem;
        }
 
        public virtual void DestroyAll()
        {
            // Parks every active item, then clears the list once. Each item's queue exists because
            // CreateItem made it.
            for (int i = 0; i < ActiveArray.Count; i++)
            {
                T item = ActiveArray[i];
                _destroyedQueues[item.PrefabType].Enqueue(item);
                item.OnDestroyItem();
            }
            ActiveArray.Clear();
        }
        
        public void Destroy(T item)
        {
            // Remove returns false for an item that is not active, so a second Destroy of the same
            // item does not enqueue it twice.
            if (ActiveArray.Remove(item))
            {
                _destroyedQueues[item.PrefabType].Enqueue(item);
                item.OnDestroyItem();
            }
        }

        /// <summary>
        /// Entry point for PoolingItemBase.DestroyItem. The cast throws InvalidCastException if the
        /// item is not a T.
        /// </summary>
        void IPooling.DestroyItem(PoolingItemBase item)
        {
            Destroy((T)item);
        }
    
        private void OnItemParentChanged(Transform itemTr)
        {
            itemTr.localScale = Vector3.one;
            itemTr.localPosition = Vector3.zero;
            itemTr.localRotation = Quaternion.identity;
        }
    }
}
