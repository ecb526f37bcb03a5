/*
 * Loads a delimited product table from a stream into memory once, then answers lookups by program
 * code.
 */
using FileHelpers;
using Sollavo.Core.Authorization;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.IntelliForms.IntelliConnect
{
    public class PubLookup
    {
        private readonly Dictionary<string, ProductTableEntry> _productTable;

        public PubLookup(Stream fileStream)
        {
            StreamReader sr = new StreamReader(fileStream);
            string s = sr.ReadToEnd();
            var engine = new DelimitedFileEngine(typeof(ProductTableEntry));
            var result = engine.ReadString(s);
            _productTable = new Dictionary<string, ProductTableEntry>();
            // Rows that are not ProductTableEntry are skipped. A repeated ProgramCode makes
            // Dictionary.Add throw, so the constructor fails.
            foreach (var row in result)
            {
                if (row is ProductTableEntry p)
                    _productTable.Add(p.ProgramCode, p);
            }
            sr.Close();
            sr.Dispose();
        }

        public ProductTableEntry Lookup(string pub)
        {
            // An unknown code yields null rather than an exception. A null code makes TryGetValue
            // throw ArgumentNullException.
            _productTable.TryGetValue(pub, out var result);
            return result;
        }
    }
}
