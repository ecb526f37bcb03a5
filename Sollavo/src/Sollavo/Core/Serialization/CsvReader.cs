using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Sollavo.Core.Serialization
{
    /// <summary>
    /// Reads comma-separated rows, one IEnumerable of fields per row, as CsvWriter writes them: a
    /// quoted field may hold commas, doubled quotes and line breaks. A quoted field left open at
    /// the end of the text throws when that field is reached, after the fields before it. The reader is read once; disposing it
    /// closes the text under it.
    /// </summary>
    public class CsvReader : IEnumerable<IEnumerable<string>>, IDisposable
    {
        private const char Separator = ',';
        private const char Quote = '"';

        private readonly TextReader _reader;
        private readonly bool _trimSpaces;

        /// <summary>
        /// trimSpaces: unquoted fields lose their leading and trailing blanks.
        /// </summary>
        public CsvReader(TextReader reader, bool trimSpaces)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            _reader = reader;
            _trimSpaces = trimSpaces;
        }

        public CsvReader(string path, bool trimSpaces) : this(new StreamReader(path, Encoding.UTF8, true), trimSpaces)
        {
        }

        public IEnumerator<IEnumerable<string>> GetEnumerator()
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                // An odd number of quotes means a quoted field runs on into the next line.
                var record = line;
                while (CountQuotes(record) % 2 == 1)
                {
                    var next = _reader.ReadLine();
                    if (next == null)
                        break;
                    record += "\n" + next;
                }

                yield return ReadFields(record);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static int CountQuotes(string text)
        {
            var count = 0;
            foreach (var c in text)
            {
                if (c == Quote)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// The fields of one record, split as they are read, so the fields before a broken one are
        /// still handed out.
        /// </summary>
        private IEnumerable<string> ReadFields(string record)
        {
            var field = new StringBuilder();
            var quoted = false;
            var wasQuoted = false;
            var i = 0;

            while (i < record.Length)
            {
                var c = record[i++];
                if (quoted)
                {
                    if (c == Quote)
                    {
                        if (i < record.Length && record[i] == Quote)
                        {
                            field.Append(Quote);
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == Separator)
                {
                    yield return Finish(field, wasQuoted);
                    wasQuoted = false;
                }
                else if (c == Quote && field.ToString().Trim().Length == 0)
                {
                    field.Clear();
                    quoted = true;
                    wasQuoted = true;
                }
                else
                {
                    field.Append(c);
                }
            }

            if (quoted)
                throw new InvalidDataException("A quoted CSV field is not closed.");

            yield return Finish(field, wasQuoted);
        }

        private string Finish(StringBuilder field, bool wasQuoted)
        {
            var value = field.ToString();
            field.Clear();
            return _trimSpaces && !wasQuoted ? value.Trim() : value;
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
