/*
 * Builds the byte stream PropertyReader consumes: for every property it appends a one-byte index
 * followed by the payload, in BinaryWriter's little-endian encoding. Lists, arrays and nested
 * items are written by recursion, since each item's own Write calls back into this writer and its
 * properties land inline after the count. Nothing marks where a property ends, so the reader must
 * ask for the same indexes, in the same order, with the same types. ToArray returns everything
 * written so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.GameIntegration.Serialization
{
    public class PropertyWriter : IPropertyWriter
    {
        /// <summary>
        /// Grows as properties are appended; ToArray copies its contents out.
        /// </summary>
        private MemoryStream _stream;
        private BinaryWriter _writer;

        public PropertyWriter()
        {
            _stream = new MemoryStream();
            _writer = new BinaryWriter(_stream);
        }

        /// <summary>
        /// Flushes the BinaryWriter before copying, so every value written so far is in the
        /// returned array.
        /// </summary>
        public byte[] ToArray()
        {
            _writer.Flush();
            return _stream.ToArray();
        }
        /// <summary>
        /// Stored under the same index as a Vector3 of Euler angles, so the payload is three
        /// Singles, which ReadQuaternion turns back into a rotation with Quaternion.Euler.
        /// </summary>
        public void Write(byte propertyIndex, Quaternion value)
        {
            Write(propertyIndex, value.eulerAngles);
        }

        /// <summary>
        /// Stored as the Int64 tick count only; DateTime.Kind is not kept.
        /// </summary>
        public void Write(byte propertyIndex, DateTime value)
        {
            Write(propertyIndex, value.Ticks);
        }
        public void Write(byte propertyIndex, Vector3 value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value.x);
            _writer.Write(value.y);
            _writer.Write(value.z);
        }

        public void Write(byte propertyIndex, string value)
        {
            _writer.Write(propertyIndex);
            // Null is written as an empty string, so the reader always finds a length prefix.
            _writer.Write(value ?? string.Empty);
        }
        public void Write(byte propertyIndex, bool value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value);
        }
        public void Write(byte propertyIndex, int value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value);
        }
        public void Write(byte propertyIndex, byte value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value);
        }
        public void Write(byte propertyIndex, long value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value);
        }
        public void Write(byte propertyIndex, float value)
        {
            _writer.Write(propertyIndex);
            _writer.Write(value);
        }

        /// <summary>
        /// Writes an Int32 of 0 for null, or 1 followed by the item's properties. This is the same
        /// shape as a one-element WriteList, so PropertyReader.ReadList and Read&lt;T&gt; can both
        /// read it.
        /// </summary>
        public void Write<T>(byte propertyIndex, T value) where T : ISerialize
        {
            _writer.Write(propertyIndex);

            if (value == null)
            {
                _writer.Write(0);
                return;
            }

            _writer.Write(1);
            value.Write(this);
        }

        /// <summary>
        /// Writes the count and then each value packed by type: enums as their ToString name, int,
        /// bool and byte as raw values, Vector3 as three Singles and Vector2 as two. Any other
        /// struct throws NotSupportedException on the first element, after the index and count are
        /// written; an empty list of such a type throws nothing.
        /// </summary>
        public void WriteValues<T>(byte propertyIndex, IList<T> values) where T : struct
        {
            _writer.Write(propertyIndex);
            _writer.Write(values.Count);
            Type determinedType = typeof(T);
            for (int i = 0; i < values.Count; i++)
            {
                if (determinedType.IsEnum)
                {
                    _writer.Write(values[i].ToString());
                }
                else if (determinedType == typeof(int))
                {
                    _writer.Write((int)(object)values[i]);
                }
                else if (determinedType == typeof(bool))
                {
                    _writer.Write((bool)(object)values[i]);
                }
                else if (determinedType == typeof(byte))
                {
                    _writer.Write((byte)(object)values[i]);
                }
                else if (determinedType == typeof(Vector3))
                {
                    Vector3 vec = (Vector3)(object)values[i];
                    _writer.Write(vec.x);
                    _writer.Write(vec.y);
                    _writer.Write(vec.z);
                }
                else if (determinedType == typeof(Vector2))
                {
                    Vector2 vec = (Vector2)(object)values[i];
                    _writer.Write(vec.x);
                    _writer.Write(vec.y);
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Each item writes its own properties in sequence after the count; no separator or
        /// per-item length is stored.
        /// </summary>
        public void WriteList<T>(byte propertyIndex, IList<T> values) where T : ISerialize
        {
            _writer.Write(propertyIndex);
            _writer.Write(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                values[i].Write(this);
            }
        }
        /// <summary>
        /// Writes width (the first dimension) and height, then the bytes with the first index
        /// varying fastest, the order ReadByteArray2 expects.
        /// </summary>
        public void WriteValues2(byte propertyIndex, byte[,] values)
        {
            _writer.Write(propertyIndex);
            int width = values.GetLength(0);
            int height = values.GetLength(1);
            _writer.Write(width);
            _writer.Write(height);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    _writer.Write(values[j, i]);
                }
            }
        }
          
        /// <summary>
        /// Uses the same header and traversal as WriteValues2, but each cell writes its own
        /// properties inline.
        /// </summary>
        public void WriteArray2<T>(byte propertyIndex, T[,] values) where T : ISerialize
        {
            _writer.Write(propertyIndex);
            int width = values.GetLength(0);
            int height = values.GetLength(1);
            _writer.Write(width);
            _writer.Write(height);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    values[j, i].Write(this);
                }
            }
        }

        /// <summary>
        /// Stored as the value's ToString text under a string property, which ReadEnum parses back
        /// by name.
        /// </summary>
        public void WriteEnum<T>(byte propertyIndex, T value) where T : struct
        {
            Write(propertyIndex, value.ToString());
        }

        /// <summary>
        /// Writes the count and then each string; ReadStringArray reads this form.
        /// </summary>
        public void WriteValues(byte propertyIndex, IList<string> values)
        {
            _writer.Write(propertyIndex);
            _writer.Write(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                _writer.Write(values[i]);
            }
        }
    }
}
