/*
 * Data contract enum of geometry change kinds; each EnumMember marks a value the data contract
 * serializer writes by name.
 */
using System.Runtime.Serialization;

namespace Sollavo.Core.Matrix
{
    [DataContract]
    public enum ValueMatrixGeometryDeltaAction
    {
        [EnumMember]
        InsertRows = 0,

        [EnumMember]
        DeleteRows = 1,

        [EnumMember]
        ClearAll = 2,

        [EnumMember]
        ClearRange = 3
    }
}
