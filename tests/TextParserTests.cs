/*
 * Exercises TextParser.GetTable from text to DataTable: delimiter detection, header rows, extra
 * columns for wider rows, named delimiters, single-column mode and blank input. It also checks the
 * debug messages that GetTable logs. Results are read back through the cells helper, so missing
 * cells compare as null. The logging test attaches a MemoryAppender to the log repository of
 * TextParser's assembly and matches the rendered messages exactly.
 */
using System;
using System.Data;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace Misadex.RawInput.Tests
{
    /// <summary>
    /// Tests of TextParser.GetTable and of what it logs.
    /// </summary>
    public class TextParserTests
    {
        /// <summary>
        /// Turns a row's ItemArray into strings and maps DBNull.Value to null. Every other cell is
        /// cast to string, so a cell that is not a string would throw InvalidCastException.
        /// </summary>
        private static string[] cells(DataRow row)
        {
            return row.ItemArray.Select(cell => cell == DBNull.Value ? null : (string)cell).ToArray();
        }

        [Fact]
        public void GetTableDetectsDelimitersAndTakesHeaders()
        {
            // CRLF rows with ';' fields. With hasHeaders, the first row becomes the column names
            // and two data rows remain; the trailing CRLF adds no empty row.
            DataTable table = new TextParser().GetTable("name;age\r\nAnn;31\r\nBob;42\r\n", hasHeaders: true);

            Assert.Equal(new[] { "name", "age" }, table.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new[] { "Ann", "31" }, cells(table.Rows[0]));
            Assert.Equal(new[] { "Bob", "42" }, cells(table.Rows[1]));

            // A repeated header name gets a unique name; the header row still names the rest, and
            // the next row stays data.
            DataTable repeated = new TextParser().GetTable("k,k,n\nx,y,z\n", hasHeaders: true);
            Assert.Equal("k", repeated.Columns[0].ColumnName);
            // Only the first and third names are asserted, so the test does not pin down the name
            // made for the second 'k'.
            Assert.Equal("n", repeated.Columns[2].ColumnName);
            Assert.Equal(new[] { "x", "y", "z" }, cells(repeated.Rows.Cast<DataRow>().Single()));
        }

        [Fact]
        public void GetTableLogsDelimitersAndCounts()
        {
            var appender = new MemoryAppender();
            // Configures the repository that TextParser's assembly logs to, so the appender
            // receives the parser's events.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(TextParser).Assembly), appender);

            new TextParser().GetTable("k,v\nx,y\n1,2\n", hasHeaders: true);

            LoggingEvent[] events = appender.GetEvents();
            Assert.Contains(events, e => e.Level == Level.Debug && e.RenderedMessage == "Using Row Delimiter LineFeed and field delimiter Comma");
            // The header row is not counted: three lines with hasHeaders give 2 data rows, and
            // 'k,v' gives 2 columns.
            Assert.Contains(events, e => e.Level == Level.Debug && e.RenderedMessage == "Input text parsed to 2 rows, 2 columns");
        }

        [Fact]
        public void GetTableAddsColumnsForWiderRowsAndDropsEmptyFields()
        {
            // The empty middle field of 'a,,b' is dropped, leaving a and b. The second row has
            // three fields, so a third column is added, and row 0's third cell stays DBNull, which
            // reads as null.
            DataTable table = new TextParser().GetTable("a,,b\nc,d,e");

            Assert.Equal(3, table.Columns.Count);
            Assert.Equal(new[] { "a", "b", null }, cells(table.Rows[0]));
            Assert.Equal(new[] { "c", "d", "e" }, cells(table.Rows[1]));
        }

        [Fact]
        public void GetTableHonoursNamedDelimitersAndSingleColumn()
        {
            var parser = new TextParser();

            // Explicit delimiters replace detection: rows split on CR and fields only on '|', so
            // ';' stays inside the first cell.
            DataTable named = parser.GetTable("1;2|3\r4;5|6", RowDelimiter.CarriageReturn, FieldDelimiter.Pipes);
            Assert.Equal(new[] { "1;2", "3" }, cells(named.Rows[0]));
            Assert.Equal(new[] { "4;5", "6" }, cells(named.Rows[1]));

            // forceSingleColumn keeps each row whole in one column, commas included.
            DataTable single = parser.GetTable("a,b\nc,d", forceSingleColumn: true);
            Assert.Single(single.Columns.Cast<DataColumn>());
            Assert.Equal(new[] { "a,b" }, cells(single.Rows[0]));
            Assert.Equal(new[] { "c,d" }, cells(single.Rows[1]));
        }

        [Fact]
        public void GetTableReturnsNullForBlankInput()
        {
            // Spaces, CRLF and a tab but no content, so GetTable returns null rather than an empty
            // table.
            Assert.Null(new TextParser().GetTable(" \r\n\t "));
        }
    }
}
