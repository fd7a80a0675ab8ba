/*
 * Reads ISerialize items from XML shaped like XmlPropertyWriter output, supporting only int,
 * string and bool properties inside a top-level ReadList. Each node in the list passed in is one
 * item, and while it is read, its child nodes become the current values. A property index picks a
 * child by position, not by element name. This works when the item's Write emitted its properties
 * in ascending index order from 0, with no gaps. All other read methods throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Assets.GameIntegration.Serialization
{
    public class XmlPropertyReader : IPropertyReader
    {
        /// <summary>
        /// The item elements, one per list entry.
        /// </summary>
        private XmlNodeList _parents;
        /// <summary>
        /// Children of the item being read. It is null until ReadList sets it, so the value readers
        /// work only from inside an item's Read.
        /// </summary>
        private XmlNodeList _currentValues;

        public XmlPropertyReader(Type type, XmlNodeList parents)
        {
            _parents = parents;
        }
        public int ReadInt(byte propertyIndex)
        {
            // Convert.ToInt32 throws FormatException for text that is not an integer.
            return Convert.ToInt32(_currentValues[propertyIndex].InnerText);
        }
        public string ReadString(byte propertyIndex)
        {
            return _currentValues[propertyIndex].InnerText;
        }

        public bool ReadBool(byte propertyIndex)
        {
            // Accepts the 1 and 0 that XmlPropertyWriter emits; any other text goes to
            // Convert.ToBoolean, which takes True or False in any case.
            var str = _currentValues[propertyIndex].InnerText.Trim();
            if (str == "0") return false;
            if (str == "1") return true;
            return Convert.ToBoolean(str);
        }

        /// <summary>
        /// The property index is ignored: every node in _parents becomes one new item, read in
        /// document order.
        /// </summary>
        public List<T> ReadList<T>(byte propertyIndex) where T : ISerialize, new()
        {
            List<T> list = new List<T>();
            for (int i = 0; i < _parents.Count; i++)
            {
                _currentValues = _parents[i].ChildNodes;
                T item = new T();
                item.Read(this);
                list.Add(item);
            }
            return list;
        }

        public void ReadListTo<T>(byte propertyIndex, List<T> list) where T : ISerialize
        {
            throw new NotSupportedException();
        }

        public T Read<T>(byte propertyIndex) where T : ISerialize, new()
        {
            throw new NotSupportedException();
        }

        public T[] ReadArray<T>(byte propertyIndex) where T : ISerialize, new()
        {
            throw new NotSupportedException();
        }

        public T[,] ReadArray2<T>(byte propertyIndex) where T : ISerialize, new()
        {
            throw new NotSupportedException();
        }

        public bool[] ReadBoolArray(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public byte ReadByte(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public byte[] ReadByteArray(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public byte[,] ReadByteArray2(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public DateTime ReadDateTime(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public float ReadFloat(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public int[] ReadIntArray(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public long ReadLong(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public UnityEngine.Quaternion ReadQuaternion(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public T ReadEnum<T>(byte propertyIndex) where T : struct
        {
            throw new NotSupportedException();
        }

        public List<T> ReadValue<T>(byte propertyIndex) where T : struct
        {
            throw new NotSupportedException();
        }

        public UnityEngine.Vector2[] ReadVector2Array(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public UnityEngine.Vector3 ReadVector3(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public UnityEngine.Vector3[] ReadVector3Array(byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No missing-property tracking is done, so there is nothing to report.
        /// </summary>
        public void CheckErrors()
        {
        }

        public List<ISerialize> ReadList(Type type, byte propertyIndex)
        {
            throw new NotSupportedException();
        }

        public string[] ReadStringArray(byte propertyIndex)
        {
            throw new NotSupportedException();
        }
    }
}
