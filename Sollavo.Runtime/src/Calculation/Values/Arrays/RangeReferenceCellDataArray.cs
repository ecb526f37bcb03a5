/*
 * Presents a rectangle of sheet cells as a cell data array whose items are the sheet cell objects
 * themselves, read through a normalized sub-range view. An optional header row supplies column
 * names and is removed from the data range. Renaming columns and inserting or deleting rows or
 * columns throw InvalidOperationException. Reads, get-or-create, Clear and ClearRange are passed
 * through to the view. The cache hooks do nothing, and CacheInfo returns the view.
 */
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.UniformIds;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    //
    // An ICellDataArray backed on a normalized 2D section of the spreadsheet, and columnNames.
    // Backs a Name :: RangeReference
    //
    public partial class RangeReferenceCellDataArray : ICellDataArray, ICellDataArrayBase, IValueArrayBase, IHasRange, IHasRowsAndColumns, ICacheInfo, IMatrix<ICellData>, IHasInner<IValueArray>
    {
        private readonly ISheet _sheet;
        private readonly string _uniqueName;
        private readonly bool _firstRowHasNames;
        /// <summary>
        /// Stays null when there is no header row, so ColumnNames can return null; FindColumn
        /// handles that case.
        /// </summary>
        private readonly string[] _columnNames;
        private readonly IMatrix<ICellData> _values;

        public RangeReferenceCellDataArray(ISheet sheet, MatrixRange range, string uniqueName, bool firstRowHasNames)
        {
            _sheet = sheet;
            _uniqueName = uniqueName;
            _firstRowHasNames = firstRowHasNames;
            if (_firstRowHasNames)
            {
                // Header text comes from each cell's value as a string, or is empty for a missing
                // cell.
                _columnNames = range.RowAt(1).Cells.Select(StringFromCellPos).ToArray();
                var pos = range.Cell1;
                // Drops the header row: a 5-row range becomes a 4-row data range starting one row
                // below.
                range = MatrixRange.Create(pos.Below, range.NumCols, range.NumRows - 1);
            }

            _values = new MatrixSubRangeNormalized<ICellData>(new ConvertingMatrixAdapter<ICell, ICellData>(_sheet.SpreadsheetCells, GetMatrixCell), range, false);
        }

        private string StringFromCellPos(MatrixPos pos)
        {
            var cell = _sheet.SpreadsheetCells.GetItem(pos);
            return cell != null ? cell.Value.AsString : string.Empty;
        }

        /// <summary>
        /// Passes the sheet cell through unchanged, so a missing cell stays null.
        /// </summary>
        private ICellData GetMatrixCell(MatrixPos arg1, ICell arg2)
        {
            return arg2;
        }

        public MatrixRange Range => _values.Range;

        /// <summary>
        /// Counts come from the view's range, which excludes any header row.
        /// </summary>
        public int NumRows => _values.Range.NumRows;

        public int NumCols => _values.Range.NumCols;

        public string Name => _uniqueName;

        public IList<string> ColumnNames => _columnNames;

        public bool IsPrimaryDataArray => false;

        public bool IsCellDataArray => true;

        /// <summary>
        /// Reports no auto-number column, matching HasAutoNumberColumn.
        /// </summary>
        public int AutoNumberColumn => -1;

        public bool HasAutoNumberColumn => false;

        /// <summary>
        /// Identity of the sheet that contains the cells.
        /// </summary>
        public IUniformId ContainerUniformId => _sheet.UniformId;

        /// <summary>
        /// Case-insensitive, 1-based match; with names Name and Qty, "qty" gives 2, and an unknown
        /// name or no names gives -1.
        /// </summary>
        public int FindColumn(string name)
        {
            if (_columnNames == null || _columnNames.Length == 0)
                return -1;
            for (int i = 0; i < _columnNames.Length; i++)
                if (_columnNames[i].Equals(name, StringComparison.OrdinalIgnoreCase))
                    return i + 1;
            return -1;
        }

        /// <summary>
        /// Column names are fixed by the header row and cannot be changed here.
        /// </summary>
        public void SetColumnName(int column, string name)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// The shape is fixed by the sheet range, so row and column insertions and deletions all
        /// throw.
        /// </summary>
        public void InsertRows(int row, int count = 1)
        {
            throw new InvalidOperationException();
        }

        public void DeleteRows(int row, int count = 1)
        {
            throw new InvalidOperationException();
        }

        public void InsertColumns(int column, int count = 1)
        {
            throw new InvalidOperationException();
        }

        public void DeleteColumns(int column, int count = 1)
        {
            throw new InvalidOperationException();
        }

        public bool UsesLazyEvaluation => false;

        public ICellData GetItem(MatrixPos position)
        {
            return _values.GetItem(position, true);
        }

        /// <summary>
        /// May create a cell through the view; created reports whether it did.
        /// </summary>
        public ICellData GetOrCreateItem(MatrixPos position, out bool created)
        {
            return _values.GetOrCreateItem(position, out created);
        }

        public IEnumerable<ICellData> Items => _values.Items;

        public IEnumerable<ICellData> ItemsInRange(MatrixRange subRange)
        {
            return _values.ItemsInRange(subRange);
        }

        public IEnumerable<IItemWithMatrixPos<ICellData>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return _values.ItemsWithPosition(missingItemHandling);
        }

        public IEnumerable<IItemWithMatrixPos<ICellData>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return _values.ItemsInRangeWithPosition(subRange, missingItemHandling);
        }

        /// <summary>
        /// Clearing is delegated to the view over the sheet cells.
        /// </summary>
        public void Clear()
        {
            _values.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            _values.ClearRange(range);
        }

        /// <summary>
        /// No cached state is kept here, so there is nothing to reset.
        /// </summary>
        public void ResetCache()
        {
        }

        public void NotifyChanged(MatrixPos pos)
        {
        }

        /// <summary>
        /// The view object identifies this array to caches.
        /// </summary>
        public object CacheInfo => _values;
    }
}
