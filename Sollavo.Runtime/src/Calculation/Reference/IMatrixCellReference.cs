/*
 * A reference to one matrix cell, with flags telling whether its row and column are absolute.
 */
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Reference
{
    public interface IMatrixCellReference : IReference
    {
        MatrixPos Position { get; }
        bool RowIsAbsolute { get; }
        bool ColumnIsAbsolute { get; }
    }
}
