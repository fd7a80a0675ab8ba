/*
 * Turns a list of ISerialize items into an XML string. A root element holds one element per item,
 * named after the item type. Each property is a child element named after a public field of the
 * type given to the constructor. Only string, int and bool properties and the top-level WriteList
 * are supported; all other writes throw NotSupportedException. The text is built by appending
 * strings, with no XML declaration.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Text;
using UnityEngine;

namespace Assets.GameIntegration.Serialization
{
    public class XmlPropertyWriter : IPropertyWriter
    {
        private StringBuilder _writer;
        /// <summary>
        /// Maps a property index to a field name: index i is the i-th field returned by GetFields
        /// on the constructor's type. Writing an index with no entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<byte, string> _properties = new Dictionary<byte, string>();

        public XmlPropertyWriter(Type type)
        {
            _writer = new StringBuilder();
            FieldInfo[] fields = type.GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                // The cast to byte wraps after 255, so on a type with more than 256 public fields
                // Add throws ArgumentException for the repeated key.
                _properties.Add((byte)i, fields[i].Name);
            }
        }
        public void WriteBeginElement(string elementName)
        {
            _writer.AppendFormat("<{0}>", elementName);
        }
        public void WriteEndElement(string elementName)
        {
            _writer.AppendFormat("</{0}>", elementName);
        }
        private void WriteValue(string value)
        {
            _writer.Append(value);
        }
        public void Write(byte propertyIndex, string value)
        {
            WriteBeginElement(_properties[propertyIndex]);
            // SecurityElement.Escape replaces <, >, &, quote and apostrophe with entities so the
            // text stays inside its element; a null value appends nothing, giving an empty
            // element.
            WriteValue(SecurityElement.Escape(value));
            WriteEndElement(_properties[propertyIndex]);
        }
        public void Write(byte propertyIndex, int value)
        {
            WriteBeginElement(_properties[propertyIndex]);
            WriteValue(Convert.ToString(value));
            WriteEndElement(_properties[propertyIndex]);
        }
        public void Write(byte propertyIndex, bool value)
        {
            WriteBeginElement(_properties[propertyIndex]);
            // Written as 1 or 0, the two strings XmlPropertyReader.ReadBool checks for first.
            WriteValue(value ? "1" : "0");
            WriteEndElement(_properties[propertyIndex]);
        }

        /// <summary>
        /// The property index is ignored, and the list is always wrapped in an element named root.
        /// Each item gets an element named typeof(T).Name, so for a type named Unit with two items
        /// the output is
        /// &lt;root&gt;&lt;Unit&gt;...&lt;/Unit&gt;&lt;Unit&gt;...&lt;/Unit&gt;&lt;/root&gt;. The
        /// reader treats the root's children as the items.
        /// </summary>
        public void WriteList<T>(byte propertyIndex, IList<T> values) where T : ISerialize
        {
            WriteBeginElement("root");
            string rootName = typeof(T).Name;
            for (int i = 0; i < values.Count; i++)
            {
                WriteBeginElement(rootName);
                values[i].Write(this);
                WriteEndElement(rootName);
            }
            WriteEndElement("root");
        }

        public string ToXml()
        {
            return _writer.ToString();
        }

        #region NotSupported

        /// <summary>
        /// This writer has no byte form; its output comes from ToXml.
        /// </summary>
        public byte[] ToArray()
        {
            throw new NotSupportedException();
        }
        public void Write(byte propertyIndex, long value)
        {
            throw new NotSupportedException();
        }

        public void Write(byte propertyIndex, float value)
        {
            throw new NotSupportedException();
        }

        public void Write(byte propertyIndex, byte value)
        {
            throw new NotSupportedException();
        }

        public void Write(byte propertyIndex, Vector3 value)
        {
            throw new NotSupportedException();
        }

        public void Write(byte propertyIndex, DateTime value)
        {
            throw new NotSupportedException();
        }

        public void Write(byte propertyIndex, Quaternion value)
        {
            throw new NotSupportedException();
        }

        public void Write<T>(byte propertyIndex, T value) where T : ISerialize
        {
            throw new NotSupportedException();
        }

        public void WriteArray2<T>(byte propertyIndex, T[,] values) where T : ISerialize
        {
            throw new NotSupportedException();
        }

        public void WriteValues<T>(byte propertyIndex, IList<T> values) where T : struct
        {
            throw new NotSupportedException();
        }

        public void WriteValues2(byte propertyIndex, byte[,] values)
        {
            throw new NotSupportedException();
        }

        public void WriteEnum<T>(byte propertyIndex, T value) where T : struct
        {
            throw new NotSupportedException();
        }

        public void WriteValues(byte propertyIndex, IList<string> values)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
