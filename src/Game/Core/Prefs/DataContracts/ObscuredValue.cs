/*
 * Holds one value of a supported primitive type, or a DateTime, in memory inside the matching
 * obscured field. The type code, read once from TValue, picks the single field that SetValue
 * writes and GetValue reads; the other fields stay at their defaults. The constructor stores the
 * first value, so an unsupported TValue throws NotSupportedException on construction.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Core.Prefs.DataContracts
{
    public class ObscuredValue<TValue> where TValue : struct
    {
        private ObscuredBool _boolValue;
        private ObscuredByte _byteValue;
        /// <summary>
        /// A DateTime is kept as ticks in an ObscuredLong, so GetValue returns it with DateTimeKind
        /// Unspecified.
        /// </summary>
        private ObscuredLong _dateTimeValue;
        private ObscuredDouble _doubleValue;
        private ObscuredShort _int16Value;
        private ObscuredInt _int32Value;
        private ObscuredLong _int64Value;
        private ObscuredFloat _floatValue;

        /// <summary>
        /// Fixed from TValue at construction; every switch below branches on it.
        /// </summary>
        private TypeCode _code;

        public ObscuredValue(TValue value)
        {
            _code = Type.GetTypeCode(typeof(TValue));
            SetValue(value);
        }

        /// <summary>
        /// Each case converts the obscured field to its plain type and boxes it. The cast to TValue
        /// succeeds because the code came from TValue itself.
        /// </summary>
        public TValue GetValue()
        {
            switch (_code)
            {
                case TypeCode.Boolean:
                    return (TValue) (object) (bool) _boolValue;
                case TypeCode.Byte:
                    return (TValue) (object) (byte) _byteValue;
                case TypeCode.DateTime:
                    return (TValue) (object) new DateTime((long) _dateTimeValue);
                case TypeCode.Double:
                    return (TValue) (object) (double) _doubleValue;
                case TypeCode.Int16:
                    return (TValue) (object) (short) _int16Value;
                case TypeCode.Int32:
                    return (TValue) (object) (int) _int32Value;
                case TypeCode.Int64:
                    return (TValue) (object) (long) _int64Value;
                case TypeCode.Single:
                    return (TValue) (object) (float) _floatValue;
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }
        }

        /// <summary>
        /// Overwrites only the field for this type code.
        /// </summary>
        public void SetValue(TValue value)
        {
            switch (_code)
            {
                case TypeCode.Boolean:
                    _boolValue = (bool) (object) value;
                    break;
                case TypeCode.Byte:
                    _byteValue = (byte) (object) value;
                    break;
                case TypeCode.DateTime:
                    _dateTimeValue = ((DateTime) (object) value).Ticks;
                    break;
                case TypeCode.Double:
                    _doubleValue = (double) (object) value;
                    break;
                case TypeCode.Int16:
                    _int16Value = (short) (object) value;
                    break;
                case TypeCode.Int32:
                    _int32Value = (int) (object) value;
                    break;
                case TypeCode.Int64:
                    _int64Value = (long) (object) value;
                    break;
                case TypeCode.Single:
                    _floatValue = (float) (object) value;
                    break;
                default:
                    throw new NotSupportedException(typeof(TValue).Name);
            }
        }
    }
}
