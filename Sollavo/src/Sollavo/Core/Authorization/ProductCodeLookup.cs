using System;
using System.Collections.Generic;
using System.IO;
using FileHelpers;

namespace Sollavo.Core.Authorization
{
    /// <summary>
    /// The product table by seed. The table that ships is empty, so every seed is refused until a
    /// real product table is given.
    /// </summary>
    public class ProductCodeLookup
    {
        private readonly Dictionary<string, ProductTableEntry> _entries =
            new Dictionary<string, ProductTableEntry>(StringComparer.Ordinal);

        /// <summary>
        /// An empty product table.
        /// </summary>
        public ProductCodeLookup()
        {
        }

        public ProductCodeLookup(IEnumerable<ProductTableEntry> entries)
        {
            foreach (var entry in entries)
                Add(entry);
        }

        /// <summary>
        /// Reads the product table rows (see ProductTableEntry) from a comma-delimited stream.
        /// </summary>
        public ProductCodeLookup(Stream table)
        {
            var engine = new FileHelperEngine<ProductTableEntry>();
            using (var reader = new StreamReader(table))
            {
                foreach (var entry in engine.ReadStream(reader))
                    Add(entry);
            }
        }

        /// <summary>
        /// Reads the product table from a file; a missing file gives the empty table.
        /// </summary>
        public static ProductCodeLookup FromFile(string path)
        {
            if (!File.Exists(path))
                return new ProductCodeLookup();

            using (var stream = File.OpenRead(path))
                return new ProductCodeLookup(stream);
        }

        /// <summary>
        /// The product with this seed, or null when the table has none (or the seed is null).
        /// </summary>
        public virtual ProductTableEntry CodeLookup(string seed)
        {
            if (seed == null)
                return null;

            ProductTableEntry entry;
            return _entries.TryGetValue(seed, out entry) ? entry : null;
        }

        private void Add(ProductTableEntry entry)
        {
            // A seed listed twice keeps its first row.
            if (entry != null && entry.Seed != null && !_entries.ContainsKey(entry.Seed))
                _entries.Add(entry.Seed, entry);
        }
    }
}
