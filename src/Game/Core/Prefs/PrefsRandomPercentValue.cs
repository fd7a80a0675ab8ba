/*
 * Draws percent-chance results from a RandomPercent that is read from prefs once, using the key,
 * seed, percent and max percent given. After each IsGoodTry, the object's serialized state is
 * written back under the same key it was read from and saved.
 */
using Assets.Game.Enviroments;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Core.Prefs
{
    public class PrefsRandomPercentValue
    {
        private ObscuredInt _seed;
        private ObscuredInt _percent;
        private ObscuredInt _maxPercent;

        private string _key;

        private RandomPercent _rnd;

        public PrefsRandomPercentValue(string key, int seed, int percent, int maxPercent)
        {
            _key = key;
            _seed = seed;
            _percent = percent;
            _maxPercent = maxPercent;
        }

        public bool IsGoodTry()
        {
            if (_rnd == null)
            {
                _rnd = RandomPercent.ReadFromPrefs(_key, _seed, _percent, _maxPercent);
            }

            var result = _rnd.IsGoodTry();
            ObscuredPrefs.SetByteArray(_key, SerializeHelper.Serialize(_rnd));
            ObscuredPrefs.Save();
            return result;
        }
    }
}
