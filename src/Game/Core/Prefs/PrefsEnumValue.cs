/*
 * Keeps one PrefsValueBase value per member of an enum. Each value has its own ObscuredPrefs key,
 * built from a prefix, the enum type name and the member name. The public methods map an enum
 * member to its key and pass that key to the base class.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Core.Prefs.Base;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Core.Prefs
{
    public class PrefsEnumValue<TEnum, TValue> : PrefsValueBase<TValue>
        where TEnum : struct, IConvertible where TValue : struct
    {
        private string _key;

        public PrefsEnumValue(TValue defaultValue) : this(string.Empty, defaultValue)
        {
        }

        /// <summary>
        /// A null or empty key falls back to the prefix Prefs. For key Coins and an enum named
        /// Currency, member Gold maps to Coins_Currency_Gold.
        /// </summary>
        public PrefsEnumValue(string key, TValue defaultValue) : base(defaultValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                _key = $"Prefs_{typeof(TEnum).Name}";
            }
            else
            {
                _key = $"{key}_{typeof(TEnum).Name}";
            }
        }
        
        /// <summary>
        /// Lists one key per enum member, in Enum.GetValues order.
        /// </summary>
        public string[] GetAllKeys()
        {
            List<string> keys = new List<string>();
            foreach (TEnum enumValue in Enum.GetValues(typeof(TEnum)))
            {
                keys.Add(GetKey(enumValue));
            }

            return keys.ToArray();
        }
        
        /// <summary>
        /// Writes the per-member default only when that key is absent, so stored values are kept,
        /// and returns this for chaining. Unlike the constructor default, this default is saved.
        /// </summary>
        public PrefsEnumValue<TEnum, TValue> SetDefaultValue(TEnum enumValue, TValue defaultValue)
        {
            string key = GetKey(enumValue);
            
            if (ObscuredPrefs.HasKey(key) == false)
            {
                SetValue(key, defaultValue);
            }
            return this;
        }

        
        private string GetKey(TEnum enumValue)
        {
            return $"{_key}_{enumValue.ToString()}";
        }
        
        public TValue GetValue(TEnum enumValue)
        {
            return GetValue(GetKey(enumValue));
        }

        public void AppendValue(TEnum enumValue, TValue count)
        {
            AppendValue(GetKey(enumValue), count);
        }

        public void SetValue(TEnum enumValue, TValue value)
        {
            SetValue(GetKey(enumValue), value);
        }
    }
}
