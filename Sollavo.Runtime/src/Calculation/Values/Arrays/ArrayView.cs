/*
 * Presents an inner array through a position mapping that subclasses supply. MapOuterToInner turns
 * an outer cell into an inner cell, and MapOuterColumnToInner does the same for a bare column
 * number. Reads, verification, row ids and every enumeration first translate the outer position
 * and then ask the inner array. The outer range always starts at 1,1 and takes its size from the
 * subclass's NumRows and NumCols. Column names are built lazily on first use and then reused for
 * lookups by name.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// A generic wrapper around an inner array.
    /// 
    /// Handles translating MatrixPos between the inner and outer arrays, and calculating the range for the view array.
    /// 
    /// Does not wrap up the RowAssociations of the inner array, so if you override it you should hook up the 
    /// mappings correctly.
    /// </summary>
    public abstract class ArrayView : VersionedDerivedArray
    {
        /// <summary>
        /// The wrapped array; subclasses read its size and row associations directly.
        /// </summary>
        protected readonly IValueArray InnerArray;
        /// <summary>
        /// Built on first access, because the factory lambda calls MapOuterColumnToInner and
        /// NumCols, and those are subclass members that should not run from this base constructor.
        /// </summary>
        private readonly Lazy<SelectedListView<string>> _columnNames;
        /// <summary>
        /// When true, a cell that maps outside the inner array reads as Empty instead of a
        /// not-available error.
        /// </summary>
        private readonly bool _suppressErrors;

        protected ArrayView(IValueArray innerArray, bool suppressErrors) : base(innerArray)
        {
            InnerArray = innerArray;
            _suppressErrors = suppressErrors;
            // Maps a zero-based outer index to a one-based column, runs MapOuterColumnToInner, and
            // shifts back to zero-based. For example, if outer column 1 maps to inner column 3,
            // index 0 reads the inner name at index 2. The list length is NumCols, and names
            // compare ignoring case.
            _columnNames = new Lazy<SelectedListView<string>>(() => new SelectedListView<string>(InnerArray.ColumnNames, c => MapOuterColumnToInner(c + 1) - 1, i => NumCols, StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Takes and returns 1-based column numbers; only the column-name list uses it.
        /// </summary>
        protected abstract int MapOuterColumnToInner(int col);
        /// <summary>
        /// Returns the inner 1-based position for an outer one; the subclasses in this document
        /// return MatrixPos.InvalidCell for outer positions outside their selection.
        /// </summary>
        protected abstract MatrixPos MapOuterToInner(MatrixPos pos);

        public override bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            MatrixPos innerPos = MapOuterToInner(pos);
            return InnerArray.Verify(innerPos, isZeroSignificant);
        }

        public override Variant GetRowId(int row)
        {
            // A row id depends only on the row, so column 1 is used just to run the mapping.
            var innerPos = MapOuterToInner(new MatrixPos(row, 1));
            return InnerArray.GetRowId(innerPos.Row);
        }

        public override bool UsesArrayRefs
        {
            get
            {
                // A cell-data inner array counts as using array references, even when its own
                // UsesArrayRefs is false.
                if (InnerArray.IsCellDataArray) return true;
                return InnerArray.UsesArrayRefs;
            }
        }

        public override object CacheInfo
        {
            get
            {
                // As we're just a view, the derived items information will be the same as the
                // inner array's derived items information.
                return InnerArray;
            }
        }

        public override MatrixRange Range { get { return new MatrixRange(1, 1, NumRows, NumCols); } }

        public override IEnumerable<Variant> Items { get { return ItemsInRange(Range); } }

        public override IList<string> ColumnNames { get { return _columnNames.Value; } }

        public override Variant GetItem(MatrixPos position)
        {
            MatrixPos innerPos = MapOuterToInner(position);
            // Checks the mapped position against the inner bounds before reading, so cells outside
            // the inner array never reach MakeReference.
            if (innerPos.Row < 1 || innerPos.Row > InnerArray.NumRows || innerPos.Column < 1 || innerPos.Column > InnerArray.NumCols)
            {
                if (!_suppressErrors)
                {
                    return RuntimeValueProxy.RuntimeErrorNotAvailable;
                }
                return RuntimeValueProxy.Empty;
            }

            return InnerArray.MakeReference(innerPos);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Unlike GetItem, this does no bounds check. Cells whose inner reference is null are
            // skipped, so the sequence can be shorter than subRange.
            foreach (var pos in subRange.Cells)
            {
                var innerPos = MapOuterToInner(pos);
                var itemRef = InnerArray.MakeReference(innerPos);
                if (itemRef != null)
                {
                    yield return itemRef;
                }
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            foreach (MatrixPos pos in Range.Cells)
            {
                MatrixPos innerPos = MapOuterToInner(pos);
                var item = InnerArray.MakeReference(innerPos);
                // A null reference means the inner array has no item here. Suppress drops the
                // cell, Null yields the position with a null item, and Create throws because a
                // view cannot add cells.
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Suppress:
                            continue;
                        case MissingItemHandling.Create:
                            throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        case MissingItemHandling.Null:
                            yield return ItemWithMatrixPos.Create<Variant>(pos, null);
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException("missingItemHandling");
                    }
                }
                yield return ItemWithMatrixPos.Create<Variant>(pos, item);
            }
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            // Same missing-item handling as ItemsWithPosition, limited to subRange.
            foreach (MatrixPos pos in subRange.Cells)
            {
                var innerPos = MapOuterToInner(pos);
                var item = InnerArray.MakeReference(innerPos);
                if (item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Suppress:
                            continue;
                        case MissingItemHandling.Create:
                            throw new NotImplementedException("Cannot use MissingItemHandling.Create on read-only array view");
                        case MissingItemHandling.Null:
                            yield return ItemWithMatrixPos.Create<Variant>(pos, null);
                            continue;
                        default:
                            throw new ArgumentOutOfRangeException("missingItemHandling");
                    }
                }
                yield return ItemWithMatrixPos.Create<Variant>(pos, item);
            }
        }

        public override int FindColumn(string name)
        {
            // Adds 1 to the zero-based index, so a miss (-1) returns 0 and a hit returns the
            // 1-based column.
            return _columnNames.Value.IndexOf(name) + 1;
        }
    }
}
