/*
 * Checks the sheet helpers: sorting a Table by a typed column, its tab and value exports, the
 * range a ConditionalFormat request covers, and the key and group repositories. Sheet builds a
 * fresh three-row table with one empty name for each test.
 */
using System;
using System.Collections.Generic;
using Assets.GameIntegration.Core;
using Xunit;

namespace Game.Tests
{
    public class TableTests
    {
        private static Table Sheet()
        {
            var table = new Table("Levels", "42");
            table.AddColumns(
                new Column { Name = "Name", RealType = typeof(string) },
                new Column { Name = "Score", RealType = typeof(int) },
                new Column { Name = "Text", RealType = typeof(string) },
                new Column { Name = "Len", RealType = typeof(int) },
                new Column { Name = "Blocks", RealType = typeof(int) });
            table.AddRow("beta", 10, "a text of twenty chr", 0, 0);
            table.AddRow("alpha", 9, "short", 0, 0);
            table.AddRow(null, 100, "x", 0, 0);
            return table;
        }

        [Fact]
        public void SortsByColumnWithEmptyCellsFirst()
        {
            // The null name comes back as an empty string and sorts first.
            Table table = Sheet().OrderBy("Name", typeof(string));
            Assert.Equal(new[] { "", "alpha", "beta" }, table.Rows.ConvertAll(r => r[0]));

            // OrderBy changes the table it is called on. Sorting Score as int gives 9, 10, 100,
            // where text order would give 10, 100, 9.
            table.OrderBy("Score", typeof(int));
            Assert.Equal(new[] { "9", "10", "100" }, table.Rows.ConvertAll(r => r[1]));
            Assert.Null(table.SearchColumn("Missing"));
        }

        [Fact]
        public void ExportsTabStopsValuesAndFormatRule()
        {
            Table table = Sheet();
            string text = table.SerializeToString();
            string[] lines = text.Split(Environment.NewLine);
            // The header has two extra tabs after Text, where the row with the 20-character text
            // has one; every line ends with a tab.
            Assert.Equal("Name\tScore\tText\t\t\tLen\tBlocks\t", lines[0]);
            Assert.Equal("beta\t10\ta text of twenty chr\t0\t0\t", lines[1]);

            string values = table.SerializeToValues();
            // Values come as one bracketed list per row, with strings quoted, numbers bare, and a
            // comma after each item.
            Assert.Contains("[\"Name\",\"Score\",\"Text\",\"Len\",\"Blocks\",],", values);
            Assert.Contains("[\"alpha\",9,\"short\",0,0,],", values);

            string request = new ConditionalFormat(table, "=A1>0", "\"backgroundColor\":{}").GetRequest();
            // Sheet id 42 comes from the constructor. Rows 1 to 4 skip the header and cover the 3
            // data rows, end excluded; columns 0 to 5 cover the 5 columns.
            Assert.Contains("\"sheetId\":42,\"startRowIndex\":1,\"endRowIndex\":4,\"startColumnIndex\":0,\"endColumnIndex\":5", request);
            Assert.Contains("\"userEnteredValue\": \"=A1>0\"", request);
        }

        private class Item
        {
            public int Id;
            public string Group;
        }

        [Fact]
        public void RepositoriesLookUpByKeyAndGroup()
        {
            var items = new List<Item> { new Item { Id = 1, Group = "a" }, new Item { Id = 2, Group = "b" }, new Item { Id = 3, Group = "a" } };
            var byId = new KeyRepository<Item, int>(items, i => i.Id);
            Assert.Same(items[2], byId.GetById(3));
            Assert.Null(byId.GetByIdOrEmpty(9));
            // For a missing key, GetById throws while GetByIdOrEmpty gives null.
            Assert.Throws<ArgumentOutOfRangeException>(() => byId.GetById(9));
            // Group repeats "a", so a key repository over it is refused at construction.
            Assert.Throws<ArgumentException>(() => new KeyRepository<Item, string>(items, i => i.Group));

            var byGroup = new ListRepository<Item, string>(items, i => i.Group);
            // A list repository keeps each group's items in input order, ids 1 and 3 for "a"; an
            // unknown group throws rather than giving an empty list.
            Assert.Equal(new[] { 1, 3 }, byGroup.GetById("a").ConvertAll(i => i.Id));
            Assert.False(byGroup.IsExists("c"));
            Assert.Throws<KeyNotFoundException>(() => byGroup.GetById("c"));
        }
    }
}
