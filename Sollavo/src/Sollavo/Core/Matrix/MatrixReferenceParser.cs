using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// This static class has methods to parse and manipulate string values that represent matrix references.
    /// </summary>
    public static class MatrixReferenceParser
    {
        /// <summary>
        /// Names made only of ASCII letters, digits, underscore and dot may be written without
        /// quotes; an empty string also matches, so it never needs quotes.
        /// </summary>
        private static readonly Regex _notNeedQuotes = new Regex(@"^[_a-zA-Z0-9.]*$", RegexOptions.None,
            Constants.RegexTimeout);

        /// <summary>
        /// Range checks run only in DEBUG builds; release builds skip these calls entirely,
        /// arguments included.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckRowInRange(int row)
        {
            if (row < 1 || row > MatrixPos.MaxRow)
            {
                throw new ArgumentOutOfRangeException("row", "Row out of range 1-65536");
            }
        }

        [Conditional("DEBUG")]
        private static void CheckColInRange(int col)
        {
            if (col < 1 || col > MatrixPos.MaxCol)
            {
                throw new ArgumentOutOfRangeException("col", "Column out of range 1-65536");
            }
        }

        /// <summary>
        /// Empty body, so calls to it check nothing even in DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckRowAndColInRange(int row, int col)
        {
        }

        /// <summary>
        /// Advances strPos only on a match, so a failed optional token leaves the position
        /// untouched.
        /// </summary>
        private static bool ConsumeCharacter(string str, ref int strPos, char c)
        {
            if (strPos < str.Length && str[strPos] == c)
            {
                ++strPos;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps A..Z or a..z to 1..26, case-insensitive; any other character gives -1.
        /// </summary>
        private static int LetterToColNum(char c)
        {
            if (c >= 'a' && c <= 'z')
            {
                const int a = 'a';
                return (c - a) + 1;
            }
            if (c >= 'A' && c <= 'Z')
            {
                const int A = 'A';
                return (c - A) + 1;
            }
            return -1;
        }

        /// <summary>
        /// Reads one or two column letters, so at most two letters are accepted; e.g. "AB" gives
        /// 1*26+2 = 28, "IV" gives 9*26+22 = 256. A third letter, or a non-ASCII letter after them,
        /// rejects the reference. On failure strPos may already have moved past the letters.
        /// </summary>
        private static int StringToColNum(string str, ref int strPos)
        {
            int col = -1;
            if (strPos < str.Length)
            {
                col = LetterToColNum(str[strPos]);
                if (col <= 0) return -1;
                ++strPos;
            }
            if (strPos < str.Length)
            {
                int colTmp = LetterToColNum(str[strPos]);
                if (colTmp <= 0)
                {
                    if (Char.IsLetter(str[strPos]))
                    {
                        return -1; // bogus input
                    }
                    // otherwise, return the single letter as a result
                }
                else
                {
                    ++strPos;
                    // Values above 256 are rejected, so "IW" (257) and beyond fail.
                    col = col * 26 + colTmp;
                    if (col > 256)
                        return -1; // out of range
                }
            }
            // Also catches a non-ASCII letter right after a single letter, which LetterToColNum
            // does not accept.
            if (strPos < str.Length && Char.IsLetter(str[strPos]))
            {
                return -1; // bogus input
            }
            return col;
        }

        /// <summary>
        /// Reads a run of decimal digits; returns -1 with strPos unchanged when there are none, the
        /// value is not in 1..65536, or it overflows Int32.
        /// </summary>
        private static int StringToRowNum(string str, ref int strPos)
        {
            int endPos = strPos;
            while (endPos < str.Length && Char.IsDigit(str[endPos]))
            {
                ++endPos;
            }
            int row = -1;
            if (endPos > strPos)
            {
                if (Int32.TryParse(str.Substring(strPos, endPos - strPos), out row))
                {
                    if (row < 1 || row > MatrixPos.MaxRow)
                    {
                        row = -1;
                    }
                    else
                    {
                        // Advances only once the row is known valid, so a rejected row leaves
                        // strPos at the first digit.
                        strPos += endPos - strPos;
                    }
                }
                else
                {
                    row = -1;
                }
            }
            return row;
        }

        /// <summary>
        /// Parses a string representation of a matrix reference into a <see cref="MatrixPos"/>.
        /// </summary>
        /// <param name="str">The string containing the reference(s). This can contain matrix positions with or without $ prefixing.</param>
        /// <param name="strPos">IN: A variable containing the position in <paramref name="str"/> to start parsing.
        /// OUT: When the function returns, this is set to the next character position within <paramref name="str"/>
        /// beyond the parsed reference.</param>
        /// <param name="matrixPos">Set to the matrix position on exit. If the reference could not be
        /// parsed, <see cref="MatrixPos.InvalidCell"/> is returned.</param>
        /// <param name="rowAbs">Set to true if the row is absolute, false if not.</param>
        /// <param name="colAbs">Set to true if the column is absolute, false if not.</param>
        /// <returns>True if a matrix reference was found at strPos.</returns>
        public static bool StringToRef(string str, ref int strPos, out MatrixPos matrixPos, out bool rowAbs, out bool colAbs)
        {
            // Column comes first, then the row, e.g. "$B$12" gives column 2, row 12 with both
            // absolute flags set. A '$' is consumed even when the rest then fails, so on false
            // strPos is not restored.
            rowAbs = false;
            colAbs = ConsumeCharacter(str, ref strPos, '$');
            int col = StringToColNum(str, ref strPos);
            if (col <= 0)
            {
                matrixPos = MatrixPos.InvalidCell;
                return false;
            }
            rowAbs = ConsumeCharacter(str, ref strPos, '$');
            int row = StringToRowNum(str, ref strPos);
            if (row <= 0)
            {
                matrixPos = MatrixPos.InvalidCell;
                return false;
            }
            matrixPos = new MatrixPos(row, col);
            return true;
        }

        /// <summary>
        /// Parses a string representation of a matrix reference into a <see cref="MatrixPos"/>.
        /// </summary>
        /// <param name="str">The string containing the reference. This can contain matrix position with or without $ prefixing.</param>
        /// <param name="strPos">IN: A variable containing the position in <paramref name="str"/> to start parsing.
        /// OUT: When the function returns, this is set to the next character position within <paramref name="str"/>
        /// beyond the parsed reference.</param>
        /// <param name="matrixPos">Set to the matrix position on exit. If the reference could not be
        /// parsed, <see cref="MatrixPos.InvalidCell"/> is returned.</param>
        /// <returns>True if a matrix reference was found at strPos.</returns>
        public static bool StringToRef(string str, ref int strPos, out MatrixPos matrixPos)
        {
            bool rowAbs;
            bool colAbs;
            return StringToRef(str, ref strPos, out matrixPos, out rowAbs, out colAbs);
        }

        /// <summary>
        /// Parses a string representation of a matrix reference into a <see cref="MatrixPos"/>.
        /// </summary>
        /// <param name="str">The string containing the reference to the cell. It can contain $ to indicate abolute position.</param>
        /// <param name="matrixPos">Set to the matrix position to the reference. Set to <see cref="MatrixPos.InvalidCell"/> if reference could not be parsed.</param>
        /// <returns>True if string contained a valid formatted reference, false if not.</returns>
        public static bool StringToRef(string str, out MatrixPos matrixPos)
        {
            int strPos = 0;
            bool rowAbs;
            bool colAbs;
            if (StringToRef(str, ref strPos, out matrixPos, out rowAbs, out colAbs))
            {
                // Trailing text after a valid cell, e.g. "A1x", makes the whole string invalid.
                if (strPos != str.Length)
                {
                    return false; // need to consume the whole string
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse a string into a <see cref="MatrixRange"/>. The string must be a valid reference (e.g. "A3:B6").
        /// If the string can not be parsed, the function returns false and <paramref name="range"/> is set to <see cref="MatrixRange.InvalidRange"/>.
        /// </summary>
        /// <param name="reference">String containing a reference value (e.g. "A3:B6")</param>
        /// <param name="range">Resulting matrix range.</param>
        /// <param name="allowSingleCellRef">Should single cell references be allowed?</param>
        /// <returns>True if it was possible to parse the string into a matrix range.</returns>
        public static bool StringToRef(string reference, out MatrixRange range, bool allowSingleCellRef)
        {
            int strPos = 0;
            // Trailing text after the range fails the parse even though the range itself was read.
            return StringToRef(reference, ref strPos, out range, allowSingleCellRef) && strPos == reference.Length;
        }

        /// <summary>
        /// Reads "first:last" or, if allowed, a lone cell used as both corners. The corners are
        /// passed on as written, so "B6:A3" is not reordered here.
        /// </summary>
        public static bool StringToRef(string reference, ref int strPos, out MatrixRange range, bool allowSingleCellRef)
        {
            MatrixPos firstPos;
            if (!StringToRef(reference, ref strPos, out firstPos))
            {
                range = MatrixRange.InvalidRange;
                return false;
            }
            MatrixPos lastPos;
            if (ConsumeCharacter(reference, ref strPos, ':'))
            {
                if (!StringToRef(reference, ref strPos, out lastPos))
                {
                    range = MatrixRange.InvalidRange;
                    return false;
                }
            }
            else if (allowSingleCellRef)
            {
                lastPos = firstPos;
            }
            else
            {
                range = MatrixRange.InvalidRange;
                return false;
            }
            range = new MatrixRange(firstPos, lastPos);
            return true;
        }

        /// <summary>
        /// Same as the range overload above but also reports the '$' flags of both corners; the
        /// whole string must be consumed.
        /// </summary>
        public static bool StringToRef(string reference, out MatrixRange range, out bool row1Abs, out bool col1Abs, out bool row2Abs, out bool col2Abs, bool allowSingleCellRef)
        {
            int strPos = 0;
            return StringToRef(reference, ref strPos, out range, out row1Abs, out col1Abs, out row2Abs, out col2Abs, allowSingleCellRef) && strPos == reference.Length;
        }

        public static bool StringToRef(string reference, ref int strPos, out MatrixRange range, out bool row1Abs, out bool col1Abs, out bool row2Abs, out bool col2Abs, bool allowSingleCellRef)
        {
            MatrixPos firstPos;
            if (!StringToRef(reference, ref strPos, out firstPos, out row1Abs, out col1Abs))
            {
                range = MatrixRange.InvalidRange;
                row2Abs = false;
                col2Abs = false;
                return false;
            }
            MatrixPos lastPos;
            if (ConsumeCharacter(reference, ref strPos, ':'))
            {
                if (!StringToRef(reference, ref strPos, out lastPos, out row2Abs, out col2Abs))
                {
                    range = MatrixRange.InvalidRange;
                    return false;
                }
            }
            else if (allowSingleCellRef)
            {
                // A single-cell range copies the first cell's absolute flags to the second corner.
                lastPos = firstPos;
                row2Abs = row1Abs;
                col2Abs = col1Abs;
            }
            else
            {
                range = MatrixRange.InvalidRange;
                row2Abs = false;
                col2Abs = false;
                return false;
            }
            range = new MatrixRange(firstPos, lastPos);
            return true;
        }

        /// <summary>
        /// Parse different ways of a naming a form.
        /// <example>
        /// <dl>
        /// <dt>"foo.bar"</dt><dt>form="", formOrSheet="foo", reference="bar"</dt>
        /// <dt>"[foo]bar.fubar"</dt><dt>form="foo", formOrSheet="bar", reference="fubar"</dt>
        /// <dt>"'that''s it!'!foo"</dt><dt>form="", formOrSheet="that's it!", reference="foo"</dt>
        /// <dt>"[foo]'mhm. yes indeed'!fubar"</dt><dt>form="foo", formOrSheet="mhm. yes indeed", reference="fubar"</dt>
        /// </dl>
        /// </example>
        /// </summary>
        /// <param name="source">String that is to be parsed.</param>
        /// <param name="form">Parsed form from the string.</param>
        /// <param name="formOrSheet">Parsed form or sheet from the string.</param>
        /// <param name="reference">Parsed reference from the string.</param>
        public static void ParseRef(string source, out string form, out string formOrSheet, out string reference)
        {
            // Splits at the last '!', so a '!' inside a quoted name stays in the form or sheet
            // part.
            int refB = source.LastIndexOf('!');
            if (refB < 0)
            {
                // valid, since a) form or sheet must not exist (can't be deduced otherwise) and b) a single reference is valid only on one sheet
                reference = source;
                form = "";
                formOrSheet = "";
                return;
            }
            reference = source.Substring(refB + 1);
            source = source.Substring(0, refB);
            // The first and last quotes in the prefix are stripped as the quote pair, then doubled
            // quotes are collapsed, e.g. "'that''s it!'" becomes "that's it!".
            int quotation = source.IndexOf('\'');
            int endQuotation = source.LastIndexOf('\'');
            // can't be a true sheet or form reference, since they wouldn't be quoted like this
            if (quotation >= 0 && endQuotation > quotation)
            {
                // remove the outer "'" characters and the "''" relates to itself:
                source = source.Substring(0, quotation) + source.Substring(quotation + 1, endQuotation - quotation - 1) + source.Substring(endQuotation + 1);
                source = source.Replace("''", "'"); // remove '' -> ' definition
            }
            // When '[' is present the text from index 1 up to the first ']' is the form and the
            // rest the sheet, e.g. "[foo]bar" gives form "foo", sheet "bar"; the '[' is assumed to
            // be the first character.
            int formDelimB = source.IndexOf('[');
            int formDelimE = source.IndexOf(']');
            if (formDelimB >= 0)
            {
                form = source.Substring(1, formDelimE - 1);
                formOrSheet = source.Substring(formDelimE + 1);
                return;
            }
            form = "";
            formOrSheet = source;
        }

        /// <summary>
        /// Writes the column letters for a 1-based column: 28 becomes "AB", 256 becomes "IV".
        /// Values of 0 or less append nothing; above 256 only one letter is written.
        /// </summary>
        private static StringBuilder ColNumToString(ref StringBuilder buff, int col)
        {
            --col;
            if (col > 25 && col < 256)
            {
                buff.Append((char)('A' - 1 + (col / 26)));
            }
            if (col >= 0)
            {
                buff.Append((char)('A' + (col % 26)));
            }
            return buff;
        }
        /// <summary>
        /// Returns the string for a column index.
        /// Range check is not performed.
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public static string ColNumToString(int col)
        {
            StringBuilder buff = new StringBuilder();
            return ColNumToString(ref buff, col).ToString();
        }

        /// <summary>
        /// Writes the column part before the row, each with its own '$' when absolute, e.g. (true,
        /// 5, false, 3) gives "C$5".
        /// </summary>
        public static string A1Reference(bool rowAbs, int row, bool colAbs, int col)
        {
            StringBuilder buff = new StringBuilder();
            if (colAbs)
            {
                buff.Append("$");
            }
            ColNumToString(ref buff, col);
            if (rowAbs)
            {
                buff.Append("$");
            }
            buff.Append(row.ToString());
            return buff.ToString();
        }
        /// <summary>
        /// Whether the sheet and/or form names need to be quoted or not.
        /// </summary>
        /// <param name="sheetAndOrForm"></param>
        /// <returns></returns>
        public static bool SheetNeedsQuotes(string sheetAndOrForm)
        {
            // these characters are "known good" for quotes
            return !_notNeedQuotes.IsMatch(sheetAndOrForm);
        }
        /// <summary>
        /// Doubling quotes is the inverse of the "''" collapse in ParseRef.
        /// </summary>
        private static string EscapeSingleQuotes(string txt)
        {
            return txt.Replace("'", "''");
        }
        /// <summary>
        /// Quotes the sheet whether it was needed or not.
        /// The given string (<paramref name="sheetAndOrForm"/>) 
        /// is not checked against characters that might need quotes.
        /// </summary>
        /// <param name="sheetAndOrForm"></param>
        /// <returns></returns>
        public static string QuoteSheetName(string sheetAndOrForm)
        {
            return "'" + EscapeSingleQuotes(sheetAndOrForm) + "'";
        }

        /// <summary>
        /// Plain names are returned unchanged so that simple references stay unquoted.
        /// </summary>
        private static string QuoteSheetIfNeeded(string sheetAndOrForm)
        {
            if (!SheetNeedsQuotes(sheetAndOrForm)) return sheetAndOrForm;
            return QuoteSheetName(sheetAndOrForm);
        }
        /// <summary>
        /// This does not return '!' separation of sheet/form and the reference.
        /// Instead, it returns a quoted "[form]sheet".
        /// </summary>
        /// <param name="form"></param>
        /// <param name="formOrSheet"></param>
        /// <returns></returns>
        public static string FormSheetToString(string form, string formOrSheet)
        {
            // Null and empty count the same, so an empty pair yields "" with no brackets.
            if (String.IsNullOrEmpty(form))
            {
                if (String.IsNullOrEmpty(formOrSheet))
                {
                    return "";
                }
                return QuoteSheetIfNeeded(formOrSheet);
            }
            // form was set:
            if (String.IsNullOrEmpty(formOrSheet))
            {
                // and sheet wasn't:
                return QuoteSheetIfNeeded(form);
            }
            // When either part needs quotes, the whole "[form]sheet" is quoted as one unit,
            // matching how ParseRef strips one outer quote pair.
            if (SheetNeedsQuotes(form) || SheetNeedsQuotes(formOrSheet))
            {
                return QuoteSheetName("[" + form + "]" + formOrSheet);
            }
            return "[" + form + "]" + formOrSheet;
        }

        /// <summary>
        /// Concatenates the form, sheet and reference into a real full reference (e.g.: "'c:\mtx.sollavo'!A1")
        /// </summary>
        /// <param name="form">Form path string (or empty).</param>
        /// <param name="formOrSheet">Form sheet name string (or empty).</param>
        /// <param name="reference">Reference string.</param>
        /// <returns>Concatenated form, sheet and reference.</returns>
        public static string BuildRef(string form, string formOrSheet, string reference)
        {
            // No prefix means no '!', so a bare reference round-trips through ParseRef unchanged.
            if (String.IsNullOrEmpty(form) && String.IsNullOrEmpty(formOrSheet))
            {
                return reference;
            }
            return FormSheetToString(form, formOrSheet) + "!" + reference;
        }
    }
}
