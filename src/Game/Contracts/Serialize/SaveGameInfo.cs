/*
 * Plain snapshot of a game in progress: level, camera position, saved balls as BallInfo, scores,
 * timers, the ball queue, force and switch counters, and the random generator state grouped under
 * Random.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class SaveGameInfo
    {
        public int LevelIndex;
        /// <summary>
        /// CurrentYPosition and TypesExists are the only fields with initial values, -1 and an
        /// empty list. Every other field starts at its type default.
        /// </summary>
        public float CurrentYPosition = -1f;

        #region Random

        public List<int> PrevLine;
        public List<int> PrevTypes;
        public List<RandomInfo> Randoms;

        public bool IsSeven;
        public int BlackBallsCount;
        public int MaxBlackBallsCount;
        public int MaxLineCount;
        public int LineIndex;

        #endregion

        public Vector3 CameraPosition;
        public List<BallInfo> Balls;
        public int Count;
        public int GameCount;
        public float MaxScore;
        public bool IsFromLevels;
        public int BallCount;
        public int MaxBallCount;
        public float Score;
        public int Seconds;
        public int MaxSeconds;
        public bool IsAdditionalTime;
        public List<bool> TypesExists = new List<bool>();
        public List<int> Queue;
        public int ForceMax;
        public int BallMax;
        public int ForceCount;
        public int SelectedBall;
        public bool IsBallReady;
        public int SwitchCount;
    }
}
