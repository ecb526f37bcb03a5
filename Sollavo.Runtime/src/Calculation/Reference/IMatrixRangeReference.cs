/*
 * A reference to a matrix range, with separate absolute flags for its first and second row and
 * column.
 */
using System;

using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IMatrixRangeReference : IReference
    {
        MatrixRange Range { get; }
        bool Row1IsAbsolute { get; }
        bool Column1IsAbsolute { get;  }
        bool Row2IsAbsolute { get; }
        bool Column2IsAbsolute { get; }
    }
}
