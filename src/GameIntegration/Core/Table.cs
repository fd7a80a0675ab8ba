/*
 * Holds a sheet table in memory as named columns plus rows of cell text, with each row an array
 * indexed like Columns. Rows are added as objects converted to strings. They can be reordered in
 * place by one column through SortItem, and written out either as tab-aligned plain text or as a
 * values JSON body for the sheet. A table counts as a sheet table only when it has a SheetId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace Assets.GameIntegration.Core
{
    [Serializable]
    public class Table
    {
        public string SheetId;
        public int Gid;
        public string Name;
        public Type ContractType;
        public List<Column> Columns = new List<Column>();
        public List<string[]> Rows = new List<string[]>();

        public Table() { }

        public Table(string name, string sheetId)
        {
            Name = name;
            SheetId = sheetId;
        }

        /// <summary>
        /// columnName must be present in Columns. The method sorts wrappers around the row arrays
        /// and writes them back in the new order, so the same Rows list is reordered and the table
        /// is returned for chaining.
        /// </summary>
        public Table OrderBy(string columnName, Type columnType)
        {
            int index = GetColumnIndex(columnName);
            List<SortItem> sortItems = new List<SortItem>();
            for (int i = 0; i < Rows.Count; i++)
            {
                sortItems.Add(new SortItem(Rows[i], index, columnType));
            }
            // List.Sort is not stable, so rows with equal cells may change their relative order.
            sortItems.Sort();
            for (int i = 0; i < Rows.Count; i++)
            {
                Rows[i] = sortItems[i].Row;
            }
            return this;
        }

        public void AddColumns(params Column[] columns)
        {
            Columns.AddRange(columns);
        }

        public void AddRow(params object[] values)
        {
            // Row length comes from Columns, so columns must be added before rows. Missing
            // trailing values stay null, and passing more values than columns throws
            // IndexOutOfRangeException.
            string[] row = new string[Columns.Count];
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] == null)
                {
                    // Null becomes an empty string, so the cell reads as empty rather than null.
                    row[i] = string.Empty;
                    continue;
                }
                row[i] = values[i].ToString();
            }
            Rows.Add(row);
        }

        public bool IsEmpty()
        {
            return Rows.Count == 0;
        }

        public bool IsSheetTable()
        {
            return !string.IsNullOrEmpty(SheetId);
        }

        public int GetColumnIndex(string name)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                Column column = Columns[i];
                if (column.Name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        public Column SearchColumn(string name)
        {
            int index = GetColumnIndex(name);
            if (index == -1)
            {
                return null;
            }
            return Columns[index];
        }

        public string SerializeToString()
        {
            List<int> segmentsCounts = new List<int>();
            // The first pass finds, for each column, the longest text among the header and every
            // cell, which sets that column's tab stops.
            for (int col = 0; col < Columns.Count; col++)
            {
                //hader
                int maxLength = Columns[col].Name.Length;
                //rows
                for (int row = 0; row < Rows.Count; row++)
                {
                    int length = (Rows[row][col] ?? string.Empty).Length;
                    if (length > maxLength)
                    {
                        maxLength = length;
                    }
                }

                // Column width in 9-character tab stops, past the longest value: 20 gives 3, and
                // 18 gives 3 too, so a tab always follows it.
                segmentsCounts.Add(Mathf.FloorToInt(maxLength / 9f) + 1);
            }

            StringBuilder builder = new StringBuilder();

            // Row -1 stands for the header line, so the names and the data share one loop and the
            // same padding.
            for (int row = -1; row < Rows.Count; row++)
            {
                for (int col = 0; col < Columns.Count; col++)
                {
                    string value;
                    if (row == -1)
                    {
                        value = Columns[col].Name;
                    }
                    else
                    {
                        value = Rows[row][col] ?? string.Empty;
                    }
                    builder.Append(value);
                    // This is the number of tabs needed to reach the column's width: with 3
                    // segments, a 3-character value gets 3 tabs and a 20-character value gets 3 -
                    // 2 = 1.
                    int count = segmentsCounts[col] - Mathf.FloorToInt(value.Length / 9f);
                    if (count > 0)
                    {
                        builder.Append(new string('\t', count));
                    }
                }
                builder.AppendLine();
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds an object with a values array whose first inner array holds the column names and
        /// each following one a row; every element, including the last, is followed by a comma.
        /// </summary>
        public string SerializeToValues()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("{");
            builder.AppendLine("\"values\":");
            builder.Append("[");

            builder.Append("[");
            for (int i = 0; i < Columns.Count; i++)
            {
                Column column = Columns[i];
                builder.AppendFormat("\"{0}\"", column.Name);
                builder.Append(",");
            }
            builder.Append("],");

            for (int i = 0; i < Rows.Count; i++)
            {
                builder.Append("[");
                for (int j = 0; j < Columns.Count; j++)
                {
                    Column column = Columns[j];
                    // Only columns whose RealType is string are quoted; other cells are written as
                    // their raw text.
                    if (column.RealType == typeof(string))
                    {
                        builder.AppendFormat("\"{0}\"", Rows[i][j]);
                    }
                    else
                    {
                        builder.Append(Rows[i][j]);
                    }
                    builder.Append(",");
                }
                builder.Append("],");
            }
            builder.Append("]");
            builder.Append("}");

            return builder.ToString();
        }
    }
}
