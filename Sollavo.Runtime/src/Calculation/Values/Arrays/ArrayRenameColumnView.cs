/*
 * Wraps a source array to give it different column names. Data, shape, row associations and writes
 * all go to the source unchanged. The names are resolved once in the constructor, and name lookups
 * use that resolved list.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    public class ArrayRenameColumnView : VersionedDerivedArray
    {
        private readonly IValueArray _source;
        private readonly List<string> _columnNames;

        /// <summary>
        /// The source array itself serves as the cache information.
        /// </summary>
        public override object CacheInfo => _source;

        public ArrayRenameColumnView(IValueArray source, IEnumerable<string> newColumnNames)
            : base(source)
        {
            _source = source;
            _columnNames = new List<string>();
            // New names pair with source columns by position. A null entry, or running out of new
            // names, keeps the source name, and extra new names are ignored. Example: source
            // columns A, B, C with new names X, null give X, B, C.
            var newEnum = newColumnNames.GetEnumerator();
            foreach (var col in _source.ColumnNames)
            {
                if (newEnum.MoveNext())
                {
                    if (newEnum.Current != null)
                        _columnNames.Add(newEnum.Current);
                    else
                        _columnNames.Add(col);
                }
                else
                    _columnNames.Add(col);
            }
        }

        public override int NumRows => _source.NumRows;
        public override int NumCols => _source.NumCols;
        public override MatrixRange Range => _source.Range;

        public override Variant GetItem(MatrixPos position)
        {
            return _source.GetItem(position);
        }

        public override IEnumerable<Variant> Items => _source.Items;

        /// <summary>
        /// Writes go to the source, so they also show through the source itself and through any
        /// other view of it.
        /// </summary>
        public override void SetItem(MatrixPos position, Variant item)
        {
            _source.SetItem(position, item);
        }

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            return _source.ItemsInRange(subRange);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(
            MissingItemHandling missingItemHandling)
        {
            return _source.ItemsWithPosition(missingItemHandling);
        }

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange,
            MissingItemHandling missingItemHandling)
        {
            return _source.ItemsInRangeWithPosition(subRange, missingItemHandling);
        }

        public override IList<string> ColumnNames => _columnNames;

        /// <summary>
        /// Case-insensitive lookup in the renamed list. Adding one gives a 1-based column number.
        /// </summary>
        public override int FindColumn(string name) => _columnNames.IndexOf(name, System.StringComparison.OrdinalIgnoreCase) + 1;

        public override IRowAssociations RowAssociations => _source.RowAssociations;

        public override bool ArrayEquals(IValueArray other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (!(other is ArrayRenameColumnView otherArray))
                return false;

            // Each check returns false on the first mismatch, and the source's own ArrayEquals
            // runs last. Container ids and row associations must be the same objects, not merely
            // equal ones.
            var otherSource = otherArray._source;
            if (!ReferenceEquals(_source.ContainerUniformId, otherSource.ContainerUniformId))
                return false;

            // Names are compared with default string equality, which is case-sensitive, unlike
            // FindColumn.
            if (!_columnNames.SequenceEqual(otherArray._columnNames)) return false;

            if (Range != otherArray.Range)
                return false;

            if (!ReferenceEquals(RowAssociations, otherArray.RowAssociations))
                return false;

            return _source.ArrayEquals(otherArray._source);
        }
    }
}
