/*
 * Binds a matrix to one position, so a single cell can be read, created or replaced without
 * passing its position around. Every call goes straight to the matrix, so the result reflects the
 * matrix's current content rather than a snapshot.
 */
using System;

namespace Sollavo.Core.Matrix
{
    public class MatrixElementReference<TItem>
    {
        public MatrixPos Position { get; private set; }
        public IMatrixWithSetItem<TItem> Range { get; private set; }
        public int Row { get { return Position.Row; } }
        public int Column { get { return Position.Column; } }

        public MatrixElementReference(IMatrixWithSetItem<TItem> range, MatrixPos position)
        {
            Position = position;
            Range = range;
        }

        public TItem GetItem()
        {
            return Range.GetItem(Position);
        }

        public TItem GetOrCreateItem(out bool created)
        {
            return Range.GetOrCreateItem(Position, out created);
        }

        public void SetItem(TItem item)
        {
            Range.SetItem(Position, item);
        }
    }
}
