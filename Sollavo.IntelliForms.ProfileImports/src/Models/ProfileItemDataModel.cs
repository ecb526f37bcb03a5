/*
 * Carries a set of imported metadata records together with the metadata keys to show as columns
 * for each profile type.
 */
using System.Collections.Generic;
using Sollavo.IntelliForms.Forms;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports.Models
{
    public class ProfileItemDataModel
    {
        public IEnumerable<IMetadata> MetadataValues { get; set; }
        public Dictionary<ProfileTypes, IEnumerable<MetadataKey>> Columns { get; set; }
    }
}
