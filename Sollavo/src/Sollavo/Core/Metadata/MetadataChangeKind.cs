/*
 * Data contract enum telling whether a metadata entry was modified or deleted; Modify is 0.
 */
using System.Runtime.Serialization;

namespace Sollavo.Core.Metadata
{
    [DataContract]
    public enum MetadataChangeKind
    {
        [EnumMember]
        Modify,

        [EnumMember]
        Delete,
    }
}
