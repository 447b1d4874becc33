/*
 * Checks how Splitter detects delimiters and how it maps delimiter enum values to their characters
 * and strings. The theories give text that uses one kind of delimiter and expect the matching enum
 * value. The facts cover each lookup and the rejection of AutoDetect. They also cover the fallback
 * when the text has no delimiter and the winner when several candidates appear together.
 */
using System;
using Xunit;

namespace Misadex.RawInput.Tests
{
    /// <summary>
    /// Tests of delimiter detection and of the delimiter lookups in Splitter.
    /// </summary>
    public class SplitterTests
    {
        /// <summary>
        /// Each case repeats one row delimiter twice. The LF-then-CR text expects
        /// LineFeedCarriageReturn, not LineFeed or CarriageReturn, although it holds both single
        /// characters.
        /// </summary>
        [Theory]
        [InlineData("a\rb\r", RowDelimiter.CarriageReturn)]
        [InlineData("a\nb\n", RowDelimiter.LineFeed)]
        [InlineData("a\r\nb\r\n", RowDelimiter.CarriageReturnLineFeed)]
        [InlineData("a\n\rb\n\r", RowDelimiter.LineFeedCarriageReturn)]
        public void AnalyzeRowDelimiterPicksTheDelimiterOfTheText(string text, RowDelimiter expected)
        {
            Assert.Equal(expected, Splitter.AnalyzeRowDelimiter(text));
        }

        [Theory]
        [InlineData("a\tb\tc", FieldDelimiter.Tabs)]
        [InlineData("a;b;c", FieldDelimiter.Semicolon)]
        [InlineData("a,b,c", FieldDelimiter.Comma)]
        [InlineData("a|b|c", FieldDelimiter.Pipes)]
        public void AnalyzeFieldDelimiterPicksTheDelimiterOfTheText(string text, FieldDelimiter expected)
        {
            Assert.Equal(expected, Splitter.AnalyzeFieldDelimiter(text));
        }

        [Fact]
        public void GetDelimitersMapEachValueAndRejectAutoDetect()
        {
            Assert.Equal('\t', Splitter.GetFieldDelimiter(FieldDelimiter.Tabs));
            Assert.Equal(';', Splitter.GetFieldDelimiter(FieldDelimiter.Semicolon));
            Assert.Equal(',', Splitter.GetFieldDelimiter(FieldDelimiter.Comma));
            Assert.Equal('|', Splitter.GetFieldDelimiter(FieldDelimiter.Pipes));
            Assert.Equal("\r", Splitter.GetRowDelimiter(RowDelimiter.CarriageReturn));
            Assert.Equal("\n", Splitter.GetRowDelimiter(RowDelimiter.LineFeed));
            Assert.Equal("\r\n", Splitter.GetRowDelimiter(RowDelimiter.CarriageReturnLineFeed));
            Assert.Equal("\n\r", Splitter.GetRowDelimiter(RowDelimiter.LineFeedCarriageReturn));
            // AutoDetect names no concrete delimiter, so both lookups are expected to throw
            // ArgumentOutOfRangeException instead of returning some default.
            Assert.Throws<ArgumentOutOfRangeException>(() => Splitter.GetFieldDelimiter(FieldDelimiter.AutoDetect));
            Assert.Throws<ArgumentOutOfRangeException>(() => Splitter.GetRowDelimiter(RowDelimiter.AutoDetect));
        }

        [Fact]
        public void DetectionFallsBackAndBreaksTiesInCheckOrder()
        {
            // No delimiter at all.
            Assert.Equal(RowDelimiter.LineFeed, Splitter.AnalyzeRowDelimiter("abc"));
            // With no delimiter present, rows fall back to LineFeed and fields fall back to Tabs.
            Assert.Equal(FieldDelimiter.Tabs, Splitter.AnalyzeFieldDelimiter("abc"));

            // LF before CR; tab, then semicolon, then pipe, then comma.
            Assert.Equal(RowDelimiter.LineFeed, Splitter.AnalyzeRowDelimiter("a\rb\nc"));
            // Each string holds one of every remaining candidate, so the result shows the
            // precedence: '\t' beats ';', '|' and ','; then ';' beats '|' and ','; then '|' beats
            // ','.
            Assert.Equal(FieldDelimiter.Tabs, Splitter.AnalyzeFieldDelimiter("a\tb;c|d,e"));
            Assert.Equal(FieldDelimiter.Semicolon, Splitter.AnalyzeFieldDelimiter("a;b|c,d"));
            Assert.Equal(FieldDelimiter.Pipes, Splitter.AnalyzeFieldDelimiter("a|b,c"));

            // Whitespace-only text: rows fall back to LineFeed, tabs still count for fields.
            Assert.Equal(RowDelimiter.LineFeed, Splitter.AnalyzeRowDelimiter(" \r\n\r\n "));
            // The tab between spaces is still picked up, so whitespace-only input is not treated
            // as delimiter-free by field detection.
            Assert.Equal(FieldDelimiter.Tabs, Splitter.AnalyzeFieldDelimiter(" \t "));
        }
    }
}
