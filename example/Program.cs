using System;
using System.Data;
using System.Linq;

namespace Misadex.RawInput.Example
{
    /// <summary>
    /// Reads delimited text from standard input and prints the table that TextParser makes of it.
    /// Pass --headers to take the first row as column names.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            bool hasHeaders = args.Contains("--headers");
            string text = Console.In.ReadToEnd();

            log4net.Config.BasicConfigurator.Configure();

            DataTable table = new TextParser().GetTable(text, hasHeaders: hasHeaders);
            if (table == null)
            {
                Console.WriteLine("Nothing to parse: the input is blank.");
                return;
            }

            if (hasHeaders)
            {
                Console.WriteLine(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(column => column.ColumnName)));
            }

            foreach (DataRow row in table.Rows)
            {
                Console.WriteLine(string.Join(" | ", row.ItemArray));
            }
        }
    }
}
