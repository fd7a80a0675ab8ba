/*
 * Tests the byte and XML serializers of SerializeHelper. For bytes, it checks contract lists
 * written and read back, a single record read from list bytes, clones, a stored enum name the enum
 * does not have, and byte arrays cut short. For XML, a hand-written ISerialize type is written and
 * read back; its Write and Read must use the same property indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.GameIntegration.Serialization;
using Xunit;

namespace Game.Tests
{
    public class SerializationTests
    {
        private static List<UpgradeContract> Upgrades()
        {
            // Two rows that differ in every set field, so a value read from the wrong row shows up
            // in the checks.
            return new List<UpgradeContract>
            {
                new UpgradeContract { Level = 1, PuzzleCount = 10, ForcePrice = 50, PuzzleCristallPrice = 1.5f, GiftModifier = 0.25f },
                new UpgradeContract { Level = 2, PuzzleCount = 20, ForcePrice = 90, PuzzleCristallPrice = 2.5f, GiftModifier = 0.5f },
            };
        }

        [Fact]
        public void ContractsRoundTripThroughBytes()
        {
            List<UpgradeContract> upgrades = SerializeHelper.DeSerialize<UpgradeContract>(SerializeHelper.Serialize(Upgrades()));
            Assert.Equal(new[] { 1, 2 }, upgrades.ConvertAll(u => u.Level));
            Assert.Equal(90, upgrades[1].ForcePrice);
            Assert.Equal(2.5f, upgrades[1].PuzzleCristallPrice);

            var texts = new List<LanguageContract>
            {
                new LanguageContract { Type = LanguageItemType.PokeName_FireBoom, en = "Fire boom", ru = "Огонь" },
                new LanguageContract { Type = LanguageItemType.PokeName_Helper, en = "Helper" },
            };
            // Bytes written for a whole list can be read with DeSerializeOne, which returns the
            // first record.
            LanguageContract first = SerializeHelper.DeSerializeOne<LanguageContract>(SerializeHelper.Serialize(texts));
            Assert.Equal(LanguageItemType.PokeName_FireBoom, first.Type);
            Assert.Equal("Огонь", first.ru);

            LanguageContract clone = SerializeHelper.Clone(texts[1]);
            Assert.NotSame(texts[1], clone);
            Assert.Equal("Helper", clone.en);
            // A string never set comes back from Clone as an empty string, not as null.
            Assert.Equal(string.Empty, clone.ru);
        }

        [Fact]
        public void UnknownEnumNameReadsAsDefault()
        {
            var writer = new PropertyWriter();
            // Written at property index 0. The enum goes in by its name as text, so the name can
            // be found in the bytes and changed.
            writer.WriteList(0, new List<LanguageContract> { new LanguageContract { Type = LanguageItemType.PokeName_Helper, en = "x" } });
            byte[] bytes = writer.ToArray();
            // Rename the stored enum by a byte: "PokeName_Helper" -> "PokeName_Xelper".
            int at = System.Text.Encoding.UTF8.GetString(bytes).IndexOf("Helper", StringComparison.Ordinal);
            bytes[at] = (byte)'X';

            LanguageContract read = SerializeHelper.DeSerializeOne<LanguageContract>(bytes);
            // A name the enum lacks reads as None, and the record's other fields are still read.
            Assert.Equal(LanguageItemType.None, read.Type);
            Assert.Equal("x", read.en);
        }

        [Fact]
        public void BytesCutShortLeaveMissingFieldsEmptyOrThrow()
        {
            byte[] bytes = SerializeHelper.Serialize(Upgrades());
            // The list is a 5-byte head plus two rows of equal size, because both rows set the
            // same fields. So removing the head and halving gives one row: for example, 205 bytes
            // give 100 per row.
            int oneRow = (bytes.Length - 5) / 2;

            // Cut after the first row's index 4: the rest of the row is missing and reads as 0,
            // and CheckErrors logs the indices it did not find.
            byte[] cut = new byte[5 + 5 * 5];
            Array.Copy(bytes, cut, cut.Length);
            var logged = new List<string>();
            UnityEngine.Application.LogCallback onLog = (text, stack, type) => logged.Add(type + " " + text);
            // The handler is removed in the finally block, so it stops collecting even if reading
            // throws.
            UnityEngine.Application.logMessageReceived += onLog;
            List<UpgradeContract> read;
            try { read = SerializeHelper.DeSerialize<UpgradeContract>(cut); }
            finally { UnityEngine.Application.logMessageReceived -= onLog; }
            // First the first row's missing indices 5 to 9, then all of the second row's 0 to 9.
            // The list head still counts two rows.
            Assert.Equal(new[] { "Error Type UpgradeContract does not contains properties 5, 6, 7, 8, 9, 0, 1, 2, 3, 4, " }, logged);
            Assert.Equal(2, read.Count);
            Assert.Equal(1.5f, read[0].PuzzleCristallPrice);
            Assert.Equal(0, read[0].TokenPrice);
            Assert.Equal(0, read[1].Level);

            // Cut inside a value: the reader runs out of bytes.
            byte[] torn = new byte[5 + oneRow + 3];
            Array.Copy(bytes, torn, torn.Length);
            Assert.Throws<EndOfStreamException>(() => SerializeHelper.DeSerialize<UpgradeContract>(torn));
        }

        /// <summary>
        /// Write and Read use the same indices 0, 1 and 2 for the same fields. A mismatch would
        /// read values into the wrong fields.
        /// </summary>
        public class Flag : ISerialize
        {
            public int Id;
            public string Name;
            public bool Enabled;

            public void Write(IPropertyWriter writer)
            {
                writer.Write(0, Id);
                writer.Write(1, Name);
                writer.Write(2, Enabled);
            }

            public void Read(IPropertyReader reader)
            {
                Id = reader.ReadInt(0);
                Name = reader.ReadString(1);
                Enabled = reader.ReadBool(2);
            }
        }

        [Fact]
        public void ContractsRoundTripThroughXml()
        {
            var flags = new List<Flag> { new Flag { Id = 7, Name = "a<b", Enabled = true }, new Flag { Id = -1, Name = "", Enabled = false } };
            string xml = SerializeHelper.SerializeXml(flags);
            // Elements are named after the type and its fields, "<" is escaped as "&lt;", and true
            // is written as 1.
            Assert.StartsWith("<root><Flag><Id>7</Id><Name>a&lt;b</Name><Enabled>1</Enabled></Flag>", xml);

            List<Flag> read = SerializeHelper.DeserializeXml<Flag>(xml);
            Assert.Equal(2, read.Count);
            Assert.Equal("a<b", read[0].Name);
            Assert.True(read[0].Enabled);
            // The second record covers a negative number, an empty string and false.
            Assert.Equal(-1, read[1].Id);
            Assert.False(read[1].Enabled);
            // The same records after an XML declaration.
            Assert.Equal(2, SerializeHelper.DeserializeXml<Flag>("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + xml).Count);
        }
    }
}
