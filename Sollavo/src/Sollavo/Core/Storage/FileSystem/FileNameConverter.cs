/*
 * Maps variant values to file names and back by escaping characters. Each character the platform
 * forbids in file names, plus '#', becomes '#' followed by its character code as three decimal
 * digits. Decoding replaces each '#' and the three characters after it with the character of that
 * code.
 */
using System.IO;
using System.Linq;
using System.Text;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage.FileSystem
{
    public static class FileNameConverter
    {
        // ReSharper disable once InconsistentNaming
        private const char EscapeChar = '#';

        public static string VariantToFilename(this Variant value)
        {
            return EscapeInvalidFilenameChars(value.AsString);
        }

        public static Variant FilenameToVariant(this string filename)
        {
            return Variant.Create(UnescapeInvalidFilenameChars(filename));
        }

        private static string EscapeInvalidFilenameChars(string input)
        {
            var chars = Path.GetInvalidFileNameChars().Concat(new[] { EscapeChar }).ToArray();
            var builder = new StringBuilder();
            foreach (var c in input)
            {
                if (chars.Contains(c))
                {
                    // '/' (code 47) becomes "#047", and '#' (code 35) becomes "#035".
                    builder.Append(string.Format("{0}{1:000}", EscapeChar, (int)c));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        private static string UnescapeInvalidFilenameChars(string input)
        {
            var result = new StringBuilder();
            var cursor = input.GetEnumerator();
            var tempCursor = new StringBuilder();
            while (cursor.MoveNext())
            {
                if (cursor.Current != EscapeChar)
                {
                    result.Append(cursor.Current);
                    continue;
                }
                // Reads exactly three characters after '#', so "a#047b" decodes to "a/b".
                cursor.MoveNext();
                tempCursor.Append(cursor.Current);
                cursor.MoveNext();
                tempCursor.Append(cursor.Current);
                cursor.MoveNext();
                tempCursor.Append(cursor.Current);
                var x = (char)int.Parse(tempCursor.ToString());
                result.Append(x);
                tempCursor.Clear();
            }
            return result.ToString();
        }

    }
}
