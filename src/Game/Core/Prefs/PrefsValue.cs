/*
 * Binds a PrefsValueBase to one fixed key. GetValue returns the default until SetValue or
 * AppendValue first stores a value, and the default itself is never written.
 */
using Assets.Game.Core.Prefs.Base;
using UnityEngine;

namespace Assets.Game.Core.Prefs
{
    public class PrefsValue<TValue> : PrefsValueBase<TValue> where TValue : struct
    {
        private string _key;

        public PrefsValue(string key, TValue defaultValue) : base(defaultValue)
        {
            _key = key;
        }

        
        public TValue GetValue()
        {
            return GetValue(_key);
        }

        public void AppendValue(TValue count)
        {
            AppendValue(_key, count);
        }

        public void SetValue(TValue value)
        {
            SetValue(_key, value);
        }
    }
}
