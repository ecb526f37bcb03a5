/*
 * Maps metadata keys to the column names of one legacy table, with its primary key info and a
 * further mapping it is joined with.
 */
using Sollavo.Core.Metadata;
using System.Collections.Generic;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.LegacyBrasaren
{
    public interface IMetdataKeysToLegacyColumnNames
    {
        string LegacyTableName { get; }
        PrimaryKeyInfo PrimaryKeyInfo { get; }
        IDictionary<MetadataKey, string> Pairs { get; }
        IMetdataKeysToLegacyColumnNames JoinedWith { get; }
    }
}
