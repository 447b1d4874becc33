/*
 * Guesses how a block of raw text splits into rows and fields, and maps the chosen delimiters back
 * to the literal characters. Each Analyze method counts every candidate delimiter, takes the
 * highest count, and breaks ties by a fixed order of checks. The Get methods turn the returned
 * enum values into the char or string to split on. The Analyze methods never return AutoDetect,
 * and the Get methods throw for it.
 */
using System;
using System.Linq;

namespace Misadex.RawInput
{
    /// <summary>
    /// Class that can find row/field delimiters
    /// </summary>
    public static class Splitter
    {
        /// <summary>
        /// Returns the RowDelimiter to s String
        /// </summary>
        public static RowDelimiter AnalyzeRowDelimiter(string inputText)
        {
            // Whitespace-only input returns LineFeed before any counting, so text made only of
            // "\r\n" pairs still yields LineFeed.
            if (string.IsNullOrWhiteSpace(inputText))
            {
                return RowDelimiter.LineFeed;
            }

            int carriageReturnLineFeedCount = countString(inputText, "\r\n");
            int lineFeedCarriageReturnCount = countString(inputText, "\n\r");
            // These single-character counts include the characters inside the pairs counted above.
            // For "a\r\nb\r\nc" all of CR, LF and CRLF count 2, while LF-CR counts 0.
            int carriageReturnCount = countString(inputText, "\r");
            int lineFeedCount = countString(inputText, "\n");

            int max = new int[] { carriageReturnLineFeedCount, lineFeedCarriageReturnCount, carriageReturnCount, lineFeedCount }.Max();

            if (max == 0)
            {
                return RowDelimiter.LineFeed;
            }

            // Ties go to the first check that matches, so pairs beat single characters. In the
            // example above, CRLF is checked first and wins over the equal LF and CR counts.
            if (carriageReturnLineFeedCount == max)
            {
                return RowDelimiter.CarriageReturnLineFeed;
            }

            if (lineFeedCarriageReturnCount == max)
            {
                return RowDelimiter.LineFeedCarriageReturn;
            }

            // When LF and CR counts tie with no winning pair, LineFeed is chosen over
            // CarriageReturn.
            if (lineFeedCount == max)
            {
                return RowDelimiter.LineFeed;
            }

            if (carriageReturnCount == max)
            {
                return RowDelimiter.CarriageReturn;
            }

            throw new InvalidOperationException("RowDelimiter not found");
        }

        /// <summary>
        /// Get the FieldDelimiter for a SquaredText
        /// </summary>
        public static FieldDelimiter AnalyzeFieldDelimiter(string inputText)
        {
            // Unlike row detection, whitespace-only text still gets counted here, so a run of tabs
            // yields Tabs by count rather than by default.
            if (string.IsNullOrEmpty(inputText))
            {
                return FieldDelimiter.Tabs;
            }

            char[] testStringChars = inputText.ToCharArray();
            int tabCount = countChars(testStringChars, '\t');
            int commaCount = countChars(testStringChars, ',');
            int semicolonCount = countChars(testStringChars, ';');
            int pipeCount = countChars(testStringChars, '|');

            int max = new int[] { tabCount, commaCount, semicolonCount, pipeCount }.Max();
            if (max == 0)
            {
                return FieldDelimiter.Tabs;
            }

            // Ties resolve in the order tab, semicolon, pipe, comma. For "a,b;c" comma and
            // semicolon both count 1 and Semicolon is returned.
            if (tabCount == max)
            {
                return FieldDelimiter.Tabs;
            }

            if (semicolonCount == max)
            {
                return FieldDelimiter.Semicolon;
            }

            if (pipeCount == max)
            {
                return FieldDelimiter.Pipes;
            }

            if (commaCount == max)
            {
                return FieldDelimiter.Comma;
            }

            throw new InvalidOperationException("FieldDelimiter not found");
        }

        /// <summary>
        /// Gets the Delimiter as char
        /// </summary>
        public static char GetFieldDelimiter(FieldDelimiter fieldDelimiter)
        {
            switch (fieldDelimiter)
            {
                case FieldDelimiter.Tabs:
                    return '\t';
                case FieldDelimiter.Semicolon:
                    return ';';
                case FieldDelimiter.Comma:
                    return ',';
                case FieldDelimiter.Pipes:
                    return '|';
                // AutoDetect and any undefined enum value land here, so callers must resolve
                // AutoDetect before asking for a character.
                default:
                    throw new ArgumentOutOfRangeException("fieldDelimiter");
            }
        }

        /// <summary>
        /// Gets the RowDelimiter as string
        /// </summary>
        public static string GetRowDelimiter(RowDelimiter rowDelimiter)
        {
            switch (rowDelimiter)
            {
                case RowDelimiter.CarriageReturn:
                    return "\r";
                case RowDelimiter.LineFeed:
                    return "\n";
                case RowDelimiter.CarriageReturnLineFeed:
                    return "\r\n";
                case RowDelimiter.LineFeedCarriageReturn:
                    return "\n\r";
                // AutoDetect and any undefined value throw here, the same as in GetFieldDelimiter.
                default:
                    throw new ArgumentOutOfRangeException("rowDelimiter");
            }
        }

        internal static int countChars(char[] testchars, char lookFor)
        {
            int count = 0;
            for (int i = testchars.Length - 1; i >= 0; i--)
            {
                if (testchars[i] == lookFor)
                {
                    count++;
                }
            }
            return count;
        }

        internal static int countString(string inputString, string lookFor)
        {
            // String.Replace removes non-overlapping matches from left to right, so the length
            // lost divided by the pattern length is the match count. For "\r\n\r\n" and "\r\n"
            // this gives (4 - 0) / 2 = 2. For "\n\r" on the same text it finds only the single
            // match at index 1.
            return (inputString.Length - inputString.Replace(lookFor, "").Length) / lookFor.Length;
        }
    }

    /// <summary>
    /// Enum to select special char
    /// </summary>
    public enum FieldDelimiter
    {
        AutoDetect = 0,
        Tabs = 1,
        Semicolon = 2,
        Comma = 3,
        Pipes = 4,
    }

    /// <summary>
    /// Enum for special symbol
    /// </summary>
    public enum RowDelimiter
    {
        AutoDetect = 0,
        CarriageReturn = 1,
        LineFeed = 2,
        CarriageReturnLineFeed = 3,
        LineFeedCarriageReturn = 4,
    }
}
