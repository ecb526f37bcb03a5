using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// Applies an operation to each cell of one source, keeping the source's shape and row
    /// associations.
    /// </summary>
    public class ArrayScalarUnaryOp : VersionedDerivedArray
    {
        private readonly IValueArray _source;
        private readonly Func<MatrixPos, Variant, Variant> _operation;


        public ArrayScalarUnaryOp(IValueArray source, Func<MatrixPos, Variant, Variant> operation):base(source)
        {
            _source = source;
            _operation = operation;
            // By default the column names are blanked. The result no longer holds the source
            // columns' meaning, so names would mislead lookups.
            UseSourceColumnNames = false;
        }

        public bool UseSourceColumnNames { get; set; }


        /// <summary>
        /// Obtains an enumeration of the items available in this array, applying the unary operation to each item in the source array.
        /// </summary>
        public override IEnumerable<Variant> Items
        {
            get
            {
                // Missing source cells are skipped, so the operation only sees cells that exist.
                return _source.ItemsWithPosition(MissingItemHandling.Skip).Select(i => _operation(i.Position, i.Item));
            }
        }

        /// <summary>
        /// Returns the number of rows in the matrix
        /// </summary>
        public override int NumRows => _source.NumRows;

        /// <summary>
        /// Returns the number of columns in the matrix
        /// </summary>
        public override int NumCols => _source.NumCols;

        /// <summary>
        /// Returns the bounds of the matrix, as a MatrixRange object
        /// </summary>
        public override MatrixRange Range => _source.Range;

        /// <summary>
        /// Gets the item at the given position
        /// </summary>
        /// <param name="position">The position to get the item at</param>
        /// <returns></returns>
        public override Variant GetItem(MatrixPos position)
        {
            // The operation receives whatever the source returns for the position, which may be an
            // empty or missing value.
            return _operation(position, _source.GetItem(position));
        }


        /// <summary>
        /// Returns a sub-range of this matrix as an enumeration
        /// </summary>
        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange)
        {
            // Skip is used here, so a sparse source gives fewer values than the subRange has
            // cells.
            return _source.ItemsInRangeWithPosition(subRange, MissingItemHandling.Skip).Select(i => _operation(i.Position, i.Item));
        }

        /// <summary>
        /// Gets an enumeration of all the items that are present in the source array, or an enumeration of all items, depending on the missingItemHandling parameter
        /// </summary>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return _source.ItemsWithPosition(missingItemHandling).Select(i => ItemWithMatrixPos.Create(i.Position, _operation(i.Position, i.Item)));
        }

        /// <summary>
        /// Gets an enumeration of all the items in the given range that are present in the source array, or an enumeration of all items, depending on the missingItemHandling parameter.
        /// </summary>
        /// <param name="subRange">The range to return items in</param>
        /// <param name="missingItemHandling">Determines the behaviour of non-existant missing slots in the array</param>
        /// <returns></returns>
        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _source.ItemsInRangeWithPosition(subRange, missingItemHandling).Select(i => ItemWithMatrixPos.Create(i.Position, _operation(i.Position, i.Item)));
        }

        /// <summary>
        /// Returns a list of column names for this view: the source's column names if UseSourceColumnNames is set, otherwise empty names.
        /// </summary>
        public override IList<string> ColumnNames => _source.ColumnNames.Select(x => UseSourceColumnNames ? x : string.Empty).ToList();

        /// <summary>
        /// Always returns 0, whatever the name and whether or not source names are used.
        /// </summary>
        public override int FindColumn(string name)
        {
            return 0;
        }

        public override IRowAssociations RowAssociations => _source.RowAssociations;
    }
}
