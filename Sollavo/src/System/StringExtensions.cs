using Sollavo.Core;

namespace System
{
    /// <summary>
    /// String extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Implements string.IsNullOrEmpty() as an extension, so it can be called on a null reference.
        /// </summary>
        public static bool IsNullOrEmpty(this string? value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// True for a null or empty string.
        /// </summary>
        public static bool IsEmpty(this string? value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Implements string.IsNullOrWhiteSpace().
        /// </summary>
        /// <param name="value">An string instance for this context.</param>
        /// <returns>True if string is null, empty or white space, false if not.</returns>
        public static bool IsNullOrWhiteSpace(this string? value)
        {
            // As an extension method it can be called on a null reference, and it returns true for
            // null.
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Implements extended string.Format() functionality with the caller as the format string.
        /// </summary>
        /// <param name="source">The format string.</param>
        /// <param name="args">Object list used in format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatWith(this string? source, params object[] args)
        {
            if (source == null)
            {
                // A null format is rejected up front, with "source" as the parameter name.
                throw new ArgumentNullException("source");
            }

            // Formats with the current culture; the overload below takes an explicit culture.
            return string.Format(source, args);
        }

        /// <summary>
        /// Implements extended string.Format() functionality with the caller as the format string.
        /// </summary>
        /// <param name="source">The format string.</param>
        /// <param name="cultureInfo">CultureInfo for formatting.</param>
        /// <param name="args">Object list used in format.</param>
        /// <returns>Formatted string.</returns>
        public static string FormatWith(this string? source, System.Globalization.CultureInfo cultureInfo, params object[] args)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Use this overload with CultureInfo.InvariantCulture when the output must not vary
            // with the machine's settings.
            return string.Format(cultureInfo, source, args);
        }

        /// <summary>
        /// Reverses a string.
        /// </summary>
        /// <param name="source">The string to reverse.</param>
        /// <returns>The reversed string.</returns>
        public static string Reverse(this string? source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Reverse the chars in our buffer
            // Need to reverse each char in a high/low pair and preserve the pairing.
            var reversedChars = new char[source.Length];
            // ptrString walks the output forward while ptrBuffer walks the source backward.
            var ptrString = 0;
            var ptrBuffer = source.Length - 1;

            while (ptrString < source.Length)
            {
                // Is current char low order (LSB) and in proper UTF-16 range?
                if (source[ptrBuffer] is >= '\uDC00' and <= '\uDFFF' && ptrBuffer > 0 && source[ptrBuffer - 1] is >= '\uD800' and <= '\uDBFF')
                {
                    reversedChars[ptrString + 1] = source[ptrBuffer];
                    reversedChars[ptrString] = source[ptrBuffer - 1];

                    // Two chars were written, so both pointers get an extra step here besides the
                    // common step below.
                    ptrString++;
                    ptrBuffer--;
                }
                else
                {
                    reversedChars[ptrString] = source[ptrBuffer];
                }

                ptrString++;
                ptrBuffer--;
            }

            return new string(reversedChars);
        }

        /// <summary>
        /// Extracts a substringing based on its delimiters.
        /// </summary>
        /// <remarks>Simple No Exception Expression Parser.</remarks>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="beginDelim">Text string at the begining of the extracted substring.</param>
        /// <param name="endDelim">Text string at the end of the extracted substring.</param>
        /// <param name="caseSensitive">Compares text using case sensitivity.</param>
        /// <param name="allowMissingEndDelimiter">Set to true to allow the end of the string to be the end of the string, if the delimiter is not found.</param>
        /// <returns>Substring.</returns>
        public static string Extract(this string? source, string? beginDelim, string? endDelim, bool caseSensitive, bool allowMissingEndDelimiter)
        {
            // A null or empty source yields empty. Null delimiters are not handled, and IndexOf
            // throws ArgumentNullException for them.
            if (string.IsNullOrEmpty(source))
            {
                return string.Empty;
            }

            int begin;
            int end;

            if (caseSensitive)
            {
                // This overload of IndexOf compares with the current culture, while the branch
                // below is ordinal and ignores case.
                begin = source.IndexOf(beginDelim!);

                if (begin == -1)
                {
                    return string.Empty;
                }

                // The end is searched only after the begin delimiter, so the same text can serve
                // as both delimiters, such as a quote character.
                end = source.IndexOf(endDelim!, begin + beginDelim!.Length);
            }
            else
            {
                begin = source.IndexOf(beginDelim!, 0, source.Length, StringComparison.OrdinalIgnoreCase);

                if (begin == -1)
                {
                    return string.Empty;
                }

                end = source.IndexOf(endDelim!, begin + beginDelim!.Length, StringComparison.OrdinalIgnoreCase);
            }

            // If the end delimiter wasn't found, and we want to allow this, return the rest of the string as the output.
            if (allowMissingEndDelimiter && (end == -1))
            {
                // Returns everything after the begin delimiter.
                return source.Substring(begin + beginDelim!.Length);
            }

            // Example: Extract("a[bc]d", "[", "]") gives "bc". A missing end delimiter, when not
            // allowed, yields empty.
            return begin > -1 && end > 1
                   ? source.Substring(begin + beginDelim!.Length, end - begin - beginDelim.Length)
                   : string.Empty;
        }

        /// <summary>
        /// Extracts a substringing between two delimiters.
        /// </summary>
        /// <remarks>Simple No Exception Expression Parser.</remarks>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="beginDelim">Text string at the begining of the extracted substring.</param>
        /// <param name="endDelim">Text string at the end of the extracted substring.</param>
        /// <param name="caseSensitive">Compares text using case sensitivity.</param>
        /// <returns>Text string or empty if not case sensitive.</returns>
        public static string Extract(this string? source, string? beginDelim, string? endDelim, bool caseSensitive)
        {
            // No fallback to the end of the string: a missing end delimiter yields empty.
            return source.Extract(beginDelim, endDelim, caseSensitive, false);
        }

        /// <summary>
        /// Extracts a substringing between two delimiters.
        /// </summary>
        /// <remarks>Simple No Exception Expression Parser. Not Case Sensitive.</remarks>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="beginDelim">Text string at the begining of the extracted substring.</param>
        /// <param name="endDelim">Text string at the end of the extracted substring.</param>
        /// <returns>A substring delimited by the given parameters.</returns>
        public static string Extract(this string? source, string? beginDelim, string? endDelim)
        {
            // Ignores case and requires the end delimiter.
            return source.Extract(beginDelim, endDelim, false, false);
        }

        /// <summary>
        /// Implements a case insensitive string equals.
        /// </summary>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="second">Second string to test.</param>
        /// <returns>True if strings are equal, false if not.</returns>
        public static bool EqualsIgnoreCase(this string? source, string? second)
        {
            // Ordinal and case-insensitive: two nulls are equal, and a null never equals a
            // non-null string.
            return string.Equals(source, second, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Implements a case insensitive string startswith.
        /// </summary>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="startsWith">Test string to compare.</param>
        /// <returns>True if strings are equal, false if not.</returns>
        public static bool StartsWithIgnoreCase(this string? source, string? startsWith)
        {
            if (source == null || startsWith == null)
            {
                // Null on either side gives false, even when both are null, unlike
                // EqualsIgnoreCase.
                return false;
            }

            return source.StartsWith(startsWith, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Implements a case insensitive string endswith.
        /// </summary>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="endsWith">Test string to compare.</param>
        /// <returns>True if strings are equal, false if not.</returns>
        public static bool EndsWithIgnoreCase(this string? source, string? endsWith)
        {
            if (source == null || endsWith == null)
            {
                return false;
            }

            return source.EndsWith(endsWith, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Implements a case insensitive string contains.
        /// </summary>
        /// <param name="source">An string instance for this context.</param>
        /// <param name="contains">Test string to compare.</param>
        /// <returns>True if strings are equal, false if not.</returns>
        public static bool ContainsIgnoreCase(this string? source, string? contains)
        {
            if (source == null || contains == null)
            {
                return false;
            }

            // An empty search string is found at index 0, so it always gives true.
            return source.IndexOf(contains, StringComparison.OrdinalIgnoreCase) > -1;
        }

        /// <summary>
        /// The string without the characters that a file name may not hold.
        /// </summary>
        public static string RemoveInvalidFileNameCharacters(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var invalid = IO.Path.GetInvalidFileNameChars();
            var builder = new Text.StringBuilder(value.Length);
            foreach (var c in value)
            {
                if (Array.IndexOf(invalid, c) < 0)
                    builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Removes all non accepted chars but keep the alphanumeric.
        /// </summary>
        /// <param name="value">Source string.</param>
        /// <returns>String without non alphanumeric chars.</returns>
        public static string RemoveNonAlphaNumeric(this string value)
        {
            // \W removes every non-word char. Word chars include the underscore and Unicode
            // letters and digits, so "_" and accented letters are kept. The timeout bounds the run
            // time with a RegexMatchTimeoutException, and a null value throws
            // ArgumentNullException.
            return System.Text.RegularExpressions.Regex.Replace(value, @"\W*", string.Empty, System.Text.RegularExpressions.RegexOptions.None, Constants.RegexTimeout);
        }

        /// <summary>
        /// Gets left characters from the string.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="length">The number of characters to return.</param>
        /// <returns>The set of characters.</returns>
        public static string Left(this string? source, int length)
        {
            // A length beyond the string is clamped to the whole string. A negative length makes
            // Substring throw ArgumentOutOfRangeException.
            return string.IsNullOrEmpty(source) ? string.Empty : source!.Substring(0, Math.Min(length, source.Length));
        }
    }
}
