/*
 * Read-only contract exposing metadata rows plus MetadataKey columns grouped under their
 * ProfileTypes value.
 */
using System.Collections.Generic;
using Sollavo.IntelliForms.Forms;
using Sollavo.Metadata;

namespace Sollavo.IntelliForms.ProfileImports
{
    public interface IProfileImportRepository
    {
        IEnumerable<IMetadata> Rows { get; }
        Dictionary<ProfileTypes, IEnumerable<MetadataKey>> Columns { get; }
    }
}
