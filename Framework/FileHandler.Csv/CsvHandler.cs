using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace FileHandler.Csv
{
    /// <summary>
    /// Writes a data table as a comma-separated file.
    /// </summary>
    public static class CsvHandler
    {
        private const string SEPARATOR = ",";

        /// <summary>
        /// Writes the rows of the table (after a line of column names when includeHeader is set)
        /// to path. Returns false when the file cannot be written.
        /// </summary>
        public static bool ToCsv(DataTable table, string path, bool includeHeader)
        {
            var text = new StringBuilder();
            if (includeHeader)
            {
                text.AppendLine(string.Join(SEPARATOR, table.Columns.Cast<DataColumn>().Select(column => Quote(column.ColumnName))));
            }
            foreach (DataRow row in table.Rows)
            {
                text.AppendLine(string.Join(SEPARATOR, row.ItemArray.Select(item => Quote(Convert.ToString(item)))));
            }

            try
            {
                File.WriteAllText(path, text.ToString());
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Quotes a field that holds the separator, a quote or a line break, doubling its quotes.
        /// </summary>
        public static string Quote(string field)
        {
            if (field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return field;
            }
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }
}
