/*
 * Reads values back from the byte layout PropertyWriter produces: each property is a one-byte
 * index followed by its payload, and lists and arrays start with an Int32 count. An item's Read
 * asks for its properties in the order they were written. CheckPropertyIndex compares the next
 * byte with the requested index. On a mismatch, or at the end of the buffer, it keeps the
 * position, so the call returns a default and the byte stays for a later request. Missing indexes
 * collect across the whole read, nested items included, and CheckErrors logs them once. Counts are
 * checked against the unread bytes before buffers are allocated.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace Assets.GameIntegration.Serialization
{
    public class PropertyReader : IPropertyReader
    {
        /// <summary>
        /// Wraps the caller's byte array; every read method advances this one shared position
        /// through _reader.
        /// </summary>
        private MemoryStream _stream;
        private BinaryReader _reader;
        /// <summary>
        /// Used only to name the type in the CheckErrors message.
        /// </summary>
        private Type _type;

        /// <summary>
        /// Acts as a set of property indexes that were requested but not found; the bool values are
        /// never read, and each index is stored once however often it is missed.
        /// </summary>
        private Dictionary<int, bool> _errorDict = new Dictionary<int, bool>();
        /// <summary>
        /// When true, ReadEnum returns default(T) for a stored name the enum does not define,
        /// instead of letting Enum.Parse throw.
        /// </summary>
        private bool _skipEnumErrors;

        public PropertyReader(Type type, byte[] bytes, bool skipEnumErrors)
        {
            _skipEnumErrors = skipEnumErrors;
            _type = type;
            _stream = new MemoryStream(bytes);
            _reader = new BinaryReader(_stream);
        }

        /// <summary>
        /// Rewinds to the start so the buffer can be read again. With isSimple it also skips the
        /// leading index byte and Int32 count that Write&lt;T&gt; or WriteList put before the first
        /// item, so the position lands on that item's own first property.
        /// </summary>
        public void Flush(bool isSimple = true)
        {
            _stream.Position = 0;
            if (isSimple)
            {
                _reader.ReadByte();
                _reader.ReadInt32();
            }
        }

        public void CheckErrors()
        {
            if (_errorDict.Count > 0)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("Type " + _type.Name + " does not contains properties ");

                foreach (int propIndex in _errorDict.Keys)
                {
                    builder.Append(propIndex + ", ");
                }

                Debug.LogError(builder);
            }
        }

        /// <summary>
        /// Returns true, and consumes the index byte, only when that byte equals propertyIndex. For
        /// example, if the stream holds index 3 and index 2 is requested, 2 is recorded as missing
        /// and the position steps back one byte, so a following request for 3 still succeeds.
        /// </summary>
        private bool CheckPropertyIndex(byte propertyIndex)
        {
            if (_stream.Position == _stream.Length)
            {
                if (!_errorDict.ContainsKey(propertyIndex))
                {
                    _errorDict.Add(propertyIndex, true);
                }
                return false;
            }

            byte index = _reader.ReadByte();

            if (index != propertyIndex)
            {
                if (!_errorDict.ContainsKey(propertyIndex))
                {
                    _errorDict.Add(propertyIndex, true);
                }

                // Steps back so the byte just read is still there for the property it belongs to.
                _stream.Position--;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws EndOfStreamException when a count is negative or its payload cannot fit in the
        /// unread bytes; for example, 10 ints need 40 bytes remaining. An elementSize of 0 checks
        /// only the sign. Taking count as long lets width * height be passed without Int32
        /// overflow.
        /// </summary>
        private void CheckLength(long count, int elementSize)
        {
            if (count < 0 || count * elementSize > _stream.Length - _stream.Position)
            {
                throw new EndOfStreamException();
            }
        }

        /// <summary>
        /// These three list helpers serve ReadValue. They read a count and then the raw elements,
        /// with no index byte of their own, because ReadValue has already consumed it.
        /// </summary>
        private List<int> ReadIntValueList()
        {
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(int));
            List<int> values = new List<int>();
            for (int i = 0; i < length; i++)
            {
                values.Add(_reader.ReadInt32());
            }
            return values;
        }
        private List<bool> ReadBoolValueList()
        {
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(bool));
            List<bool> values = new List<bool>();
            for (int i = 0; i < length; i++)
            {
                values.Add(_reader.ReadBoolean());
            }
            return values;
        }

        private List<byte> ReadByteValueList()
        {
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(byte));
            List<byte> values = new List<byte>();
            for (int i = 0; i < length; i++)
            {
                values.Add(_reader.ReadByte());
            }
            return values;
        }

        /// <summary>
        /// Returns null when the property is absent; otherwise returns an array sized by the stored
        /// count, so a count of 0 gives an empty array.
        /// </summary>
        public int[] ReadIntArray(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(int));
            int[] values = new int[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = _reader.ReadInt32();
            }
            return values;
        }

        public bool[] ReadBoolArray(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(bool));
            bool[] values = new bool[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = _reader.ReadBoolean();
            }
            return values;
        }

        /// <summary>
        /// Each element is three Singles (12 bytes), the shape WriteValues&lt;Vector3&gt; writes,
        /// and 12 is the size CheckLength uses.
        /// </summary>
        public Vector3[] ReadVector3Array(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            CheckLength(length, 3 * sizeof(float));
            Vector3[] values = new Vector3[length];
            for (int i = 0; i < length; i++)
            {
                float x = _reader.ReadSingle();
                float y = _reader.ReadSingle();
                float z = _reader.ReadSingle();
                values[i] = new Vector3(x, y, z);
            }
            return values;
        }

        /// <summary>
        /// Each element is two Singles (8 bytes), the shape WriteValues&lt;Vector2&gt; writes.
        /// </summary>
        public Vector2[] ReadVector2Array(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            CheckLength(length, 2 * sizeof(float));
            Vector2[] values = new Vector2[length];
            for (int i = 0; i < length; i++)
            {
                float x = _reader.ReadSingle();
                float y = _reader.ReadSingle();
                values[i] = new Vector2(x, y);
            }
            return values;
        }

        public byte[] ReadByteArray(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            CheckLength(length, sizeof(byte));
            byte[] values = new byte[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = _reader.ReadByte();
            }
            return values;
        }

        /// <summary>
        /// Reads width and then height, then the bytes row by row, with the width index varying
        /// fastest and used as the first dimension. A 2 by 3 grid is read as [0,0], [1,0], [0,1],
        /// [1,1], [0,2], [1,2], the order WriteValues2 writes.
        /// </summary>
        public byte[,] ReadByteArray2(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int width = _reader.ReadInt32();
            int height = _reader.ReadInt32();
            CheckLength(width, 0);
            CheckLength(height, 0);
            CheckLength((long)width * height, sizeof(byte));
            byte[,] buffer = new byte[width, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    buffer[j, i] = _reader.ReadByte();
                }
            }
            return buffer;
        }

        /// <summary>
        /// Uses the same width, height and traversal order as ReadByteArray2. Here each cell is a
        /// new T filled by its own Read calls on this reader, so the cells' properties follow one
        /// another in the stream.
        /// </summary>
        public T[,] ReadArray2<T>(byte propertyIndex) where T : ISerialize, new()
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int width = _reader.ReadInt32();
            int height = _reader.ReadInt32();
            T[,] buffer = new T[width, height];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    T item = new T();
                    item.Read(this);
                    buffer[j, i] = item;
                }
            }
            return buffer;
        }

        /// <summary>
        /// Reads a count-prefixed list of plain values in the forms WriteValues writes: enums as
        /// name strings, and int, bool and byte as raw values. Any other T throws
        /// NotSupportedException. Enum names here are parsed without the _skipEnumErrors check, so
        /// an unknown name makes Enum.Parse throw.
        /// </summary>
        public List<T> ReadValue<T>(byte propertyIndex) where T : struct
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            Type determinedType = typeof(T);
            if (determinedType.IsEnum)
            {
                List<T> enums = new List<T>();
                int length = _reader.ReadInt32();
                // Each string takes at least its one-byte length prefix, so 1 byte per element is
                // the smallest size the count can imply.
                CheckLength(length, 1);
                for (int i = 0; i < length; i++)
                {
                    enums.Add((T)Enum.Parse(determinedType, _reader.ReadString()));
                }
                return enums;
            }
            else if (determinedType == typeof(int))
            {
                // Casting through object lets the concrete List<int> be returned as List<T>; this
                // is valid because T was just checked to be int.
                return (List<T>)(object)ReadIntValueList();
            }
            else if (determinedType == typeof(bool))
            {
                return (List<T>)(object)ReadBoolValueList();
            }
            else if (determinedType == typeof(byte))
            {
                return (List<T>)(object)ReadByteValueList();
            }
            else
            {
                throw new NotSupportedException();
            }


        }

        /// <summary>
        /// Uses ReadList's format and returns null for a missing property, as ReadList does.
        /// </summary>
        public T[] ReadArray<T>(byte propertyIndex) where T : ISerialize, new()
        {
            List<T> values = ReadList<T>(propertyIndex);
            return values != null ? values.ToArray() : null;
        }

        /// <summary>
        /// Fills existing items instead of creating them: the stored count selects list[0] through
        /// list[count - 1], and each is read in turn. The list must therefore already hold at least
        /// that many items; nothing is added or removed.
        /// </summary>
        public void ReadListTo<T>(byte propertyIndex, List<T> list) where T : ISerialize
        {
            if (!CheckPropertyIndex(propertyIndex)) return;
            int length = _reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                list[i].Read(this);
            }
        }

        /// <summary>
        /// The non-generic form of ReadList&lt;T&gt;. Items are created with
        /// Activator.CreateInstance, so type needs a parameterless constructor and must implement
        /// ISerialize for the cast to succeed.
        /// </summary>
        public List<ISerialize> ReadList(Type type, byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            List<ISerialize> list = new List<ISerialize>();
            for (int i = 0; i < length; i++)
            {
                ISerialize item = (ISerialize)Activator.CreateInstance(type);
                item.Read(this);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Reads the count written by WriteList or Write&lt;T&gt;, then creates and fills that many
        /// items in turn; each item's properties follow the previous item's directly in the stream.
        /// </summary>
        public List<T> ReadList<T>(byte propertyIndex) where T : ISerialize, new()
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;
            int length = _reader.ReadInt32();
            List<T> list = new List<T>();
            for (int i = 0; i < length; i++)
            {
                T item = new T();
                item.Read(this);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Write&lt;T&gt; stores one item as a count of 1, or a count of 0 for null. This returns
        /// that item, or default(T) when the property is absent or the count is 0.
        /// </summary>
        public T Read<T>(byte propertyIndex) where T : ISerialize, new()
        {
            List<T> values = ReadList<T>(propertyIndex);
            if (values == null || values.Count == 0)
            {
                return default(T);
            }
            return values[0];
        }

        /// <summary>
        /// Rotations are stored as three Euler angles in degrees, as PropertyWriter writes
        /// eulerAngles, and are rebuilt with Quaternion.Euler; an absent property gives the
        /// identity rotation.
        /// </summary>
        public Quaternion ReadQuaternion(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return Quaternion.identity;
            return Quaternion.Euler(new Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle()));
        }
        public DateTime ReadDateTime(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return DateTime.MinValue;
            // Only the tick count is stored, so the rebuilt DateTime has DateTimeKind.Unspecified
            // whatever kind was written.
            return new DateTime(_reader.ReadInt64());
        }
        public Vector3 ReadVector3(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return Vector3.zero;
            return new Vector3(_reader.ReadSingle(), _reader.ReadSingle(), _reader.ReadSingle());
        }

        /// <summary>
        /// Enums are stored by name, as WriteEnum writes them through ToString. A missing property
        /// gives default(T). An unknown name also gives default(T) when _skipEnumErrors is set;
        /// otherwise Enum.Parse throws.
        /// </summary>
        public T ReadEnum<T>(byte propertyIndex) where T : struct
        {
            if (!CheckPropertyIndex(propertyIndex)) return default(T);
            string enumValue = _reader.ReadString();
            if (_skipEnumErrors)
            {
                bool exists = Enum.IsDefined(typeof(T), enumValue);
                if (!exists)
                {
                    return default(T);
                }
            }
            return (T)Enum.Parse(typeof(T), enumValue);
        }

        /// <summary>
        /// An absent string comes back as string.Empty, never null, just as the writer turns a null
        /// value into an empty string.
        /// </summary>
        public string ReadString(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return string.Empty;
            return _reader.ReadString();
        }
        public bool ReadBool(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return false;
            return _reader.ReadBoolean();
        }
        public int ReadInt(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return 0;
            return _reader.ReadInt32();
        }
        public byte ReadByte(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return 0;
            return _reader.ReadByte();
        }
        public long ReadLong(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return 0;
            return _reader.ReadInt64();
        }
        public float ReadFloat(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return 0;
            return _reader.ReadSingle();
        }

        /// <summary>
        /// Reads the count-prefixed strings written by PropertyWriter.WriteValues(byte,
        /// IList&lt;string&gt;).
        /// </summary>
        public string[] ReadStringArray(byte propertyIndex)
        {
            if (!CheckPropertyIndex(propertyIndex)) return null;

            int length = _reader.ReadInt32();
            CheckLength(length, 1);
            string[] stringArray = new string[length];
            for (int i = 0; i < length; i++)
            {
                stringArray[i] = _reader.ReadString();
            }

            return stringArray;
        }
    }
}
