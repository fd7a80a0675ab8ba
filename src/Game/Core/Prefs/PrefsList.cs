/*
 * Stores a list of ISerialize objects as one serialized byte array under a fixed key, with no
 * caching: each GetValue deserializes a fresh list, and each SetValue serializes and saves.
 */
using System.Collections.Generic;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Core.Prefs
{
    public class PrefsList<T>  where T : ISerialize, new()
    {
        private string _key;

        public PrefsList(string key)
        {
            _key = key;
        }

        public List<T> GetValue()
        {
            var rawByteArray = ObscuredPrefs.GetByteArray(_key);
            // A missing or empty entry yields a new empty list, which is not written back.
            if (rawByteArray == null || rawByteArray.Length ==0)
            {
                return new List<T>();
            }
            else
            {
                return SerializeHelper.DeSerialize<T>(rawByteArray);
            }
        }

        public void SetValue(List<T> values)
        {
            var rawBytes = SerializeHelper.Serialize<T>(values);
            ObscuredPrefs.SetByteArray(_key, rawBytes);
            ObscuredPrefs.Save();
        }
    }
}
