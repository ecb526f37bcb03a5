/*
 * Writes export rows to a CSV file one line at a time. Before each line is written, any cell that
 * starts with 0 and parses as an int is rewritten so that its leading zeros survive.
 */
using Sollavo.Core.Serialization;
using System.Collections.Generic;

namespace Sollavo.Runtime.Controls.Exports
{
    internal class CsvExportDataWriter
    {
        public static void Write(string filename, ExportData data)
        {
            using (var csv = new CsvWriter(filename))
            {
                foreach (var values in data)
                {
                    ApplyValueFixesForCsv(values);
                    csv.WriteLine(values);
                }
            }
        }

        private static void ApplyValueFixesForCsv(List<string> values)
        {
            int l = values.Count;
            int num;
            for (int i = 0; i < l; i++)
            {
                var value = values[i];
                // For example, 007 becomes ="007", a spreadsheet formula that yields the text 007.
                // A plain 0 is wrapped in the same way.
                if (value.StartsWith("0") && int.TryParse(value, out num))
                    values[i] = $"=\"{value}\"";
            }
        }
    }
}
