using System;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Enviroments
{
    /// <summary>
    /// A shuffled-bag style chance: within each window of maxPercent tries, exactly percent
    /// succeed. With 30/100, after 100 tries, 30 have come up true.
    /// </summary>
    public class RandomPercent : ISerialize
    {
        private int _percent;
        private int _goodTries;

        private int _maxPercent;
        private int _allTries;

        /// <summary>
        /// The seed given to SetSeed and the draws taken from _rnd since, so Read can rebuild the
        /// generator where it stopped.
        /// </summary>
        private int _seed;
        private int _nextCount;

        public RandomPercent()
        {
        }

        public RandomPercent(int percent)
            : this(percent, 100)
        {
        }

        Random _rnd = new Random();
        public RandomPercent(int percent, int maxPercent)
        {
            _percent = percent;
            _maxPercent = maxPercent;
            BeginNew();
        }

        public RandomPercent SetSeed(int seed)
        {
            _rnd = new Random(seed);
            _seed = seed;
            _nextCount = 0;
            return this;
        }

        private void BeginNew()
        {
            _goodTries = 0;
            _allTries = 0;
        }

        public bool IsGoodTry()
        {
            if (_percent == 0)
                return false;

            // At the end of a window, any successes still owed are paid out one per call before a
            // new window begins.
            if (_allTries >= _maxPercent)
            {
                if (_goodTries < _percent)
                {
                    _goodTries++;
                    return true;
                }
                else
                    BeginNew();
            }

            if (_goodTries >= _percent)
            {
                _allTries++;
                return false;
            }

            // The chance rises as the window runs out. With 30 owed and 10 tries left it is 1.0,
            // so the quota is always met.
            float chance = (float)(_percent - _goodTries) / (_maxPercent - _allTries);
            _allTries++;

            _nextCount++;
            if (_rnd.Next(0, _maxPercent) < chance * _maxPercent)
            {
                _goodTries++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The state saved under key if there is one, else a new seeded roll.
        /// </summary>
        public static RandomPercent ReadFromPrefs(string key, int seed, int percent, int maxPercent)
        {
            byte[] bytes = ObscuredPrefs.GetByteArray(key);
            if (bytes.Length > 0)
            {
                return SerializeHelper.DeSerializeOne<RandomPercent>(bytes);
            }
            return new RandomPercent(percent, maxPercent).SetSeed(seed);
        }

        /// <summary>
        /// Keys 0 to 5 must stay aligned with Read to keep existing saves readable.
        /// </summary>
        public void Write(IPropertyWriter writer)
        {
            writer.Write(0, _percent);
            writer.Write(1, _goodTries);
            writer.Write(2, _maxPercent);
            writer.Write(3, _allTries);
            writer.Write(4, _seed);
            writer.Write(5, _nextCount);
        }

        /// <summary>
        /// Rebuilds the seeded generator and replays its draws, so the rolls go on as before the
        /// save.
        /// </summary>
        public void Read(IPropertyReader reader)
        {
            _percent = reader.ReadInt(0);
            _goodTries = reader.ReadInt(1);
            _maxPercent = reader.ReadInt(2);
            _allTries = reader.ReadInt(3);
            _seed = reader.ReadInt(4);
            _nextCount = reader.ReadInt(5);

            _rnd = new Random(_seed);
            for (int i = 0; i < _nextCount; i++)
            {
                _rnd.Next(0, _maxPercent);
            }
        }
    }
}
