/*
 * Wraps a value array and reports a larger shape: row and column counts are the inner counts plus
 * AdditionalRows and AdditionalCols, anchored at the inner range's first cell. Reads inside the
 * inner bounds go to the wrapped array, reads in the added margin return FillValue, and reads
 * beyond that return null. Every enumeration member goes through GetItem, so the margin is filled
 * the same way however the cells are read. CacheInfo and Inner both return the wrapped array, and
 * row associations come from it unchanged.
 */
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    // Similar to ExtendedDerivedArray, this creates a virtual array with an intentional
    // enlarged range. But it also saves a back-pointer to the original array, which enables
    // it to be used as a cached expression subject.
    public class GrowableDerivedArray : VersionedDerivedArray, IHasInner<IValueArray>
    {
        /// <summary>
        /// Wrapped array; the enlarged shape, the reads and the cache identity all derive from it.
        /// </summary>
        private readonly IValueArray _array;

        public int AdditionalRows { get; set; }

        public int AdditionalCols { get; set; }

        /// <summary>
        /// Returned for positions in the added margin; the constructor sets it to
        /// Variant.StickyEmpty.
        /// </summary>
        public Variant FillValue { get; set; }

        /// <summary>
        /// The wrapped array, not this wrapper, is used as the cache subject.
        /// </summary>
        public override object CacheInfo => _array;

        public GrowableDerivedArray(IValueArray array)
            : base(array)
        {
            _array = array;
            FillValue = Variant.StickyEmpty;
        }

        public GrowableDerivedArray(IValueArray array, int additionalRows, int additionalCols)
            : this(array)
        {
            AdditionalRows = additionalRows;
            AdditionalCols = additionalCols;
        }

        /// <summary>
        /// Recomputed on each access, so changing AdditionalRows or AdditionalCols takes effect at
        /// once; with a 3-row by 2-column inner array, AdditionalRows 2 and AdditionalCols 1 give 5
        /// rows by 3 columns (Create takes columns before rows).
        /// </summary>
        public override MatrixRange Range => MatrixRange.Create(_array.Range.Cell1, _array.NumCols + AdditionalCols, _array.NumRows + AdditionalRows);

        public override Variant GetItem(MatrixPos position)
        {
            // Inner cells win; continuing the 3 by 2 example, (4,1) is outside the inner array but
            // inside the 5 by 3 range, so FillValue is returned, while (6,1) gives null.
            if (_array.InBounds(position))
                return _array.GetItem(position);
            return this.InBounds(position) ? FillValue : null;
        }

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

        public override int NumRows => _array.NumRows + AdditionalRows;

        public override int NumCols => _array.NumCols + AdditionalCols;

        public override IRowAssociations RowAssociations => _array.RowAssociations;

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return ItemsInRangeWithPosition(Range, missingItemHandling);
        }

        public override IEnumerable<Variant> Items => Range.Cells.Select(GetItem);

        public IValueArray Inner => _array;
    }
}
