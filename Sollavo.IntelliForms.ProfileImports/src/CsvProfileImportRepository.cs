using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Serialization;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
    /// <summary>
    /// Profiles read from a CSV file, all read in the constructor. The file is either the
    /// IntelliForms profile export (sections, each a line with the profile type, a header row and
    /// the profile rows) or a Dorlalia export (a header row and the rows). Header cells are matched
    /// to the keys of the metadata classes; cells under an unknown header are not read, and a row
    /// whose cell count differs from its header row's is skipped.
    /// </summary>
    public class CsvProfileImportRepository : IProfileImportRepository
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        private static readonly Dictionary<string, Tuple<ProfileTypes, Type>> Sections = new Dictionary<string, Tuple<ProfileTypes, Type>>(StringComparer.OrdinalIgnoreCase)
        {
            { "Individual", Tuple.Create(ProfileTypes.Individual, typeof(LegacyIfIndividualProfileImportMetadata)) },
            { "Business", Tuple.Create(ProfileTypes.Business, typeof(LegacyIfBusinessProfileImportMetadata)) },
            { "Preparer", Tuple.Create(ProfileTypes.Preparer, typeof(LegacyIfPreparerProfileImportMetadata)) },
        };

        private static readonly Tuple<ProfileTypes, Type>[] HeaderOnlyLayouts =
        {
            Tuple.Create(ProfileTypes.IndividualOrBusiness, typeof(DorlaliaIndBusProfileImportMetadata)),
            Tuple.Create(ProfileTypes.Preparer, typeof(DorlaliaPreparerProfileImportMetadata)),
        };

        private readonly List<IMetadata> _rows = new List<IMetadata>();
        private readonly Dictionary<ProfileTypes, IEnumerable<MetadataKey>> _columns = new Dictionary<ProfileTypes, IEnumerable<MetadataKey>>();

        public CsvProfileImportRepository(TextReader reader)
        {
            Tuple<ProfileTypes, Type> section = null;
            MetadataKey[] header = null;
            int lineNumber = 0;
            foreach (var line in new CsvReader(reader, true).Select(l => l.ToList()))
            {
                lineNumber++;
                if (line.All(string.IsNullOrWhiteSpace))
                {
                    continue;
                }

                Tuple<ProfileTypes, Type> named;
                if (line.Count(c => !string.IsNullOrWhiteSpace(c)) == 1 && Sections.TryGetValue(line[0].Trim(), out named))
                {
                    section = named;
                    header = null;
                    continue;
                }

                if (header == null)
                {
                    if (section == null)
                    {
                        // No section line: the layout whose headers match the most cells.
                        section = HeaderOnlyLayouts
                            .OrderByDescending(l => line.Count(c => MetadataImportHelper.GetKeyWithHeader(c.Trim(), l.Item2) != null))
                            .First();
                    }
                    header = line.Select(c => MetadataImportHelper.GetKeyWithHeader(c.Trim(), section.Item2)).ToArray();
                    _columns[section.Item1] = header.Where(k => k != null).ToList();
                    continue;
                }

                if (line.Count != header.Length)
                {
                    Logger.Warn("Import profile - line {0} has {1} cells where the header has {2}; the row is skipped.", lineNumber, line.Count, header.Length);
                    continue;
                }

                var row = new MetadataCollection();
                row[ProfileDescriptor.ProfileTypeKey] = section.Item1;
                for (int i = 0; i < header.Length; i++)
                {
                    if (header[i] != null)
                    {
                        row[header[i]] = line[i];
                    }
                }
                _rows.Add(row);
            }
        }

        public IEnumerable<IMetadata> Rows
        {
            get { return _rows; }
        }

        public Dictionary<ProfileTypes, IEnumerable<MetadataKey>> Columns
        {
            get { return _columns; }
        }
    }
}
