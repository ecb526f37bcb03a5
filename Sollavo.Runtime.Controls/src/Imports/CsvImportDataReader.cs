using System.Collections.Generic;
using System.Linq;
using System;
using Sollavo.Core.Serialization;

namespace Sollavo.Runtime.Controls.Imports
{
    /// <summary>
    /// Reads a CSV file.
    /// </summary>
    public class CsvImportDataReader
    {
        /// <summary>
        /// Reads the metadata.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="specificErrorAppeared">if set to <c>true</c> [specific error appeared]. Usually there are problems with the header: missing or too small or too large.</param>
        /// <returns>The data read.</returns>
        public static ImportData ReadMetadata(string filename, out bool specificErrorAppeared)
        {
            specificErrorAppeared = false;
            CsvReader reader = new CsvReader(filename, true);
            var en = reader.GetEnumerator();
            int maxColCount = 0;
            ImportData data = new ImportData();

            while (en.MoveNext())
            {
                // A record that throws while its cells are read is left in the data with the cells
                // read so far, and the flag is set instead of stopping.
                try
                {
                    List<string> strRow = new List<string>();
                    data.Add(strRow);
                    var cols = en.Current;
                    int colCount = 0;
                    foreach (var col in cols)
                    {
                        strRow.Add(col);
                        colCount++;
                    }
                    maxColCount = Math.Max(maxColCount, colCount);
                }
                catch (Exception)
                {
                    specificErrorAppeared = true;
                }
            }

            // Padding lets callers index any row up to the widest column count without a range
            // check.
            foreach (List<string> strRow in data)
            {
                for (int i = strRow.Count; i < maxColCount; i++)
                {
                    strRow.Add("");
                }
            }

            return data;
        }
    }
}
