/*
 * Presents a rectangle of sheet cells as a value array. Cells are read through an adapter that
 * turns a missing cell into Empty and a present cell into its stored value, over a normalized
 * sub-range. One constructor takes a single column name and can turn a multi-column 1D range into
 * one column. The other can take column names from the first row and drop that row from the data.
 * The array serves as its own row associations, pairing its unique name with a sheet-level row id.
 * Version is always 0.
 */
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    //
    // An IValueArray backed on a normalized 2D section of the spreadsheet, and columnNames.
    // Backs a Name :: RangeReference
    //
    public class RangeReferenceArray : DerivedArrayBase, IRowAssociations
    {
        /// <summary>
        /// Normalized view of the sheet cells, optionally transposed; every read delegates to it.
        /// </summary>
        private readonly IMatrix<Variant> _values;
        private readonly ISheet _sheet;
        private readonly string _uniqueName;
        private readonly bool _firstRowHasNames;
        /// <summary>
        /// Not readonly because ColumnNames fills it lazily when no names were given.
        /// </summary>
        private IList<string> _columnNames;

        public RangeReferenceArray(ISheet sheet, MatrixRange range, string uniqueName, string singleColumnName, bool transpose1DToColumn)
        {
            _sheet = sheet;
            _uniqueName = uniqueName;
            _firstRowHasNames = false;
            _columnNames = new[] { singleColumnName };

            _values = new MatrixSubRangeNormalized<Variant>(new ConvertingMatrixAdapter<ICell, Variant>(_sheet.SpreadsheetCells, GetMatrixCellValue), range, false);

            // A 1D range spanning several columns is turned into a single column.
            if (transpose1DToColumn && range.Is1D() && range.NumCols != 1)
                _values = new MatrixTransposed<Variant>(_values);
        }

        public RangeReferenceArray(ISheet sheet, MatrixRange range, string uniqueName, bool firstRowHasNames)
        {
            _sheet = sheet;
            _uniqueName = uniqueName;
            _firstRowHasNames = firstRowHasNames;
            if (_firstRowHasNames)
            {
                // For a 5-row by 3-column range with a header, the three names come from row 1 and
                // the data range starts one row below it, with 4 rows and 3 columns.
                _columnNames = range.RowAt(1).Cells.Select(StringFromCellPos).ToArray();
                var pos = range.Cell1;
                range = MatrixRange.Create(pos.Below, range.NumCols, range.NumRows - 1);
            }

            _values = new MatrixSubRangeNormalized<Variant>(new ConvertingMatrixAdapter<ICell, Variant>(_sheet.SpreadsheetCells, GetMatrixCellValue), range, false);
        }

        public override long Version => 0;

        private string StringFromCellPos(MatrixPos pos)
        {
            var cell = _sheet.SpreadsheetCells.GetItem(pos);
            // A missing cell gives an empty name; otherwise the cell value is converted to a
            // runtime value and read as text.
            return cell != null ? RuntimeValue.FromVariant(((IValueSlot)cell).Value).AsString : string.Empty;
        }

        private static Variant GetMatrixCellValue(MatrixPos pos, ICell cell)
        {
            return cell != null ? ((IValueSlot)cell).Value : RuntimeValueProxy.Empty;
        }

        public override IEnumerable<Variant> Items => _values.Items;

        /// <summary>
        /// Without header names, a list sized to NumCols is created on first use and cached.
        /// </summary>
        public override IList<string> ColumnNames => _columnNames ?? (_columnNames = new EmptyNameColumnNameList(NumCols));

        /// <summary>
        /// Case-insensitive match; the zero-based index is turned into a one-based column number.
        /// </summary>
        public override int FindColumn(string name) => ColumnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;

        public override MatrixRange Range => _values.Range;

        public override Variant GetItem(MatrixPos position) => _values.GetItem(position);

        public override IEnumerable<Variant> ItemsInRange(MatrixRange subRange) => _values.ItemsInRange(subRange);

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling) => _values.ItemsWithPosition(missingItemHandling);

        public override IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling) => _values.ItemsInRangeWithPosition(subRange, missingItemHandling);

        public override int NumRows => _values.NumRows;

        public override int NumCols => _values.NumCols;

        public override IRowAssociations RowAssociations => this;

        int IRowAssociations.NumRows => NumRows;

        RowAssociation IRowAssociations.AssociatedRow(int rowNum)
        {
            // The row number is passed to the sheet, which finds or creates its unique id; this
            // array is attached as the associated array.
            return new RowAssociation(_uniqueName, _sheet.FindOrCreateRowUniqueId(rowNum), this);
        }
    }
}
