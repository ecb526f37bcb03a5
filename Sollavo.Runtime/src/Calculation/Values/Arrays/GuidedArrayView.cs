/*
 * Read-only view of a source array that returns the source's cells, shape and row associations
 * unchanged. Only GetRowId differs: it takes row ids from column 1 of a separate guid array given
 * to the constructor. Every enumeration member reads through GetItem, so each cell comes straight
 * from the source.
 */
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    //
    // This class provides a read-only view of a MappedArray where the id values
    // are uniqified to be unique with respect to another MappedArray. This allows
    // id values to be compared (e.g., for natural joins) between the two arrays.
    //
    internal class GuidedArrayView : VersionedDerivedArray, IHasInner<IValueArray>
    {
        /// <summary>
        /// Array whose column 1 supplies row ids; it is read only by GetRowId.
        /// </summary>
        private readonly IValueArray _guidArray;
        private readonly IValueArray _array;

        public GuidedArrayView(IValueArray sourceArray, IValueArray guidArray)
            : base(sourceArray)
        {
            _guidArray = guidArray;
            _array = sourceArray;
        }

        /// <summary>
        /// Same size as the source and anchored at the source's first cell.
        /// </summary>
        public override MatrixRange Range => MatrixRange.Create(_array.Range.Cell1, _array.NumCols, _array.NumRows);

        public override Variant GetItem(MatrixPos position) => _array.GetItem(position);

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            foreach (var pos in subRange.Cells)
                yield return GetItem(pos);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            foreach (var pos in subRange.Cells)
                yield return ItemWithMatrixPos.Create(pos, GetItem(pos));
        }

        public override int NumRows => _array.NumRows;

        public override int NumCols => _array.NumCols;

        public override IRowAssociations RowAssociations => _array.RowAssociations;

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return ItemsInRangeWithPosition(Range, missingItemHandling);
        }

        public override IEnumerable<Variant> Items => Range.Cells.Select(GetItem);

        public IValueArray Inner => _array;

        /// <summary>
        /// Row numbers are 1-based; with a 4-row guid array, row 3 returns the item at (3,1), while
        /// row 0, row 5 or any row of an empty guid array returns the invalid-value runtime error.
        /// </summary>
        public override Variant GetRowId(int row)
        {
            if (_guidArray.NumRows == 0)
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            if (row > 0 && row <= _guidArray.NumRows)
                return _guidArray.GetItem(new MatrixPos(row, 1));
            return RuntimeValueProxy.RuntimeErrorInvalidValue;
        }
    }
}
