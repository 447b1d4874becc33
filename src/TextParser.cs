/*
 * Turns delimited text into a DataTable by splitting it into rows and then fields, detecting
 * either delimiter when it is set to AutoDetect. Columns are added whenever a row is wider than
 * the table so far, and the first row can supply the column names. A row that throws is logged and
 * skipped.
 */
using System;
using System.Linq;
using System.Text;
using log4net;
using System.Reflection;
using System.Data;

namespace Misadex.RawInput
{
    public class TextParser
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Encoding DefaultEncoding { get; private set; }

        public TextParser(Encoding defaultEncoding = null)
        {
            this.DefaultEncoding = defaultEncoding ?? Encoding.Unicode;
        }

        public DataTable GetTable(string inputText, RowDelimiter rowDelimiter = RowDelimiter.AutoDetect, FieldDelimiter fieldDelimiter = FieldDelimiter.AutoDetect, bool hasHeaders = false, bool forceSingleColumn = false)
        {
            if (rowDelimiter == RowDelimiter.AutoDetect)
            {
                rowDelimiter = Splitter.AnalyzeRowDelimiter(inputText);
            }

            if (fieldDelimiter == FieldDelimiter.AutoDetect)
            {
                fieldDelimiter = Splitter.AnalyzeFieldDelimiter(inputText);
            }

            Log.DebugFormat("Using Row Delimiter {0} and field delimiter {1}", rowDelimiter, fieldDelimiter);

            var table = new DataTable();

            // Blank or whitespace-only input returns null rather than an empty table, after
            // delimiter detection has already run.
            if (String.IsNullOrWhiteSpace(inputText))
                return null;

            var rowDelimiters = new string[] { Splitter.GetRowDelimiter(rowDelimiter) };
            var fieldDelimiters = new char[] { Splitter.GetFieldDelimiter(fieldDelimiter) };
            // RemoveEmptyEntries drops blank lines here, and empty fields in the field split, so
            // "a,,b" yields two values and "b" lands in the second column.
            var rows = inputText.Split(rowDelimiters, StringSplitOptions.RemoveEmptyEntries);
            bool firstRow = true;
            foreach(var row in rows)
            {
                var cols = forceSingleColumn ? new string[] { row } : row.Split(fieldDelimiters, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    int columnCount = table.Columns.Count;
                    // The table widens to fit the widest row seen so far; a shorter row leaves its
                    // trailing cells at their default value.
                    while (cols.Count() > columnCount)
                    {
                        // IndexOf equals the position only for a name's first occurrence: for
                        // headers "id,name,id" the third lookup returns 0, not 2.
                        if (hasHeaders && firstRow && Array.IndexOf(cols, cols[columnCount]) == columnCount)
                        {
                            table.Columns.Add(cols[columnCount]);
                        }
                        else
                        {
                            // Data-driven columns, and a header name that repeats an earlier one, get
                            // GUID names so each name is unique within the table.
                            table.Columns.Add(Guid.NewGuid().ToString());
                        }

                        columnCount = table.Columns.Count;
                    }

                    DataRow newRow = table.NewRow();
                    
                    for (int i = 0; i < cols.Length; i++)
                    {
                        newRow[i] = cols[i];
                    }

                    if(!hasHeaders || !firstRow)
                        table.Rows.Add(newRow);
                    
                    // This is reached only when the row succeeded, so if the first row fails, the
                    // next row is taken as the header.
                    firstRow = false;
                }
                catch (Exception ex)
                {
                    Log.Error("Error parsing table", ex);
                }
            }

            Log.DebugFormat("Input text parsed to {0} rows, {1} columns", table.Rows.Count, table.Columns.Count);
            return table;
        }
    }
}
