/*
 * Presents a whole inner array as a view whose shape, range, column names, column lookup and row
 * associations come straight from the inner array. Every item read returns whatever the inner
 * array's MakeReference produces for that position, never the stored value itself. The
 * single-position, full and positioned enumerations all route through that same call, so a cell
 * reads the same whichever way it is reached.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    using System.Collections.Generic;
    using System.Linq;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Values;

    public class EntireArrayView : VersionedDerivedArray
    {
        private readonly IValueArray _innerArray;

        public EntireArrayView(IValueArray innerArray)
            : base(innerArray)
        {
            this._innerArray = innerArray;
        }

        public override bool UsesArrayRefs
        {
            get
            {
                // A cell data array underneath always makes the view report array references;
                // otherwise the inner array's own answer is passed on.
                if (_innerArray.IsCellDataArray)
                {
                    return true;
                }

                return _innerArray.UsesArrayRefs;
            }
        }

        public override int NumRows => _innerArray.NumRows;

        public override int NumCols => _innerArray.NumCols;

        public override IList<string> ColumnNames => _innerArray.ColumnNames;

        public override int FindColumn(string name)
        {
            return _innerArray.FindColumn(name);
        }

        public override MatrixRange Range => _innerArray.Range;

        public override Variant GetItem(MatrixPos position)
        {
            // The position is passed unchanged, since the view covers the inner array exactly.
            return _innerArray.MakeReference(position);
        }

        /// <summary>
        /// Walks every cell of the inner range in the range's own order, including cells that hold
        /// no value.
        /// </summary>
        public override IEnumerable<Variant> Items => _innerArray.Range.Cells.Select(MakeReference);

        private Variant MakeReference(MatrixPos pos)
        {
            return _innerArray.MakeReference(pos);
        }

        private Variant MakeReference(IItemWithMatrixPos<Variant> innerValue)
        {
            return _innerArray.MakeReference(innerValue.Position);
        }

        private IItemWithMatrixPos<Variant> MakeReferenceWithPos(IItemWithMatrixPos<Variant> innerValue)
        {
            return new ItemWithMatrixPos<Variant>(innerValue.Position, _innerArray.MakeReference(innerValue.Position));
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Always asks with ProvideDefaults, whatever the caller might expect, so that each
            // position in subRange has an entry to turn into a reference.
            return _innerArray.ItemsInRangeWithPosition(subRange, MissingItemHandling.ProvideDefaults).Select(MakeReference);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // The caller's handling is passed through, so missing cells are treated as the inner
            // array decides, and each entry keeps its original position.
            return _innerArray.ItemsWithPosition(missingItemHandling).Select(MakeReferenceWithPos);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _innerArray.ItemsInRangeWithPosition(subRange, missingItemHandling).Select(MakeReferenceWithPos);
        }

        public override IRowAssociations RowAssociations => _innerArray.RowAssociations;
    }
}
