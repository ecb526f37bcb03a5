/*
 * Collects changes to a value matrix: geometry changes as a sequence extended through
 * AddGeometryChange, and item changes held as a matrix of deltas.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    public interface IValueMatrixDelta<out TItemDelta>
    {
        IEnumerable<ValueMatrixGeometryDelta> GeometryChanges { get; }
        IMatrix<TItemDelta> ItemChanges { get; }

        void AddGeometryChange(ValueMatrixGeometryDelta change);
    }
}
