// Stand-in for Anti-Cheat Toolkit's Obscured* value types (plug-in, not rebuilt): plain structs that hold the value unmasked, with the implicit conversions the code uses.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the plug-in's types, these take no part in cheat detection. A value changed in memory
    /// goes unnoticed, where the plug-in's types can report it to its ObscuredCheatingDetector.
    /// </summary>
    public struct ObscuredInt
    {
        private int _value;

        private ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredLong
    {
        private long _value;

        private ObscuredLong(long value)
        {
            _value = value;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredShort
    {
        private short _value;

        private ObscuredShort(short value)
        {
            _value = value;
        }

        public static implicit operator ObscuredShort(short value)
        {
            return new ObscuredShort(value);
        }

        public static implicit operator short(ObscuredShort value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredByte
    {
        private byte _value;

        private ObscuredByte(byte value)
        {
            _value = value;
        }

        public static implicit operator ObscuredByte(byte value)
        {
            return new ObscuredByte(value);
        }

        public static implicit operator byte(ObscuredByte value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredFloat
    {
        private float _value;

        private ObscuredFloat(float value)
        {
            _value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredDouble
    {
        private double _value;

        private ObscuredDouble(double value)
        {
            _value = value;
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    public struct ObscuredBool
    {
        private bool _value;

        private ObscuredBool(bool value)
        {
            _value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
