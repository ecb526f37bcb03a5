/*
 * Stores a sparse matrix as an array of row objects that is allocated lazily. The logical size is
 * held in _numRows and _numCols, while the _rows array grows only as far as the highest row that
 * is written or created. A null slot, or a row beyond the array, holds no cells: reads return
 * default for it, and each enumeration mode either skips it, reports default items for it, or
 * creates its rows and cells. Rows are built by the factory a derived class passes to
 * SetRowFactory, and that call must come before anything that creates a row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Sollavo.Core.Matrix
{
    public class MatrixBase<TRow, TItem> : IMatrix<TItem>
        where TRow : class, IMatrixRow<TItem>
    {
        /// <summary>
        /// Indexed by row - 1. Entries stay null until a row is created, and the array can be
        /// shorter than _numRows.
        /// </summary>
        protected TRow[] _rows = new TRow[0];
        private int _numCols;
        private int _numRows;
        /// <summary>
        /// Receives the 1-based number of the row to build. It is null until SetRowFactory is
        /// called.
        /// </summary>
        private Func<int, TRow> _rowFactory;

        public MatrixBase (int numRows, int numCols) {
            _numRows = numRows;
            _numCols = numCols;
        }

        /// <summary>
        /// Grows the array and creates the row if needed, then leaves creating the cell and setting
        /// the created flag to the row.
        /// </summary>
        public TItem GetOrCreateItem (MatrixPos pos, out bool created) {
            if (_rows.Length < pos.Row) {
                GrowRows (pos.Row);
            }

            var row = _rows[pos.Row - 1];
            if (row == null) {
                row = _rowFactory (pos.Row);
                _rows[pos.Row - 1] = row;
            }

            return row.GetOrCreateCellAtPosition (pos.Column, out created);
        }

        /// <summary>
        /// Never allocates anything: a position past the array, or in a row not yet created,
        /// returns default.
        /// </summary>
        public TItem GetItem (MatrixPos pos) {
            if (_rows.Length < pos.Row) {
                return default;
            }
            var row = _rows[pos.Row - 1];
            return row != null ? row.GetCellAtPosition (pos.Column) : default;
        }

        /// <summary>
        /// Yields only the cells held by created rows, in row order. Rows that were never created
        /// contribute nothing.
        /// </summary>
        public IEnumerable<TItem> Items => _rows.Where (r => r != null).SelectMany (r => r, (r, c) => c);

        public int NumRows {
            [DebuggerStepThrough]
            get => _numRows;
        }

        public int NumCols => _numCols;

        public MatrixRange Range => new MatrixRange (1, 1, _numRows, _numCols);

        public IEnumerable<TItem> ItemsInRange (MatrixRange range) {
            var currentRow = range.Cell1.Row;
            if (currentRow > _rows.Length) {
                yield break;
            }
            // Rows past the array hold no cells, so the loop stops at whichever is smaller, the
            // array length or the range's last row.
            var lastRow = Math.Min (_rows.Length, range.Cell2.Row);
            while (currentRow <= lastRow) {
                var row = _rows[currentRow - 1];
                if (row != null) {
                    foreach (var cell in row.FindCellsInRange (range.Cell1.Column, range.Cell2.Column)) {
                        yield return cell;
                    }
                }
                currentRow++;
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition (MissingItemHandling missingItemHandling) {
            // The mode decides what is reported for rows and cells that were never created.
            switch (missingItemHandling) {
                case MissingItemHandling.ReturnNull:
                    {
                        var currentRow = 1;

                        if (currentRow <= _numRows) {
                            var lastRow = _rows.Length;
                            while (currentRow <= lastRow) {
                                var row = _rows[currentRow - 1];
                                if (row != null) {
                                    foreach (
                                        var cell in
                                        row.CellsWithPosition (currentRow, _numCols, MissingItemHandling.ReturnNull)) {
                                        yield return cell;
                                    }
                                }
                                else {
                                    // A row inside the array that was never created still yields
                                    // one default item per column, so callers see the full grid.
                                    for (var c = 1; c <= _numCols; c++) {
                                        yield return ItemWithMatrixPos.Create (
                                            new MatrixPos (currentRow, c), default(TItem));
                                    }
                                }
                                currentRow++;
                            }
                            // Rows beyond the array but within _numRows also yield defaults. For
                            // example, with 3 rows, 2 columns and only row 1 allocated, row 1
                            // comes from its row object. Then (2,1), (2,2), (3,1) and (3,2) are
                            // returned as default.
                            while (currentRow <= _numRows) {
                                for (var c = 1; c <= _numCols; c++) {
                                    yield return ItemWithMatrixPos.Create (new MatrixPos (currentRow, c), default(TItem));
                                }
                                currentRow++;
                            }
                        }
                    }
                    break;
                case MissingItemHandling.Skip:
                    {
                        var currentRow = 1;

                        // Visits only allocated slots and lets each row leave out its own missing
                        // cells.
                        if (currentRow <= _rows.Length) {
                            var lastRow = _rows.Length;
                            while (currentRow <= lastRow) {
                                var row = _rows[currentRow - 1];
                                if (row != null) {
                                    foreach (
                                        var cell in row.CellsWithPosition (currentRow, _numCols, MissingItemHandling.Skip)) {
                                        yield return cell;
                                    }
                                }
                                currentRow++;
                            }
                        }
                    }
                    break;
                case MissingItemHandling.Create:
                    // First makes the array cover every logical row, so the loop can index
                    // _rows[currentRow - 1] for all of them. Each missing row and cell is then
                    // created and reported with its created flag.
                    GrowRows (_numRows);
                    {
                        var currentRow = 1;
                        while (currentRow <= _numRows) {
                            var row = _rows[currentRow - 1];
                            if (row == null) {
                                row = _rowFactory (currentRow);
                                _rows[currentRow - 1] = row;
                            }
                            var currentCol = 1;
                            while (currentCol <= _numCols) {
                                var item = row.GetOrCreateCellAtPosition (currentCol, out var created);
                                yield return ItemWithMatrixPos.Create (currentRow, currentCol, item, created);
                                currentCol++;
                            }
                            currentRow++;
                        }
                    }
                    break;
            }
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition (MatrixRange range,
            MissingItemHandling missingItemHandling) {
            switch (missingItemHandling) {
                case MissingItemHandling.ReturnNull:
                    {
                        var currentRow = range.Row1;
                        while (currentRow <= range.Row2) {
                            // Rows past the array are treated like rows that were never created,
                            // and yield default for every column in the range.
                            var row =
                                currentRow <= _rows.Length
                                ?
                                _rows[currentRow - 1]
                                :
                                null;
                            if (row == null) {
                                for (var currentCol = range.Column1; currentCol <= range.Column2; currentCol++) {
                                    yield return ItemWithMatrixPos.Create (currentRow, currentCol, default(TItem));
                                }
                            }
                            else {
                                foreach (var cell in row.FindCellsInRangeWithPosition (
                                    currentRow, range.Column1, range.Column2, MissingItemHandling.ReturnNull)) {
                                    yield return cell;
                                }
                            }
                            currentRow++;
                        }
                    }
                    break;
                case MissingItemHandling.Skip:
                    {
                        var currentRow = range.Cell1.Row;

                        if (currentRow <= _rows.Length) {
                            // Clips the range to the array, because rows beyond it have no cells
                            // to report.
                            var lastRow = Math.Min (_rows.Length, range.Cell2.Row);
                            while (currentRow <= lastRow) {
                                var row = _rows[currentRow - 1];
                                if (row != null) {
                                    foreach (var cell in row.FindCellsInRangeWithPosition (
                                        currentRow, range.Cell1.Column, range.Cell2.Column,
                                        MissingItemHandling.Skip)) {
                                        yield return cell;
                                    }
                                }
                                currentRow++;
                            }
                        }
                    }
                    break;
                case MissingItemHandling.Create:
                    // Grows the array to the range's last row, so each row in the range can be
                    // indexed and, if missing, created.
                    GrowRows (range.Row2);
                    {
                        var currentRow = range.Row1;
                        while (currentRow <= range.Row2) {
                            var row = _rows[currentRow - 1];
                            if (row == null) {
                                row = _rowFactory (currentRow);
                                _rows[currentRow - 1] = row;
                            }
                            var currentCol = range.Column1;
                            while (currentCol <= range.Column2) {
                                var item = row.GetOrCreateCellAtPosition (currentCol, out var created);
                                yield return ItemWithMatrixPos.Create (currentRow, currentCol, item, created);
                                currentCol++;
                            }
                            currentRow++;
                        }
                    }
                    break;
            }
        }

        public void Clear () {
            // Drops every row but keeps the logical dimensions.
            Reset (_numRows, _numCols);
        }

        public void ClearRange (MatrixRange range) {
            // Each row range is handled through its first row and its column bounds. Rows past the
            // array, or rows never created, are left alone because they hold no cells.
            foreach (var rowRange in range.RowRanges) {
                var row = rowRange.Row1 - 1; // 1 based - 0 based
                if (row < _rows.Length) {
                    var r = _rows[row];
                    r?.ClearCells (rowRange.Column1, rowRange.Column2);
                }
            }
        }

        public void DeleteCol (int colIndex) {
            // Only created rows are told to delete the column, since rows that were never created
            // have no cells to shift. The column count drops by one in every case.
            for (var r = 0; r < _rows.Length; r++) {
                if (_rows[r] != null) {
                    _rows[r].DeleteCol (colIndex);
                }
            }
            _numCols--;
        }

        public void DeleteRow (int rowIndex) {
            // Growing to _numRows first lets both copy loops index every logical row, including
            // rows that were never allocated.
            GrowRows (_numRows);
            var newRows = new TRow[NumRows - 1];
            for (var i = 1; i < rowIndex; i++) {
                newRows[i - 1] = _rows[i - 1];
            }

            // Rows after the deleted one move up one slot and are renumbered. For example,
            // deleting row 2 of 4 keeps old row 1 at index 0, moves old row 3 to index 1 as row 2,
            // and moves old row 4 to index 2 as row 3.
            for (var i = rowIndex + 1; i < NumRows + 1; i++) {
                var row1 = _rows[i - 1];
                newRows[i - 2] = row1;
                row1?.AdjustRowIndex(i - 1);
            }
            _rows = newRows;
            _numRows--;
        }

        public void InsertCol (int newColIndex) {
            for (var r = 0; r < _rows.Length; r++) {
                if (_rows[r] != null) {
                    _rows[r].InsertCol (newColIndex);
                }
            }
            _numCols++;
        }

        public void InsertRow (int newRowIndex) {
            // Inserting past the last row only raises the count and grows the array; no existing
            // row moves.
            if (newRowIndex > _numRows) {
                _numRows++;
                GrowRows (_numRows);
            }
            else {
                GrowRows (_numRows);
                var newRowCount = _numRows + 1;
                var newRows = new TRow[newRowCount];
                for (var i = 1; i < newRowIndex; i++) {
                    newRows[i - 1] = _rows[i - 1];
                }
                // Rows from newRowIndex onward shift down one slot and are renumbered, leaving
                // slot newRowIndex - 1 null so the new row is created on demand. For example,
                // inserting at 2 in a 3-row matrix keeps old row 1, turns old rows 2 and 3 into
                // rows 3 and 4, and leaves row 2 empty.
                for (var i = newRowIndex + 1; i < newRowCount + 1; i++) {
                    var row = _rows[i - 2];
                    newRows[i - 1] = row;
                    row?.AdjustRowIndex (i);
                }
                _rows = newRows;
                _numRows = newRowCount;
            }
        }

        public void Reset (int maxRows, int maxCols) {
            // Replaces the storage with an empty array, so all cells are dropped and later access
            // grows it again.
            _rows = new TRow[0];
            _numRows = maxRows;
            _numCols = maxCols;
        }

        /// <summary>
        /// Grows the array and creates the row the same way GetOrCreateItem does, then hands the
        /// write to the row. The position is 1-based.
        /// </summary>
        protected void BaseSetItem (MatrixPos relativePosition, TItem item) {
            if (_rows.Length < relativePosition.Row) {
                GrowRows (relativePosition.Row);
            }

            var row = _rows[relativePosition.Row - 1];
            if (row == null) {
                row = _rowFactory (relativePosition.Row);
                _rows[relativePosition.Row - 1] = row;
            }

            row.SetCellAtPosition (relativePosition.Column, item);
        }

        protected void SetRowFactory (Func<int, TRow> rowFactory) {
            _rowFactory = rowFactory;
        }

        /// <summary>
        /// Only ever enlarges the array: it copies the existing row references into a new array of
        /// exactly the requested length and leaves the new slots null. A request at or below the
        /// current length does nothing.
        /// </summary>
        private void GrowRows (int row) {
            if (row <= _rows.Length) {
                return;
            }
            var newRows = new TRow[row];
            _rows.CopyTo (newRows, 0);
            _rows = newRows;
        }
    }
}
