/*
 * Maps each 1-based row of a derived array to a row of a parent array through delegates, then
 * returns the parent's own association for that row. The first constructor uses one parent array
 * for every row; the second lets the delegate choose a parent per row.
 */
using System;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    //
    // A row mapping that maps a filtered row to a source row.
    //
    public class MappedRowAssociations : IRowAssociations
    {
        private readonly Func<int, int> _mapDerivedRowToParentRow;
        private readonly Func<int, IValueArray> _mapDerivedRowToParentArray;
        private readonly int _numRows;

        public MappedRowAssociations(IValueArray array, Func<int, int> mapDerivedRowToParentRow, int numRows)
        {
            // Every derived row maps to the same parent array.
            this._mapDerivedRowToParentArray = r => array;
            this._mapDerivedRowToParentRow = mapDerivedRowToParentRow;
            this._numRows = numRows;
        }

        public MappedRowAssociations(Func<int, int> mapDerivedRowToParentRow, Func<int, IValueArray> mapDerivedRowToParentArray, int numRows)
        {
            this._mapDerivedRowToParentArray = mapDerivedRowToParentArray;
            this._mapDerivedRowToParentRow = mapDerivedRowToParentRow;
            this._numRows = numRows;
        }

        public int NumRows => _numRows;

        public RowAssociation AssociatedRow(int rowNum)
        {
            var parentRow = _mapDerivedRowToParentRow(rowNum);
            // A parent row that is not positive, or past the parent's row count, is treated as
            // unmapped and yields a null association carrying the derived row number; for example,
            // if row 2 maps to 0, the result is NullRowAssociation(2).
            if (parentRow > 0)
            {
                var parentArray = _mapDerivedRowToParentArray(rowNum);
                if (parentRow <= parentArray.NumRows)
                {
                    var association = parentArray.RowAssociations.AssociatedRow(parentRow);
                    // A parent association with no array id becomes a null association carrying
                    // the parent row number.
                    if (string.IsNullOrEmpty(association.ArrayUniqueId))
                        return RowAssociation.NullRowAssociation(parentRow);
                    // Rebuilt with the parent row and no associated array, so its RowId is
                    // Guid.Empty.
                    if (association.ArrayUniqueId == "DummyUniqueName")
                        return new RowAssociation("DummyUniqueName", parentRow, null);

                    return association;
                }
            }

            return RowAssociation.NullRowAssociation(rowNum);
        }
    }
}
