/*
 * Builds one JSON request for the Google Sheets API batchUpdate call that adds a custom-formula
 * conditional format rule over a table's data area. The constructor copies the table's sheet id
 * and takes the cell range from the row and column counts at that moment, so rows added later fall
 * outside it. GetRequest then splices the fields into a fixed JSON template.
 */
using System.Text;

namespace Assets.GameIntegration.Core
{
    public class ConditionalFormat
    {
        public string SheetId;
        public int RowIndexBegin;
        public int RowIndexEnd;
        public int ColumnIndexBegin;
        public int ColumnIndexEnd;
        public string CustomFormula;
        public string Format;

        public ConditionalFormat(Table table, string customFormula, string format)
        {
            SheetId = table.SheetId;
            // Row 0 holds the header, so the range starts below it; end indices are exclusive, so
            // a table with 3 rows gives start 1 and end 4.
            RowIndexBegin = 1;
            RowIndexEnd = table.Rows.Count + 1;
            ColumnIndexBegin = 0;
            ColumnIndexEnd = table.Columns.Count;
            CustomFormula = customFormula;
            Format = format;
        }

        public string GetRequest()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("{\"addConditionalFormatRule\":{\"rule\": {\"ranges\": [" +
                "{\"sheetId\":"); builder.Append(SheetId);
            builder.Append(",\"startRowIndex\":"); builder.Append(RowIndexBegin);
            builder.Append(",\"endRowIndex\":"); builder.Append(RowIndexEnd);
            builder.Append(",\"startColumnIndex\":"); builder.Append(ColumnIndexBegin);
            builder.Append(",\"endColumnIndex\":"); builder.Append(ColumnIndexEnd);
            builder.Append("}],\"booleanRule\": {" +
                "\"condition\": {\"type\": \"CUSTOM_FORMULA\",\"values\": " +
                "[{ \"userEnteredValue\": \""); builder.Append(CustomFormula); builder.Append("\" } ]},\"format\": {");
            // Format becomes the body of the format object, so it must be JSON members without
            // enclosing braces; the closing index 0 puts this rule first.
            builder.Append(Format);
            builder.Append("}}},\"index\": 0}}");

            return builder.ToString();
        }
    }
}
