/*
 * Base for arrays in which each cell is computed by CalculateDerivedValue from the inner array's
 * cell at the same position. A cell is built by ItemFactory when first requested through the
 * matrix cache. Every read and enumeration goes through GetItem and therefore through that cache.
 * Range, sizes, row associations and column names are passed through from the inner array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public abstract class CachedDerivedArrayAdapter : VersionedDerivedArray
    {
        private readonly IValueArray _inner;
        private readonly MatrixWithSetItem<Variant> _cache;

        /// <summary>
        /// Receives the position and the inner array's value at that same position.
        /// </summary>
        protected abstract Variant CalculateDerivedValue(MatrixPos pos, Variant innerValue);

        public override object CacheInfo
        {
            get
            {
                // Cache information is the inner array's, since every cell is derived from it.
                return _inner;
            }
        }

        protected CachedDerivedArrayAdapter(IValueArray inner)
            : base(inner)
        {
            _inner = inner;
            // Sized from the inner array once, at construction, while Range, NumRows and NumCols
            // read the inner array each time they are used.
            _cache = new MatrixWithSetItem<Variant>(_inner.NumRows, _inner.NumCols, ItemFactory, x => x.NotNullPredicate());
        }

        private Variant ItemFactory(MatrixPos pos)
        {
            // Positions are the same in both arrays, so no mapping is done.
            return CalculateDerivedValue(pos, _inner.GetItem(pos));
        }

        public override MatrixRange Range { get { return _inner.Range; } }

        public override Variant GetItem(MatrixPos position)
        {
            bool created;
            // The created flag is not used; callers get the same result whether the cell was built
            // now or earlier.
            return _cache.GetOrCreateItem(position, out created);
        }

        public override IEnumerable<Variant> Items { get { return Range.Cells.Select(GetItem); } }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItem);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // missingItemHandling is ignored; every cell comes through GetItem.
            return Range.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public override int NumRows { get { return _inner.NumRows; } }
        public override int NumCols { get { return _inner.NumCols; } }
        public override IRowAssociations RowAssociations { get { return _inner.RowAssociations; } }

        [ReviewDesign("This might be too low. Consider moving this implementation up to ArrayReplaceWithCriteria")]
        public override IList<string> ColumnNames { get { return _inner.ColumnNames; } }
    }
}
