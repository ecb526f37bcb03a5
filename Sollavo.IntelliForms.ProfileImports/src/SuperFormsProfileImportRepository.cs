/*
 * Builds its rows by converting each SuperForms file that FindSuperFormsFiles finds under the
 * folder, flattening every file's converted profiles into one list with a single converter shared
 * by all files. Its columns are fixed to every key of the three SuperForms metadata classes,
 * whatever the files hold, unlike the CSV import, whose columns come from header rows.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.ProfileImports.Metadata;
using Sollavo.IntelliForms.ProfileImports.SfProfileConvert;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
    /// <summary>
    /// Profiles converted from the SuperForms profile and preparer files in a folder tree, all
    /// converted in the constructor.
    /// </summary>
    public class SuperFormsProfileImportRepository : IProfileImportRepository
    {
        private readonly List<IMetadata> _rows;
        private readonly Dictionary<ProfileTypes, IEnumerable<MetadataKey>> _columns;

        public SuperFormsProfileImportRepository(string folder)
        {
            var converter = new SuperFormsConverter();
            // ToList runs the whole conversion here, once, so Rows does not rerun it on each
            // enumeration.
            _rows = FindSuperFormsFiles.Find(folder).SelectMany(converter.Convert).ToList();
            _columns = new Dictionary<ProfileTypes, IEnumerable<MetadataKey>>
            {
                { ProfileTypes.Individual, MetadataImportHelper.GetAllKeys(typeof(SuperFormsIndividualMetadata)).ToList() },
                { ProfileTypes.Business, MetadataImportHelper.GetAllKeys(typeof(SuperFormsBusinessMetadata)).ToList() },
                { ProfileTypes.Preparer, MetadataImportHelper.GetAllKeys(typeof(SuperFormsPreparerMetadata)).ToList() },
            };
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
