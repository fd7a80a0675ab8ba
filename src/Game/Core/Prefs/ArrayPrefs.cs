/*
 * Stores a fixed-length array of a primitive value type as one byte array in ObscuredPrefs under a
 * single key. The constructor fixes the element width from the type code. GetValues reads the
 * bytes and reshapes them to exactly the default length, and SetValues copies the array back to
 * bytes and saves. Every single-element read or write goes through the whole array.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Game.Core.Prefs
{
    public class ArrayPrefs<TValue> where TValue : struct
    {
        private int _defaultLength;
        private string _key;
        private TValue _defaultValue;
        private int _size;

        public ArrayPrefs(string key, int defaultLength, TValue defaultValue = default(TValue))
        {
            _defaultLength = defaultLength;
            _key = key;
            _defaultValue = defaultValue;

            // Each width matches the in-memory size of its type, which Buffer.BlockCopy relies on.
            // Any other type code throws NotSupportedException here.
            switch (Type.GetTypeCode(typeof(TValue)))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                    _size = 1;
                    break;
                case TypeCode.Decimal:
                    _size = 16;
                    break;
                case TypeCode.Double:
                    _size = 8;
                    break;
                case TypeCode.Int16:
                    _size = 2;
                    break;
                case TypeCode.Int32:
                    _size = 4;
                    break;
                case TypeCode.Int64:
                    _size = 8;
                    break;
                case TypeCode.SByte:
                    _size = 1;
                    break;
                case TypeCode.Single:
                    _size = 4;
                    break;
                case TypeCode.UInt16:
                    _size = 2;
                    break;
                case TypeCode.UInt32:
                    _size = 4;
                    break;
                case TypeCode.UInt64:
                    _size = 8;
                    break;
                default:
                    throw new NotSupportedException(typeof(TValue).Name + " not supported");
            }
        }

        /// <summary>
        /// Fills all defaultLength entries with the default value, then saves.
        /// </summary>
        public void ResetToDefault()
        {
            var values = GetValues();
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = _defaultValue;
            }

            SetValues(values);
        }

        public TValue[] GetValues()
        {
            // Example: 5 ints give 20 bytes. A stored 12-byte array is padded to 20, giving the 3
            // stored ints followed by two zeros, and a longer array is cut to 20. The padding is
            // zero bytes, not the default value.
            int rawLength = _defaultLength * _size;
            var bytes = ObscuredPrefs.GetByteArray(_key, 0, rawLength);
            if (bytes.Length != rawLength)
            {
                byte[] newArray = new byte[rawLength];
                Array.Copy(bytes, newArray, Math.Min(bytes.Length, newArray.Length));
                bytes = newArray;
            }

            TValue[] values = new TValue[bytes.Length/_size];
            Buffer.BlockCopy(bytes, 0, values, 0, bytes.Length);

            return values;
        }

        public TValue GetValue(int index)
        {
            return GetValues()[index];
        }

        /// <summary>
        /// Reads, changes and writes back the whole array, then saves. An index outside 0 to
        /// defaultLength-1 throws.
        /// </summary>
        public void SetValue(int index, TValue value)
        {
            var values = GetValues();
            values[index] = value;
            SetValues(values);
        }

        /// <summary>
        /// Writes the array at whatever length it has; the next GetValues reshapes it back to the
        /// default length.
        /// </summary>
        public void SetValues(TValue[] values)
        {
            var rawBytes = new byte[values.Length*_size];
            Buffer.BlockCopy(values, 0, rawBytes, 0, rawBytes.Length);
            ObscuredPrefs.SetByteArray(_key, rawBytes);
            ObscuredPrefs.Save();
        }
    }
}
