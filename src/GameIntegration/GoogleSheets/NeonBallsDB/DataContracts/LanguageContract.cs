/*
 * Holds one localisation row: a LanguageItemType key plus one string column per language, read and
 * written through ISerialize. Write and Read use the same fixed indices, 0 for the key and 1 to 16
 * for the text columns. The two methods must therefore change together, and their order must match
 * the stored columns.
 */
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

using Assets.GameIntegration.Serialization;

namespace Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts
{
    public class LanguageContract : ISerialize
    {
        /// <summary>
        /// DataBase uses this as the lookup key, both as the enum value and as its lowercased name.
        /// </summary>
        public LanguageItemType Type;
        public string ru;
        public string en;
        public string ar;

        public string fr;
        public string de;
        public string hi;

        public string id;
        public string it;
        public string ja;

        public string ko;
        public string ms;
        public string pl;
        public string pt;
        public string es;

        public string th;
        public string tr;

        /// <summary>
        /// An instance starts with every field at its default; only Read fills it.
        /// </summary>
        public LanguageContract()
        {
        }

        public void Write(IPropertyWriter writer)
        {
            // The key is stored as the enum member's name and parsed back with ReadEnum. Renaming
            // a LanguageItemType member therefore breaks rows saved under the old name.
            writer.Write(0, Type.ToString());
            writer.Write(1, ru);
            writer.Write(2, en);
            writer.Write(3, ar);
            writer.Write(4, fr);

            writer.Write(5, de);
            writer.Write(6, hi);
            writer.Write(7, id);
            writer.Write(8, it);
            writer.Write(9, ja);

            writer.Write(10, ko);
            writer.Write(11, ms);
            writer.Write(12, pl);
            writer.Write(13, pt);
            writer.Write(14, es);

            writer.Write(15, th);
            writer.Write(16, tr);
        }

        public void Read(IPropertyReader reader)
        {
            Type = reader.ReadEnum<LanguageItemType>(0);
            ru = reader.ReadString(1);
            en = reader.ReadString(2);
            ar = reader.ReadString(3);

            fr = reader.ReadString(4);
            de = reader.ReadString(5);
            hi = reader.ReadString(6);

            id = reader.ReadString(7);
            it = reader.ReadString(8);
            ja = reader.ReadString(9);

            ko = reader.ReadString(10);
            ms = reader.ReadString(11);
            pl = reader.ReadString(12);
            pt = reader.ReadString(13);
            es = reader.ReadString(14);

            th = reader.ReadString(15);
            tr = reader.ReadString(16);
        }
    }
}
