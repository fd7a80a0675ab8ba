/*
 * Compares two table rows by the text in one column, reading that text as an integer or as a
 * string according to the column's type, so that a list of these can be sorted.
 */
using System;

namespace Assets.GameIntegration.Core
{
    public class SortItem : IComparable<SortItem>
    {
        private int _columnIndex;
        private TypeCode _typeCode;
        public string[] Row;

        public SortItem(string[] row, int columnIndex, Type columnType)
        {
            _columnIndex = columnIndex;
            _typeCode = Type.GetTypeCode(columnType);
            Row = row;
        }

        public int CompareTo(SortItem other)
        {
            string cell = Row[_columnIndex];
            string otherCell = other.Row[_columnIndex];
            bool cellIsEmpty = string.IsNullOrEmpty(cell);
            bool otherCellIsEmpty = string.IsNullOrEmpty(otherCell);
            // Empty or null cells sort before every non-empty cell and tie with each other, and
            // this happens before any type check runs.
            if (cellIsEmpty || otherCellIsEmpty)
            {
                if (cellIsEmpty && otherCellIsEmpty)
                {
                    return 0;
                }
                if (cellIsEmpty)
                {
                    return -1;
                }
                return 1;
            }
            switch (_typeCode)
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    // Parsed as Int32, so "9" comes before "10", which a string comparison would
                    // reverse.
                    return Convert.ToInt32(cell).CompareTo(Convert.ToInt32(otherCell));
                case TypeCode.String:
                    return cell.CompareTo(otherCell);
            }
            // Any other column type throws, but only once two non-empty cells are compared.
            throw new NotSupportedException(_typeCode.ToString());
        }
    }
}
