using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Combines two arrays cell by cell. Shape, column names and row associations all come from the
    /// first source.
    /// </summary>
    public class ArrayScalarBinaryOp : DerivedArrayBase
    {
        private readonly IValueArray _source1;
        private readonly IValueArray _source2;
        private readonly Func<MatrixPos, Variant, Variant, Variant> _operation;

        public ArrayScalarBinaryOp(IValueArray source1, IValueArray source2, Func<MatrixPos, Variant, Variant, Variant> operation)
        {
            // The two ranges must be equal, not just the same size. Otherwise the paired
            // enumerations below would match cells at different positions.
            if (!source1.Range.Equals(source2.Range)) throw new ArgumentException("Both arrays to a binary operation must have the same dimensions");
            _source1 = source1;
            _source2 = source2;
            _operation = operation;
        }

        /// <summary>
        /// Summing the versions means a change in either source changes this version, as long as
        /// versions only grow.
        /// </summary>
        public override long Version => _source1.Version + _source2.Version;

        public override bool ArrayEquals(IValueArray other)
        {
            // Equality compares the sources and the operation.
            if (!(other is ArrayScalarBinaryOp o)) return false;
            return _source1.ArrayEquals(o._source1) && _source2.ArrayEquals(o._source2) && Equals(_operation, o._operation);
        }

        public override bool UsesArrayRefs => _source1.UsesArrayRefs || _source2.UsesArrayRefs;

        /// <summary>
        /// Obtains an enumeration of the cells available in this array (former arrays like this one would return only cells that existed in the source tables.
        /// </summary>
        public override IEnumerable<Variant> Items
        {
            get
            {
                // Both sides skip missing cells, so this can yield fewer values than the array has
                // cells. Pairing happens through the Zipper.
                return _source1.Zipper(MissingItemHandling.Skip, _source2, MissingItemHandling.Skip)
                    .Select(i => _operation(i.Item1.Position, i.Item1.Item, i.Item2.Item));
            }
        }

        /// <summary>
        /// Returns the number of rows in the matrix
        /// </summary>
        public override int NumRows => _source1.NumRows;

        /// <summary>
        /// Returns the number of columns in the matrix
        /// </summary>
        public override int NumCols => _source1.NumCols;

        /// <summary>
        /// Returns the bounds of the matrix, as a MatrixRange object
        /// </summary>
        public override MatrixRange Range => _source1.Range;

        /// <summary>
        /// Gets the item at the given position
        /// </summary>
        /// <param name="position">The position to get the item at</param>
        /// <returns></returns>
        public override Variant GetItem(MatrixPos position)
        {
            return _operation(position, _source1.GetItem(position), _source2.GetItem(position));
        }

        /// <summary>
        /// Gets all the items in a given range
        /// </summary>
        /// <param name="subRange">The range to return items in</param>
        /// <returns></returns>
        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // ReturnNull keeps both sequences one entry per cell, so they stay in step with each
            // other. The operation must therefore accept null items.
            var items1 = _source1.ItemsInRangeWithPosition(subRange, MissingItemHandling.ReturnNull);
            var items2 = _source2.ItemsInRangeWithPosition(subRange, MissingItemHandling.ReturnNull);

            using (var enum1 = items1.GetEnumerator())
            using (var enum2 = items2.GetEnumerator())
            {
                // Stops when the shorter sequence ends. With equal ranges the two sequences have
                // the same length.
                while (enum1.MoveNext() && enum2.MoveNext())
                {
                    yield return _operation(enum1.Current.Position, enum1.Current.Item, enum2.Current.Item);
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of all the items that are both present in source arrays, or an enumeration of all items, depending on the missingItemHandling parameter
        /// </summary>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // The caller's missingItemHandling is ignored. Both sources are always read with
            // ReturnNull so the positions line up, and the operation receives null for missing
            // cells.
            var items1 = _source1.ItemsWithPosition(MissingItemHandling.ReturnNull);
            var items2 = _source2.ItemsWithPosition(MissingItemHandling.ReturnNull);

            using (var enum1 = items1.GetEnumerator())
            using (var enum2 = items2.GetEnumerator())
            {
                while (enum1.MoveNext() && enum2.MoveNext())
                {
                    // The position is taken from the first source only. It assumes the second
                    // source lists cells in the same order.
                    var p = enum1.Current.Position;
                    var lhs = enum1.Current.Item;
                    var rhs = enum2.Current.Item;
                    yield return ItemWithMatrixPos.Create(p, _operation(p, lhs, rhs));
                }
            }
        }

        /// <summary>
        /// Gets an enumeration of all the items in the given range that are both present in source arrays, or an enumeration of all items, depending on the missingItemHandling parameter.
        /// </summary>
        /// <param name="subRange">The range to return items in</param>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            // The same lock-step pairing as the whole-array case, limited to subRange. The
            // caller's missingItemHandling is again not used.
            var items1 = _source1.ItemsInRangeWithPosition(subRange, MissingItemHandling.ReturnNull);
            var items2 = _source2.ItemsInRangeWithPosition(subRange, MissingItemHandling.ReturnNull);

            using (var enum1 = items1.GetEnumerator())
            using (var enum2 = items2.GetEnumerator())
            {
                while (enum1.MoveNext() && enum2.MoveNext())
                {
                    var p = enum1.Current.Position;
                    var lhs = enum1.Current.Item;
                    var rhs = enum2.Current.Item;
                    yield return ItemWithMatrixPos.Create(p, _operation(p, lhs, rhs));
                }
            }
        }


        /// <summary>
        /// Returns a list of column names for this view 
        /// </summary>
        public override IList<string> ColumnNames => _source1.ColumnNames;

        public override int FindColumn(string name)
        {
            return _source1.FindColumn(name);
        }

        public override IRowAssociations RowAssociations => _source1.RowAssociations;

    }
}
