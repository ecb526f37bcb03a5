/*
 * Presents an inner array with rows and columns swapped: outer cell (r, c) reads inner cell (c,
 * r), and the range and sizes are the inner ones transposed. Range enumerations walk the outer
 * range one column range at a time and read each as a transposed inner range. The view is its own
 * row associations, reporting one entry per outer row and a null association for each, since outer
 * rows are inner columns.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    [SuppressMessage("ReSharper", "ParameterOnlyUsedForPreconditionCheck.Local")]
    public class ArrayViewTranspose : VersionedDerivedArray, IRowAssociations
    {
        private readonly IValueArray _innerArray;

        public ArrayViewTranspose(IValueArray innerArray) : base(innerArray)
        {
            _innerArray = innerArray;
        }

        public override MatrixRange Range { get { return _innerArray.Range.Transpose(); } }

        public override Variant GetItem(MatrixPos position)
        {
            // For example, outer (1, 3) reads inner (3, 1).
            return _innerArray.GetItem(position.Transposed);
        }

        public override IEnumerable<Variant> Items
        {
            // Each outer column range transposes to an inner row range, so items come out grouped
            // by outer column.
            get { return Range.ColumnRanges.SelectMany(column => _innerArray.ItemsInRange(column.Transpose())); }
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return subRange.ColumnRanges.SelectMany(column => _innerArray.ItemsInRange(column.Transpose()));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // missingItemHandling is ignored; each cell is read from the inner array at the
            // transposed position.
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, _innerArray.GetItem(pos.Transposed)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, _innerArray.GetItem(pos.Transposed)));
        }

        public override int NumRows { get { return _innerArray.NumCols; } }
        public override int NumCols { get { return _innerArray.NumRows; } }
        public override IRowAssociations RowAssociations { get { return this; } }

        // IRowAssociations
        int IRowAssociations.NumRows { get { return _innerArray.NumCols; } }
        /// <summary>
        /// Every outer row gets a null association, because inner row associations describe inner
        /// rows, not the columns that become outer rows here.
        /// </summary>
        RowAssociation IRowAssociations.AssociatedRow(int rowNum)
        {
            return RowAssociation.NullRowAssociation(rowNum);
        }
    }
}
