using System;

namespace Assets.Game.Enviroments
{
    /// <summary>
    /// A shuffled-bag style chance: within each window of maxPercent tries, exactly percent
    /// succeed. With 30/100, after 100 tries, 30 have come up true.
    /// </summary>
    public class RandomPercent
    {
        private int _percent;
        private int _goodTries;

        private int _maxPercent;
        private int _allTries;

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

            if (_rnd.Next(0, _maxPercent) < chance * _maxPercent)
            {
                _goodTries++;
                return true;
            }

            return false;
        }
    }
}
