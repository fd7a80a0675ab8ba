/*
 * Schedules item creations for later game times. On first use, CreateDelay registers with
 * GameTime, and each call queues a TInfo record. OnUpdate receives the current time and turns due
 * records into pooled items. Spent records are recycled through _endDelayItems rather than
 * reallocated. _minCreateTime caches the earliest pending time so most updates return at once, and
 * OnDelayEnd fires when a creation empties the pending list.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Core.Pooling.DataContracts;
using Assets.GameIntegration.Access.Enums;
using UnityEngine;

namespace Assets.Game.Core.Pooling
{
    public class DelayPooling<T, TInfo> : PoolingBase<T>, IUpdate where T : PoolingItemBase
        where TInfo : DelayInfoBase<T>, new()
    {
        public event Action OnDelayEnd;

        /// <summary>
        /// Pending records. _endDelayItems holds spent ones ready for reuse.
        /// </summary>
        List<TInfo> _delayItems = new List<TInfo>();
        List<TInfo> _endDelayItems = new List<TInfo>();

        long _minCreateTime;
        bool _isSubscribed;
        private PrefabType _type;

        public DelayPooling(PrefabType type)
        {
            _type = type;
        }

        public override bool IsPoolEmpty()
        {
            return base.IsPoolEmpty() && _delayItems.Count == 0;
        }

        public int GetDelayCount()
        {
            return _delayItems.Count;
        }
        /// <summary>
        /// Pending records move to the reuse list without creating items or raising OnDelayEnd.
        /// </summary>
        public override void DestroyAll()
        {
            base.DestroyAll();

            for (int i = _delayItems.Count - 1; i >= 0; i--)
            {
                TInfo item = _delayItems[i];
                _delayItems.RemoveAt(i);
                _endDelayItems.Add(item);
            }

        }
        
        public TInfo CreateDelay(long createTime)
        {
            if (_isSubscribed == false)
            {
                GameTime.Subscribe(this);
                _isSubscribed = true;
            }

            // _minCreateTime starts at 0, so the first update scans the list and recomputes it.
            if (_minCreateTime > createTime)
            {
                _minCreateTime = createTime;
            }

            TInfo delayInfo;
            if (_endDelayItems.Count > 0)
            {
                int index = _endDelayItems.Count - 1;
                delayInfo = _endDelayItems[index];
                _endDelayItems.RemoveAt(index);
            }
            else
            {
                delayInfo = new TInfo();
            }
            _delayItems.Add(delayInfo);
            delayInfo.Reset(createTime, _type);

            return delayInfo;
        }

        /// <summary>
        /// Creates at most one item per call: the first due record in list order. The loop then
        /// goes on to recompute the minimum over the remaining records. Example: records at 10 and
        /// 12 with time 15 create the 10 item now and leave _minCreateTime at 12; the next call
        /// creates the 12 item.
        /// </summary>
        public void OnUpdate(long time)
        {
            if (time < _minCreateTime)
            {
                return;
            }

            _minCreateTime = long.MaxValue;

            bool createOne = false;
            bool isDelayArrayEmpty = false;
            for (int i = 0; i < _delayItems.Count; i++)
            {
                TInfo item = _delayItems[i];
                if (createOne == false && item.IsTimeToCreate(time))
                {
                    T active = CreateItem(item.PrefabType);
                    item.Init(active);

                    _delayItems.RemoveAt(i);
                    _endDelayItems.Add(item);
                    createOne = true;
                    // Steps back so the record shifted into slot i is not skipped.
                    i--;

                    if (_delayItems.Count == 0)
                    {
                        isDelayArrayEmpty = true;
                    }
                }
                else
                {
                    if (_minCreateTime > item.TimeToCreate)
                    {
                        _minCreateTime = item.TimeToCreate;
                    }
                }
            }

            if (isDelayArrayEmpty)
            {
                if (OnDelayEnd != null)
                {
                    OnDelayEnd();
                }
            }
        }
    }
}
