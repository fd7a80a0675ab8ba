/*
 * Keeps one static registry of live balls, indexed by their Id, and a pool of deactivated balls
 * kept for reuse. Create takes a pooled or newly instantiated ball, places it in the next free
 * slot found by GetNextId, and raises Count; GameCount also rises when the ball starts in Game
 * state. RemoveBall empties the slot, deactivates the ball and pushes it onto the pool. The query
 * methods scan the whole array for freeze, special-ball and type-id state. SerializeTo and
 * Deserialize move the set to and from SaveGameInfo and keep the id cursor in ObscuredPrefs.
 */
using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Contracts
{
    public static class BallCollection
    {
        /// <summary>
        /// Capacity of Balls; BallStack and IdenityCollection size their buffers from it too.
        /// </summary>
        public const int MaxBallCount = 1000;

        /// <summary>
        /// Number of registered balls: Create adds one, RemoveBall subtracts one, RenderAllAsDead
        /// zeroes it and Deserialize restores it. GetRandomBall uses it as the exclusive upper
        /// bound of its position draw.
        /// </summary>
        public static int Count;
        /// <summary>
        /// Create and AppendGameCount raise this; RemoveBall lowers it for balls in Game or Dead
        /// state.
        /// </summary>
        public static int GameCount;
        public static bool IsFreeze;
        /// <summary>
        /// Slot array indexed by Ball.Id; a null entry means the slot is free.
        /// </summary>
        public static Ball[] Balls = new Ball[MaxBallCount];

        /// <summary>
        /// Shared buffer of seven flags, one per type id below 7. GetGameTypes rebuilds and returns
        /// this same array, so callers holding it see later rebuilds.
        /// </summary>
        private static bool[] _typesExists = new bool[7];
        /// <summary>
        /// Counts NextInit warm-up calls; warm-up stops after 40.
        /// </summary>
        private static int _initCount = 0;

        /// <summary>
        /// Pool of deactivated balls, used last-in-first-out by InstanceBall.
        /// </summary>
        private static List<Ball> _deadBalls = new List<Ball>();
        private static GameObject _ballPrefub;
        private static bool _isInited;

        /// <summary>
        /// Id handed out last; the next search starts one slot after it, so ids are handed out in
        /// round-robin order before freed slots are reused.
        /// </summary>
        private static int _curentId = 0;

        /// <summary>
        /// Advances the cursor by one, wrapping to 0 at MaxBallCount. It scans from there to the
        /// end and then from 0 up to the cursor, and returns the first null slot, storing it as the
        /// new cursor. Example: cursor 998 with slot 999 taken and slot 0 free gives cursor 999;
        /// the first loop finds nothing and the second returns 0. When every slot is occupied it
        /// logs and returns -1.
        /// </summary>
        private static int GetNextId()
        {
            _curentId++;
            if (_curentId >= MaxBallCount)
                _curentId = 0;

            for (int i = _curentId; i < MaxBallCount; i++)
            {
                if (Balls[i] == null)
                {
                    _curentId = i;
                    return i;
                }
            }

            for (int i = 0; i < _curentId; i++)
            {
                if (Balls[i] == null)
                {
                    _curentId = i;
                    return i;
                }
            }

            Debug.Log("Это невозможно");
            return -1;
        }

        /// <summary>
        /// Returns the index-th non-null ball in slot order, counting from 0, not the ball whose Id
        /// is index. Example: slots 1=A and 3=B, index 1 gives B; it returns null when fewer balls
        /// exist.
        /// </summary>
        private static Ball GetBall(int index)
        {
            int found = 0;
            for (int i = 0; i < Balls.Length; i++)
            {
                Ball ball = Balls[i];
                if (ball != null)
                {
                    if (found == index)
                    {
                        return ball;
                    }
                    found++;
                }
            }
            return null;
        }

        /// <summary>
        /// Renders current balls as dead and zeroes the counters. It then restores the id cursor
        /// and refills slots from the saved balls, writing each at the Id it holds after
        /// ball.Deserialize runs. The slots are written directly by Id, not through GetNextId.
        /// </summary>
        public static void Deserialize(SaveGameInfo info, Transform parent, int ballSize)
        {
            BallCollection.RenderAllAsDead();
            // The cursor only affects later Create calls; the key matches the one SerializeTo
            // writes.
            BallCollection._curentId = ObscuredPrefs.GetInt("CurrentBallId", 0);
            for (int i = 0; i < info.Balls.Count; i++)
            {
                BallInfo ballInfo = info.Balls[i];
                Ball ball = BallCollection.InstanceBall(true);
                ball.Deserialize(parent, ballInfo, ballSize);
                BallCollection.Balls[ball.Id] = ball;
            }
            // InstanceBall does not touch the counters, so they are taken from the save.
            BallCollection.Count = info.Count;
            BallCollection.GameCount = info.GameCount;
            BallCollection.IsFreeze = false;
        }

        /// <summary>
        /// Writes the id cursor to ObscuredPrefs at once, apart from info. It copies the type flags
        /// as GetGameTypes last computed them; they are not recomputed here. It then serializes
        /// every non-null slot in slot order.
        /// </summary>
        public static void SerializeTo(SaveGameInfo info)
        {
            ObscuredPrefs.SetInt("CurrentBallId", _curentId);
            ObscuredPrefs.Save();
            // A copy, so later GetGameTypes rebuilds do not change the saved flags.
            info.TypesExists = new List<bool>(BallCollection._typesExists);
            info.Count = BallCollection.Count;
            info.GameCount = BallCollection.GameCount;
            List<BallInfo> list = new List<BallInfo>();
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null)
                {
                    list.Add(ball.Serialize());
                }
            }
            info.Balls = list;
        }

        /// <summary>
        /// Sets the global flag, but only balls in Game state get the per-ball freeze call.
        /// </summary>
        public static void SetFreeze(bool isFreeze)
        {
            BallCollection.IsFreeze = isFreeze;
            int i = 0;
            while (i < BallCollection.Balls.Length)
            {
                if (BallCollection.Balls[i] != null && BallCollection.Balls[i].State == BallState.Game)
                {
                    BallCollection.Balls[i].SetFreeze(isFreeze);
                }
                i++;
            }
        }

        /// <summary>
        /// Returns the Dead-state ball with the latest UpdatedTime, or null if there is none. The
        /// comparison is strict, so on a tie the earlier slot wins.
        /// </summary>
        public static Ball GetMaxUpdateTime()
        {
            DateTime maxTime = DateTime.MinValue;
            Ball result = null;
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null && ball.State == BallState.Dead && ball.UpdatedTime > maxTime)
                {
                    result = ball;
                    maxTime = ball.UpdatedTime;
                }
            }
            return result;
        }

        /// <summary>
        /// Marks each non-kinematic ball whose SpecState is not Simple as Dead. It changes state
        /// only: slots, Count and GameCount stay as they are.
        /// </summary>
        public static void AppendAllSpecBallsToDestroy()
        {
            int i = 0;
            while (i < BallCollection.Balls.Length)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && !ball.IsKinematic)
                {
                    ball.State = BallState.Dead;
                }
                i++;
            }
        }

        /// <summary>
        /// Zeroes both counters but leaves the Balls slots and the pool as they are.
        /// </summary>
        public static void RenderAllAsDead()
        {
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null)
                {
                    ball.Joints.RenderAsDead(ball.SpecState, true);
                }
            }
            BallCollection.Count = 0;
            BallCollection.GameCount = 0;
        }

        /// <summary>
        /// True when any non-kinematic ball has a SpecState other than Simple or Multy.
        /// </summary>
        public static bool HasSpecBalls()
        {
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && ball.SpecState != SpecState.Multy && !ball.IsKinematic)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same SpecState filter as HasSpecBalls but also includes kinematic balls. It
        /// calls CheckState on each match and plays the tick sound once if there was any match.
        /// </summary>
        public static void SpecBallCheck()
        {
            bool hasSpecBalls = false;
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                Ball ball = BallCollection.Balls[i];
                if (ball != null && ball.SpecState != SpecState.Simple && ball.SpecState != SpecState.Multy)
                {
                    BallCollection.Balls[i].CheckState();
                    hasSpecBalls = true;
                }
            }
            if (hasSpecBalls)
            {
                AudioAccess.PlaySound(SoundType.BombTick, false);
            }
        }

        /// <summary>
        /// The integer Random.Range excludes its upper bound, so this picks position 0..Count-1
        /// among non-null slots. With Count 0, Range(0,0) returns 0, which gives the first
        /// registered ball or null.
        /// </summary>
        public static Ball GetRandomBall()
        {
            return GetBall(UnityEngine.Random.Range(0, BallCollection.Count));
        }

        /// <summary>
        /// Each call before the 40th instantiates a new Dark ball, with fromDeads false, and
        /// removes it at once. After 40 calls the pool holds 40 instances. Count returns to its old
        /// value, and GameCount is unchanged because Dark is neither Game nor Dead.
        /// </summary>
        public static void NextInit()
        {
            if (_isInited)
                return;

            RemoveBall(Create(BallState.Dark, Vector3.zero, 0, false));
            _initCount++;

            _isInited = _initCount >= 40;
        }

        /// <summary>
        /// Pops a pooled ball when fromDeads is true and the pool is not empty, reactivating it and
        /// resetting its joints. Otherwise it instantiates the prefab, which is cached from
        /// BallContainer on first use, and scales its draw transform by GlobalTool.GetScale.
        /// </summary>
        private static Ball InstanceBall(bool fromDeads)
        {
            if (_ballPrefub == null)
                _ballPrefub = BallContainer.Instanse.BallPrefub;

            Ball ball = null;
            // Drops only trailing entries that compare equal to null (Unity objects destroyed
            // elsewhere do), so the pop below gets a live ball.
            while (_deadBalls.Count > 0 && _deadBalls[_deadBalls.Count - 1] == null)
            {
                _deadBalls.RemoveAt(_deadBalls.Count - 1);
            }
            
            if (fromDeads && _deadBalls.Count > 0)
            {
                ball = _deadBalls[_deadBalls.Count - 1];
                ball.gameObject.SetActive(true);
                ball.Joints.SetAsNew();
                _deadBalls.RemoveAt(_deadBalls.Count - 1);
            }
            else
            {
                ball = UnityEngine.Object.Instantiate(_ballPrefub).GetComponent<Ball>();
                ball.DrawTr.localScale = ball.DrawTr.localScale * GlobalTool.GetScale();
            }
            return ball;
        }

        /// <summary>
        /// Fills the ball before registering it: type, a fresh Id (also used as the GameObject
        /// name), state, non-kinematic and the Balls layer. Count always rises by one; GameCount
        /// rises only when the state is Game.
        /// </summary>
        public static Ball Create(BallState state, Vector3 pos, int typeId, bool fromDeads = true)
        {
            Ball ball = InstanceBall(fromDeads);
            ball.TypeId = typeId;
            ball.Id = GetNextId();
            ball.name = ball.Id.ToString();
            ball.State = state;
            ball.SetAsKinematic(false, false);
            ball.SetLayer(LayerType.Balls);
            Balls[ball.Id] = ball;
            if (ball.State == BallState.Game)
                AppendGameCount();
            Count++;
            return ball;
        }

        public static void AppendGameCount()
        {
            GameCount++;
        }

        /// <summary>
        /// GameCount is tested before the state is forced to Dead; testing afterwards would always
        /// see Dead. The ball is then reparented under the container, its local scale is reset and
        /// it is pooled.
        /// </summary>
        public static void RemoveBall(Ball ball)
        {
            if (ball.State == BallState.Game || ball.State == BallState.Dead)
                GameCount--;
                        
            Balls[ball.Id] = null;
            ball.State = BallState.Dead;
            ball.gameObject.SetActive(false);
            ball._tr.SetParent(BallContainer.Instanse._tr);
            ball._tr.localScale = Vector3.one;
            _deadBalls.Add(ball);
            Count--;
        }

        /// <summary>
        /// Returns true as soon as two registered balls, in any state, have different TypeId
        /// values. Example: types 2, 2, 5 give true at the 5; zero or one distinct type gives
        /// false.
        /// </summary>
        public static bool IsMaxTypes()
        {
            int firstTypeId = -1;
            for (int i = 0; i < Balls.Length; i++)
            {
                Ball ball = Balls[i];

                if (ball == null)
                    continue;

                if (firstTypeId == -1)
                {
                    firstTypeId = ball.TypeId;
                }
                else
                {
                    if (firstTypeId != ball.TypeId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when no flag is set, and also for an empty array.
        /// </summary>
        public static bool IsGameEmpty(bool[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads types[typeId] directly, so typeId must lie within the array.
        /// </summary>
        public static bool IsShadowTypeExistOnGame(bool[] types, int typeId)
        {
            if (types[typeId])
                return true;

            return false;
        }

        /// <summary>
        /// Clears the shared buffer and sets a flag for each Game-state ball's type id. Ids of 7 or
        /// more are skipped. It returns the shared buffer, not a copy.
        /// </summary>
        public static bool[] GetGameTypes()
        {
            for (int i = 0; i < _typesExists.Length; i++)
            {
                _typesExists[i] = false;
            }
            for (int i = 0; i < Balls.Length; i++)
            {
                Ball ball = Balls[i];
                if (ball != null && ball.State == BallState.Game)
                {
                    if (ball.TypeId < _typesExists.Length)
                        _typesExists[ball.TypeId] = true;
                }
            }
            return _typesExists;
        }

        /// <summary>
        /// Counts distinct Game-state type ids below 7, rebuilding the shared buffer as a side
        /// effect.
        /// </summary>
        public static int GetGameTypesCount()
        {
            bool[] types = GetGameTypes();
            int count = 0;
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i])
                    count++;
            }
            return count;
        }
    }
}
