using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Core.Serialization
{
    /// <summary>
    /// Reads a CSV table into one metadata container per row. The first row names the columns; a
    /// column's key is the prefix followed by the column name (a column already named with the
    /// prefix keeps its name), e.g. with "ServerInfo." the column Year fills "ServerInfo.Year".
    /// An empty cell holds the Empty value (an empty string, or 0 as a number).
    /// </summary>
    public static class CsvMetadataReader
    {
        public static IEnumerable<IMetadata> ReadMetadata(TextReader reader, string prefix)
        {
            prefix = prefix ?? string.Empty;
            var result = new List<IMetadata>();
            var csv = new CsvReader(reader, true);
            List<MetadataKey> keys = null;

            foreach (var row in csv)
            {
                var cells = row.ToList();
                if (keys == null)
                {
                    keys = cells.Select(name => name.Length == 0
                            ? null
                            : MetadataKeyRegistry.LookupOrAddMetadataKey<string>(
                                name.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase) ? name : prefix + name))
                        .ToList();
                    continue;
                }

                if (cells.All(cell => cell.Length == 0))
                    continue;

                var metadata = new DictionaryMetadata();
                for (var i = 0; i < cells.Count && i < keys.Count; i++)
                {
                    if (keys[i] != null)
                        metadata.SetValue(keys[i], cells[i].Length > 0 ? Variant.Create(cells[i]) : Variant.Empty);
                }
                result.Add(metadata);
            }

            return result;
        }
    }
}
