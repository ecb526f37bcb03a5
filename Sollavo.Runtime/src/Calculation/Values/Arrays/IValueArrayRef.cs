/*
 * Points at one position within a cell data array.
 */
using System;

using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public interface IValueArrayRef
    {
        ICellDataArray Array { get; }
        MatrixPos ReferencedPosition { get; }
    }
}
