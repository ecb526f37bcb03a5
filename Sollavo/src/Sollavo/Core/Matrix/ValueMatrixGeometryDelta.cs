/*
 * Serializable pairing of a geometry-change action with the matrix range it affects.
 */
using System;
using System.Runtime.Serialization;

namespace Sollavo.Core.Matrix {
    [DataContract]
    public class ValueMatrixGeometryDelta {
        [DataMember(Order = 1)]
        public ValueMatrixGeometryDeltaAction Action { get; set; }

        [DataMember(Order = 2)]
        public MatrixRange Range { get; set; }
    }
}
