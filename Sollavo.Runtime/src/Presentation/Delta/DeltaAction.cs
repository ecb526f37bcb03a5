/*
 * Lists the add, delete and clear actions a delta can carry, serializable through data contracts.
 */
using System.Runtime.Serialization;

namespace Sollavo.Runtime.Presentation.Delta
{
    [DataContract]
    public enum DeltaAction
    {
        [EnumMember]
        Add,

        [EnumMember]
        Delete,

        [EnumMember]
        Clear
    }
}
