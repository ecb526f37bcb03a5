/*
 * Writes rows with CsvWriter and reads them back with CsvReader, which yields each row, and each
 * cell within a row, lazily.
 */
using System.IO;
using System.Linq;
using Sollavo.Core.Serialization;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    public class CsvTests
    {
        [Fact]
        public void RowsWithSeparatorsQuotesAndLineBreaksComeBackAsWritten()
        {
            var text = new StringWriter();
            using (var writer = new CsvWriter(text))
            {
                // The null last cell comes back as an empty string.
                writer.WriteLine("plain", "a,b", "say \"hi\"", "two\nlines", null);
                // The list overload writes the same way; 007 stays text with its leading zeros
                // kept.
                writer.WriteLine(new[] { "007" }.ToList());
            }

            // The text is read only after the using block has disposed the writer.
            using (var reader = new CsvReader(new StringReader(text.ToString()), true))
            {
                var rows = reader.Select(r => r.ToArray()).ToList();
                Assert.Equal(new[] { "plain", "a,b", "say \"hi\"", "two\nlines", "" }, rows[0]);
                Assert.Equal(new[] { "007" }, rows[1]);
                Assert.Equal(2, rows.Count);
            }
        }

        [Fact]
        public void UnclosedQuoteFailsAtItsFieldAfterTheFieldsBeforeIt()
        {
            var reader = new CsvReader(new StringReader("ok,1\nkept,\"open,2\n"), false);
            using (var rows = reader.GetEnumerator())
            {
                Assert.True(rows.MoveNext());
                Assert.Equal(new[] { "ok", "1" }, rows.Current.ToArray());
                Assert.True(rows.MoveNext());
                // The first row reads whole; the unclosed quote on the second row is found only
                // when its cell is reached.
                var cells = rows.Current.GetEnumerator();
                Assert.True(cells.MoveNext());
                Assert.Equal("kept", cells.Current);
                Assert.Throws<InvalidDataException>(() => cells.MoveNext());
            }
        }
    }
}
