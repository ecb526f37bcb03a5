using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sollavo.Core.Serialization
{
    /// <summary>
    /// Writes comma-separated rows. A value holding a comma, a quote or a line break is quoted,
    /// with its quotes doubled; a null value is written as an empty field. Disposing the writer
    /// flushes and disposes the text writer under it.
    /// </summary>
    public class CsvWriter : IDisposable
    {
        private const char Separator = ',';
        private const char Quote = '"';

        private readonly TextWriter _writer;

        public CsvWriter(TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));
            _writer = writer;
        }

        public CsvWriter(string path) : this(path, false)
        {
        }

        /// <summary>
        /// Writes to the file, adding to its end when append is true (a missing file is created).
        /// </summary>
        public CsvWriter(string path, bool append) : this(new StreamWriter(path, append, Encoding.UTF8))
        {
        }

        public void WriteLine(params string[] values)
        {
            WriteLine((IEnumerable<string>)values);
        }

        public void WriteLine(IEnumerable<string> values)
        {
            _writer.WriteLine(string.Join(Separator.ToString(), (values ?? Enumerable.Empty<string>()).Select(QuotedItem)));
        }

        /// <summary>
        /// The value as one CSV field: quoted (quotes doubled) when it holds a separator, a quote
        /// or a line break, e.g. a"b,c gives "a""b,c"; otherwise as it is.
        /// </summary>
        public static string QuotedItem(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            if (value.IndexOfAny(new[] { Separator, Quote, '\r', '\n' }) < 0)
                return value;

            return Quote + value.Replace("\"", "\"\"") + Quote;
        }

        public void Flush()
        {
            _writer.Flush();
        }

        public void Dispose()
        {
            _writer.Flush();
            _writer.Dispose();
        }
    }
}
