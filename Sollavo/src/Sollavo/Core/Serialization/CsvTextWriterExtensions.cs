using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sollavo.Core.Serialization
{
    public static class CsvTextWriterExtensions
    {
        /// <summary>
        /// Writes the values as one CSV line, each field quoted as CsvWriter quotes it.
        /// </summary>
        public static void WriteQuotedLine(this TextWriter writer, IEnumerable<string> values)
        {
            writer.WriteLine(string.Join(",", (values ?? Enumerable.Empty<string>()).Select(CsvWriter.QuotedItem)));
        }
    }
}
