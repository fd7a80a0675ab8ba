/*
 * Reads and writes a single primitive, or a DateTime as ticks, in ObscuredPrefs under keys
 * supplied by subclasses. Values are stored as BitConverter bytes, and the type code, taken once
 * from TValue, chooses each conversion. The default is converted in the constructor, so an
 * unsupported TValue throws there. For any key not yet stored, the default is returned without
 * being written. AppendValue builds read, add and write on top of GetValue and SetValue.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Core.Prefs.Base
{
    public class PrefsValueBase<TValue> where TValue : struct
    {
        /// <summary>
        /// Default kept as obscured bytes and decoded on each read of a missing key.
        /// </summary>
        private ObscuredByte[] _defaultValue;
        private TypeCode _code;

        public PrefsValueBase(TValue defaultValue)
        {
            _code = Type.GetTypeCode(typeof(TValue));
            _defaultValue = ConvertToSecuredBytes(defaultValue);
        }

        /// <summary>
        /// Uses BitConverter in the machine's byte order, the same as ConvertToBytes. The boxed
        /// casts succeed because _code was taken from TValue.
        /// </summary>
        private TValue ConvertToValue(byte[] bytes)
        {
            switch (_code)
            {
                case TypeCode.Boolean:
                    return (TValue) (object) BitConverter.ToBoolean(bytes, 0);
                case TypeCode.Byte:
                    return (TValue) (object) bytes[0];
                case TypeCode.DateTime:
                    // Rebuilt from ticks alone, so the DateTimeKind comes back Unspecified.
                    return (TValue) (object) new DateTime(BitConverter.ToInt64(bytes, 0));
                case TypeCode.Double:
                    return (TValue) (object) BitConverter.ToDouble(bytes, 0);
                case TypeCode.Int16:
                    return (TValue) (object) BitConverter.ToInt16(bytes, 0);
                case TypeCode.Int32:
                    return (TValue) (object) BitConverter.ToInt32(bytes, 0);
                case TypeCode.Int64:
                    return (TValue) (object) BitConverter.ToInt64(bytes, 0);
                case TypeCode.Single:
                    return (TValue) (object) BitConverter.ToSingle(bytes, 0);
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }
        }

        /// <summary>
        /// Copies out the plain bytes, then decodes them the same way as stored ones.
        /// </summary>
        private TValue ConvertToValue(ObscuredByte[] bytesValue)
        {
            byte[] bytes = new byte[bytesValue.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = bytesValue[i];
            }

            return ConvertToValue(bytes);
        }

        private byte[] ConvertToBytes(TValue value)
        {
            switch (_code)
            {
                case TypeCode.Boolean:
                    return BitConverter.GetBytes((bool) (object) value);
                case TypeCode.Byte:
                    return new[] {(byte) (object) value};
                case TypeCode.DateTime:
                    return BitConverter.GetBytes(((DateTime) (object) value).Ticks);
                case TypeCode.Double:
                    return BitConverter.GetBytes((double) (object) value);
                case TypeCode.Int16:
                    return BitConverter.GetBytes((Int16) (object) value);
                case TypeCode.Int32:
                    return BitConverter.GetBytes((Int32) (object) value);
                case TypeCode.Int64:
                    return BitConverter.GetBytes((Int64) (object) value);
                case TypeCode.Single:
                    return BitConverter.GetBytes((Single) (object) value);
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }
        }

        /// <summary>
        /// Widths match what ConvertToBytes yields for each type code; BitConverter writes a bool
        /// as one byte.
        /// </summary>
        private int GetSize()
        {
            switch (_code)
            {
                case TypeCode.Boolean:
                    return 1;
                case TypeCode.Byte:
                    return 1;
                case TypeCode.DateTime:
                    return 8;
                case TypeCode.Double:
                    return 8;
                case TypeCode.Int16:
                    return 2;
                case TypeCode.Int32:
                    return 4;
                case TypeCode.Int64:
                    return 8;
                case TypeCode.Single:
                    return 4;
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }
        }

        /// <summary>
        /// Checks that the byte count equals the type width, for example 4 for an Int32 default. A
        /// mismatch throws ArgumentOutOfRangeException.
        /// </summary>
        private ObscuredByte[] ConvertToSecuredBytes(TValue value)
        {
            byte[] bytes = ConvertToBytes(value);
            if (bytes.Length != GetSize())
            {
                throw new ArgumentOutOfRangeException(bytes.Length + " not equal type size " + GetSize());
            }

            ObscuredByte[] result = new ObscuredByte[bytes.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = bytes[i];
            }

            return result;
        }


        /// <summary>
        /// A missing key yields the default without writing it; a present key is decoded from its
        /// stored bytes.
        /// </summary>
        protected TValue GetValue(string key)
        {
            TValue value;
            if (ObscuredPrefs.HasKey(key) == false)
            {
                value = ConvertToValue(_defaultValue);
            }
            else
            {
                value = ConvertToValue(ObscuredPrefs.GetByteArray(key));
            }

            return value;
        }

        /// <summary>
        /// Adds count to the current value and writes the sum. Byte and Int16 sums are cast back
        /// down, so in the default unchecked context a byte of 250 plus 10 stores 4. Boolean and
        /// DateTime reach the default branch and throw before anything is written.
        /// </summary>
        protected void AppendValue(string key, TValue count)
        {
            TValue value = GetValue(key);
            switch (_code)
            {
                case TypeCode.Byte:
                    value = (TValue) (object) (byte) ((byte) (object) value + (byte) (object) count);
                    break;
                case TypeCode.Double:
                    value = (TValue) (object) ((double) (object) value + (double) (object) count);
                    break;
                case TypeCode.Int16:
                    value = (TValue) (object) (Int16) ((Int16) (object) value + (Int16) (object) count);
                    break;
                case TypeCode.Int32:
                    value = (TValue) (object) ((Int32) (object) value + (Int32) (object) count);
                    break;
                case TypeCode.Int64:
                    value = (TValue) (object) ((Int64) (object) value + (Int64) (object) count);
                    break;
                case TypeCode.Single:
                    value = (TValue) (object) ((Single) (object) value + (Single) (object) count);
                    break;
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }

            SetValue(key, value);
        }

        /// <summary>
        /// Writes plain BitConverter bytes and saves immediately, so each call costs one Save.
        /// </summary>
        protected void SetValue(string key, TValue value)
        {
            byte[] rawValue = ConvertToBytes(value);
            ObscuredPrefs.SetByteArray(key, rawValue);
            ObscuredPrefs.Save();
        }
    }
}
