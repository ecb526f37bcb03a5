/*
 * String helpers behind spreadsheet text functions and EFILE XML output. Substitute replaces every
 * ordinal occurrence of a substring, or only the nth. ExcelTrim strips outer spaces and collapses
 * inner runs, and IsPrint and IsClean classify characters. EfileXmlValue trims its data and skips
 * optional empty or "0" values. It then emits raw data or an open, close or contained tag, passing
 * attributes through ParseAttribute and text through EscapeXml. An unparseable attribute fails the
 * whole Result.
 */
using Sollavo.Core;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public static class ExcelStringHelpers
    {
        /// <summary>
        /// Sentinel nth value meaning every occurrence is replaced rather than just one.
        /// </summary>
        public const int SubstituteAll = -1;

        // little helper function to make finding the nth occurance easier
        private static int GetOccuranceIndex(string text, string oldText, int oldTextLength, int nthOccurance)
        {
            int offset = 0;
            int occuranceCount = 0;
            // Occurrences count from 1, so a request below 1, or beyond the last match, returns -1
            // and Substitute leaves the text unchanged.
            if (nthOccurance < 1)
                return -1;
            for (; ; )
            {
                var result = text.IndexOf(oldText, offset, StringComparison.Ordinal);
                if (result == -1)
                    return result;

                ++occuranceCount;
                if (occuranceCount == nthOccurance)
                    return result;

                // The next search resumes after the whole match, so occurrences never overlap. In
                // "aaaa" the second "aa" is at index 2, not 1.
                offset = result + oldTextLength;
            }
        }

        public static string Substitute(string text, string oldText, string newText, double nthOccurance)
        {
            // Convert.ToInt32 rounds halves to even, so both 1.5 and 2.5 select the second
            // occurrence.
            return ExcelStringHelpers.Substitute(text, oldText, newText, Convert.ToInt32(nthOccurance));
        }

        public static string Substitute(string text, string oldText, string newText, int nthOccurance = ExcelStringHelpers.SubstituteAll)
        {
            // deal w/ the "fall on your sword" default case
            if (nthOccurance == ExcelStringHelpers.SubstituteAll)
            {
                if (string.IsNullOrEmpty(text))
                    return string.Empty;

                // string.Replace rejects an empty search string, so an empty oldText returns the
                // text unchanged instead.
                if (!string.IsNullOrEmpty(oldText))
                    return text.Replace(oldText, newText);

                return text;
            }

            int oldTextLength = oldText.Length;
            int matchIndex = GetOccuranceIndex(text, oldText, oldTextLength, nthOccurance);
            if (matchIndex == -1)
                return text;

            // Replaces only the chosen match: Substitute("a-b-c", "-", "+", 2) finds index 3 and
            // returns "a-b+c".
            string substr1 = (matchIndex == 0) ? string.Empty : text.Substring(0, matchIndex);
            string substr2 = text.Substring(matchIndex + oldTextLength);

            return substr1 + newText + substr2;
        }

        /// <summary>
        /// Letters, digits, whitespace, punctuation and symbols count as printable; control
        /// characters do not.
        /// </summary>
        public static bool IsPrint(char c)
        {
            return
                char.IsLetterOrDigit(c) ||
                char.IsWhiteSpace(c) ||
                char.IsPunctuation(c) ||
                char.IsSymbol(c);
        }

        public static bool IsClean(char c)
        {
            // the ASCII encoding turns non-7-bit characters into '?', so only a real '?' counts as clean
            var cv = System.Text.Encoding.ASCII.GetBytes(new[] { c }, 0, 1)[0];
            // Only bytes 32 through 126 pass. Tab and DEL fail, and 'é' fails because it encodes
            // as '?' without being '?'.
            if (cv != '?')
                return (cv >= 32 && cv < 127);   // printing characters start at 32
            return c == '?';
        }

        /// <summary>
        /// Only U+0020 counts as a space here; tabs and other whitespace stay as content.
        /// </summary>
        private static int FindFirstNonSpace(string input)
        {
            int length = input.Length;
            for (int index = 0; index < length; ++index)
                if (input[index] != ' ') return index;

            return length;
        }

        private static int FindLastNonSpace(string input)
        {
            for (int index = input.Length - 1; index >= 0; --index)
                if (input[index] != ' ') return index;

            return -1;
        }

        public static string ExcelTrim(string input)
        {
            int leadingPosition = FindFirstNonSpace(input);
            int trailingPosition = FindLastNonSpace(input);

            StringBuilder outString = new StringBuilder();
            // Empty or all-space input makes FindFirstNonSpace return the length, so the result is
            // empty.
            if (leadingPosition != input.Length)
            {
                bool lastWasSpace = false;
                // Keeps the first space of each inner run, so "  a   b  " becomes "a b".
                for (int index = leadingPosition; index <= trailingPosition; index++)
                {
                    char curChar = input[index];
                    if (curChar == ' ')
                    {
                        if (!lastWasSpace)
                        {
                            outString.Append(' ');
                            lastWasSpace = true;
                        }
                    }
                    else
                    {
                        lastWasSpace = false;
                        outString.Append(curChar);
                    }
                }
            }
            return outString.ToString();
        }

        // handles all of the PRN "escape" requirements for use w/ EFILE
        // adds additional options to include/exclude escaping certain characters
        public static string EscapeXml(string input, bool encodeNon7Bit, bool escSingleQuote, bool escDoubleQuote)
        {
            StringBuilder escaped = new StringBuilder();

            string effectiveInput = input;
            for (int index = 0; index < effectiveInput.Length; ++index)
            {
                char currentChar = effectiveInput[index];
                // Markup characters always become entity references; each quote kind is escaped
                // only when its flag is set.
                switch (currentChar)
                {
                    case '&':
                        escaped.Append("&amp;");
                        break;
                    case '>':
                        escaped.Append("&gt;");
                        break;
                    case '"':
                        if (escDoubleQuote)
                        {
                            escaped.Append("&quot;");
                        }
                        else
                        {
                            escaped.Append(currentChar);
                        }
                        break;
                    case '<':
                        escaped.Append("&lt;");
                        break;
                    case '\'': // '
                        if (escSingleQuote)
                        {
                            escaped.Append("&apos;");
                        }
                        else
                        {
                            escaped.Append(currentChar);
                        }
                        break;
                    case '\n':
                        escaped.Append("&#x0A;");
                        break;
                    case '\r':
                        escaped.Append("&#x0D;"); // EFile compatible...
                        break;
                    default:
                        // With encodeNon7Bit, characters above 127 become decimal references, so
                        // 'é' is written &#233;. Without it they pass through unchanged.
                        if (encodeNon7Bit && currentChar > 127)     // ASCII is only defined to this point
                        {
                            escaped.Append("&#" + (int)currentChar + ";");
                        }
                        else if (currentChar < ' ')
                        {
                            // Other characters below a space, tab included, take the &Char(n)
                            // form, so a tab becomes &Char(9).
                            escaped.Append("&Char(" + (int)currentChar + ")");
                        }
                        else
                        {
                            escaped.Append(currentChar);
                        }
                        break;
                }
            }
            return escaped.ToString();
        }

        // turn attributes into the canonical format for EFile - note that on failure nothing is returned currently
        private static readonly Regex AttrType1 = new Regex("^\\s*(.*)\\s*=\\s*\"(.*)\"\\s*$", RegexOptions.Compiled, Constants.RegexTimeout);
        private static readonly Regex AttrType2 = new Regex("^\\s*(.*)\\s*=\\s*([^\"]*[^\"\\s]+)\\s*$", RegexOptions.Compiled, Constants.RegexTimeout);
        private static readonly Regex AttrType3 = new Regex("^\\s*(.*)\\s*=\\s*$", RegexOptions.Compiled, Constants.RegexTimeout); // empty value
        public static string ParseAttribute(string attribute)
        {
            // Quoted form: id="a<b" keeps the name, trims the value with ExcelTrim and escapes it
            // to id="a&lt;b". Single quotes stay as they are.
            var match = AttrType1.Match(attribute);
            if (match.Success)
            {
                string leftSide = match.Groups[1].Value;
                string rightSide = ExcelTrim(match.Groups[2].Value);    // don't escape single quotes! But do escape double quotes
                string softEscaped = EscapeXml(rightSide, true, false, true);
                return (leftSide + "=\"" + softEscaped + "\"");
            }
            match = AttrType2.Match(attribute);
            if (match.Success)
            {
                string leftSide = match.Groups[1].Value;
                string rightSide = ExcelTrim(match.Groups[2].Value);
                // An unquoted value gets the same trimming and escaping and gains quotes, so id=5
                // becomes id="5".
                string softEscaped = EscapeXml(rightSide, true, false, true);
                return (leftSide + "=\"" + softEscaped + "\"");
            }
            match = AttrType3.Match(attribute);
            if (match.Success)
            {
                string leftSide = match.Groups[1].Value;
                // A name with nothing after '=' becomes an empty quoted value, so id= gives id="".
                return (leftSide + "=\"\"");
            }
            // No pattern matched; the empty string is the failure signal that EfileXmlValue
            // checks.
            return string.Empty;
        }

        // handle all of the permutations...note that on failure nothing is returned currently
        private enum TagType
        {
            None = 0,
            Open,
            Close,
            Contained,
            Data
        }
        private static TagType GetTagType(string type)
        {
            // Case is ignored, so "open" also gives Open; unrecognised text gives None.
            if (type.EqualsIgnoreCase("OPEN"))
            {
                return TagType.Open;
            }
            else if (type.EqualsIgnoreCase("CLOSE"))
            {
                return TagType.Close;
            }
            else if (type.EqualsIgnoreCase("CONTAINED"))
            {
                return TagType.Contained;
            }
            else if (type.EqualsIgnoreCase("DATA"))
            {
                return TagType.Data;
            }
            return TagType.None;
        }

        public static Result<string> EfileXmlValue(string tagName, string type, bool isRequired, string data, string error, string rowOffset, string colOffset, bool escapeData, IEnumerable<string> attributeArgs)
        {
            data = ExcelTrim(data);
            // An optional field is dropped when its trimmed data is empty or exactly "0". The call
            // then succeeds with an empty fragment, not a failure.
            bool shouldBeAdded = isRequired || (!string.IsNullOrEmpty(data) && data != "0");
            if (!shouldBeAdded)
            {
                return Result.Success(string.Empty);
            }

            // start things out
            TagType tagType = GetTagType(type);
            // Data type writes no tag, only the trimmed data, escaped with both quote kinds when
            // escapeData is set.
            if (tagType == TagType.Data)
            {
                // optionally escape...otheriwse just raw
                if (!escapeData)
                {
                    return Result.Success(data);
                }
                else // we're putting things out into xml, so let's go wild
                {
                    string softEscaped = EscapeXml(data, true, true, true);
                    return Result.Success(softEscaped);
                }
            }

            // start tracking the actual xml tag
            StringBuilder output = new StringBuilder();
            output.Append((tagType == TagType.Close) ? "</" : "<");
            output.Append(tagName);

            // parse attributes if we have 'em...all of the args should be attributes at this point
            if (tagType == TagType.Open || tagType == TagType.Contained)
            {
                // Empty attribute strings are skipped. One that ParseAttribute cannot read fails
                // the call with an empty message, so no partial tag is returned.
                foreach (string attribute in attributeArgs)
                {
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        string processedAttribute = ParseAttribute(attribute);
                        if (processedAttribute.Length == 0)
                        {
                            // hard fail if there is an error parsing the attribute
                            return Result.Failure<string>(string.Empty);
                        }
                        output.Append(" " + processedAttribute);
                    }
                }

                // BRASAREN (Accept Tagging Extensions) changes...
                error = ExcelTrim(error);
                // The error text is trimmed and escaped, while rowOffset and colOffset are
                // inserted as given. None of the three appear when the trimmed error is empty.
                if (!string.IsNullOrEmpty(error))
                {
                    output.Append(" brasarenError=\"" + EscapeXml(error, true, false, true) + "\"");
                    output.Append(" brasarenRowOff=\"" + rowOffset + "\"");
                    output.Append(" brasarenColOff=\"" + colOffset + "\"");
                }
                output.Append(">");     // close it up...

                // if this is a contained type then the values need to come in between tags
                if (tagType == TagType.Contained)
                {
                    // Contained tags wrap the data and close at once, so tag "Amt" with data "5"
                    // gives <Amt>5</Amt>.
                    output.Append(escapeData ? EscapeXml(data, true, true, true) : data);
                    output.Append("</" + tagName + ">");
                }
            }
            else // close...
            {
                // Close and None both end here, so None yields "<tagName>" with no attributes and
                // Close yields "</tagName>".
                output.Append(">");     // close it up...we don't have attributes if we're on a close tag
            }

            return Result.Success(output.ToString());
        }
    }
}
