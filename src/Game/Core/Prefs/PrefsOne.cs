/*
 * Persists one serialized object under a key. After the first GetValue, reads come from memory and
 * no longer touch ObscuredPrefs. ApplyValue swaps the cached object and writes it. Submit writes
 * the cached object, for changes made in place to what GetValue returned.
 */
using System;
using Assets.Game.Tools;
using Assets.GameIntegration.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Game.Core.Prefs
{
    /// <summary>
    /// Caches one serialized object after its first read. With no factory, a missing or damaged
    /// value is a fresh new T.
    /// </summary>
    public class PrefsOne<T> where T : ISerialize, new()
    {
        private string _key;
        private Func<T> _defaultCtor;
        private T _value;
        private bool _isInit;

        public PrefsOne(string key, Func<T> defaultCtor = null)
        {
            _key = key;
            _defaultCtor = defaultCtor;

            if (_defaultCtor == null)
            {
                _defaultCtor = () => new T();
            }
        }

        public T GetValue()
        {
            if (_isInit)
            {
                return _value;
            }

            var rawByteArray = ObscuredPrefs.GetByteArray(_key);
            T value;

            // A missing entry is replaced by the default, which is written at once so the key
            // exists afterwards.
            if (rawByteArray == null || rawByteArray.Length ==0)
            {
                value = _defaultCtor();
                SetValue(value);
            }
            else
            {
                try
                {
                    value = SerializeHelper.DeSerializeOne<T>(rawByteArray);
                }
                catch (Exception e)
                {
                    // The failure is reported through FirebaseTool.HandleException, and then the
                    // default overwrites the stored bytes.
                    FirebaseTool.HandleException("Hidden: " + e.Message, e.StackTrace, LogType.Exception);
                    value = _defaultCtor();
                    SetValue(value);
                }
            }

            _value = value;
            _isInit = true;
            return value;
        }


        /// <summary>
        /// Leaves _isInit unchanged, so a GetValue after an early ApplyValue reads back the bytes
        /// just written.
        /// </summary>
        public void ApplyValue(T value)
        {
            _value = value;
            Submit();
        }

        public void Submit()
        {
            SetValue(_value);
        }

        private void SetValue(T value)
        {
            var rawBytes = SerializeHelper.Serialize<T>(value);
            ObscuredPrefs.SetByteArray(_key, rawBytes);
            ObscuredPrefs.Save();
        }
    }
}
