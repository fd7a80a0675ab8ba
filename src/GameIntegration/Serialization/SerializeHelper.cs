/*
 * Entry points that round-trip ISerialize objects through PropertyWriter and PropertyReader bytes,
 * or through a simple XML form, using property index 0 throughout. A single value is written like
 * a one-item list, so DeSerializeOne reads the list and takes its first element. Binary reads turn
 * unknown enum names into defaults and log missing properties after the whole list is read.
 */
using System;
using System.Collections.Generic;

namespace Assets.GameIntegration.Serialization
{
    public static class SerializeHelper
    {
        public static byte[] Serialize<T>(T value) where T : ISerialize
        {
            PropertyWriter writer = new PropertyWriter();
            writer.Write<T>(0, value);
            return writer.ToArray();
        }
        /// <summary>
        /// Deep-copies by writing value to bytes and reading a fresh T back, so only what the
        /// item's Write and Read cover is copied.
        /// </summary>
        public static T Clone<T>(T value) where T : ISerialize, new()
        {
            byte[] bytes = Serialize(value);
            return DeSerializeOne<T>(bytes);
        }
        public static byte[] Serialize<T>(List<T> values) where T : ISerialize
        {
            PropertyWriter writer = new PropertyWriter();
            writer.WriteList(0, values);
            return writer.ToArray();
        }

        /// <summary>
        /// Indexing [0] throws when the list read back is empty or null, as it is for a serialized
        /// null value.
        /// </summary>
        public static T DeSerializeOne<T>(byte[] bytes) where T : ISerialize, new()
        {
            return DeSerialize<T>(bytes)[0];
        }

        public static List<T> DeSerialize<T>(byte[] bytes)
            where T : ISerialize, new()
        {
            // Passing true makes unknown enum names read as default instead of throwing.
            IPropertyReader reader = new PropertyReader(typeof(T), bytes, true);
            List<T> list = reader.ReadList<T>(0);

            reader.CheckErrors();
            return list;
        }

        public static ISerialize DeSerializeOne(Type type, byte[] bytes)
        {         
            return DeSerialize(type, bytes)[0];
        }

        public static List<ISerialize> DeSerialize(Type type, byte[] bytes)
        {
            IPropertyReader reader = new PropertyReader(type, bytes, true);
            List<ISerialize> list = reader.ReadList(type, 0);

            reader.CheckErrors();
            return list;
        }

        public static List<T> DeserializeXml<T>(string xml) where T : ISerialize, new()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver set, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // Each child of the document element is one item; the root element's own name is not
            // checked.
            var data = doc.DocumentElement.ChildNodes;

            var reader = new XmlPropertyReader(typeof(T), data);
            return reader.ReadList<T>(0);
        }

        public static string SerializeXml<T>(List<T> values) where T : ISerialize, new()
        {
            var writer = new XmlPropertyWriter(typeof(T));
            writer.WriteList<T>(0, values);
            return writer.ToXml();
        }
    }
}
