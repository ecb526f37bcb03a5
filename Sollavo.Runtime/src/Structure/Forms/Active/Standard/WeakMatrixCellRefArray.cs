/*
 * Keeps a sheet's cell references in rows that hold each cell only through a weak reference, so a
 * cell the rest of the program no longer uses can be collected and is re-created when asked for
 * again. Columns are 1-based and map to array slot column - 1; the array grows on demand when a
 * cell is created or set. Readers treat an empty slot and a collected cell alike as missing.
 * WeakMatrixCellRefArray supplies the row factory that gives each row a cell factory building a
 * MatrixCellRef for its sheet and position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    
    internal class WeakMatrixRow<TCell> : IMatrixRow<TCell> where TCell: class
    {
        /// <summary>
        /// Must be set through SetCellFactory before GetOrCreateCellAtPosition needs to create a
        /// cell.
        /// </summary>
        private System.Func<int, TCell> _cellFactory;
        private int _rowNumber;

        internal WeakMatrixRow(int rowNumber)
        {
            _rowNumber = rowNumber;
        }

        /// <summary>
        /// Returns null when the column lies past the array, the slot was never filled, or its cell
        /// has been collected; nothing is created.
        /// </summary>
        public TCell GetCellAtPosition(int column)
        {
            if (_cells.Length < column) {
                return default(TCell);
            }
            var target = _cells[column - 1];
            if (target == null) {
                return default(TCell);
            }
            var match = target.Target as TCell;
            if (match == null) {
                return default(TCell);
            }
            return match;
        }

        /// <summary>
        /// created is true both for a never-filled slot and for a collected cell, and in the second
        /// case the existing WeakReference is reused with its Target replaced. The row keeps the
        /// new cell only weakly, so the caller must hold on to it.
        /// </summary>
        public TCell GetOrCreateCellAtPosition(int column, out bool created)
        {
            if (_cells.Length < column)
            {
                GrowCols(column);
            }
            var target = _cells[column - 1];

            if (target == null)
            {
                var newCell = _cellFactory(column);
                _cells[column-1] = new WeakReference(newCell);
                created = true;
                return newCell;
            }
            var match = target.Target as TCell;
            if (match == null)
            {
                created = true;
                match = _cellFactory(column);
                target.Target = match;
            }
            else
            {
                created = false;
            }
            return match;
        }

        /// <summary>
        /// Overwrites any earlier cell in the slot, reusing its WeakReference when there is one.
        /// </summary>
        public void SetCellAtPosition(int column, TCell value)
        {
            if (_cells.Length < column)
            {
                GrowCols(column);
            }
            var oldTarget = _cells[column - 1];
            if (oldTarget == null)
            {
                _cells[column - 1] = new WeakReference(value);
                return;
            }
            oldTarget.Target = value;
        }

        /// <summary>
        /// Clamps rightColumn to the array length and skips empty or collected slots, e.g. length 4
        /// with range 2 to 9 checks columns 2 to 4.
        /// </summary>
        public IEnumerable<TCell> FindCellsInRange(int leftColumn, int rightColumn)
        {
            if (leftColumn > _cells.Length)
            {
                yield break;
            }
            rightColumn = Math.Min(rightColumn, _cells.Length);
            for (var i = leftColumn; i <= rightColumn; i++)
            {
                var target = _cells[i - 1];
                if (target == null)
                {
                    continue;
                }
                var c = target.Target as TCell;
                if (c != null)
                {
                    yield return c;
                }
            }
        }

        /// <summary>
        /// Yields only live cells, dropping null slots and collected targets.
        /// </summary>
        public IEnumerator<TCell> GetEnumerator()
        {
            return _cells.WhereNotNull().Select(c => c.Target as TCell).WhereNotNull().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Null mode yields one entry per column from leftColumn to rightColumn, with null for
        /// missing cells, even past the array; Omit yields only live cells within the array; Create
        /// throws.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TCell>> FindCellsInRangeWithPosition(int row, int leftColumn, int rightColumn, MissingItemHandling missingItemHandling)
        {
            var currentPos = new MatrixPos(row, 0);
            switch (missingItemHandling)
            {
                case MissingItemHandling.Null:
                    for (var col = leftColumn; col <= rightColumn; col ++)
                    {
                        currentPos = currentPos.WithColumn(col);
                        if (col <= _cells.Length)
                        {
                            var target = _cells[col - 1];
                            yield return ItemWithMatrixPos.Create(currentPos, target?.Target as TCell);
                            continue;
                        }
                        yield return ItemWithMatrixPos.Create(currentPos, default(TCell));
                    }
                    yield break;
                case MissingItemHandling.Omit:
                    if (leftColumn > _cells.Length)
                    {
                        yield break;
                    }
                    rightColumn = Math.Min(rightColumn, _cells.Length);
                    for (var col = leftColumn; col <= rightColumn; col ++)
                    {
                        var target = _cells[col - 1];
                        if (target == null)
                        {
                            continue;
                        }
                        var thisCell = target.Target as TCell;
                        if (thisCell == null)
                        {
                            continue;
                        }
                        currentPos = currentPos.WithColumn(col);
                        yield return ItemWithMatrixPos.Create(currentPos, thisCell);
                    }
                    yield break;
                case MissingItemHandling.Create:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Null mode yields one entry per array column, then pads with null entries up to
        /// maxNumCols, e.g. length 3 and maxNumCols 5 give columns 1 to 5 with 4 and 5 null; Omit
        /// yields only live cells.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TCell>> CellsWithPosition(int row, int maxNumCols, MissingItemHandling missingItemHandling)
        {
            var currentPos = new MatrixPos(row, 0);
            switch (missingItemHandling)
            {
                case MissingItemHandling.Null:
                    for (var col = 0; col < _cells.Length; col++)
                    {
                        var target = _cells[col];
                        currentPos = currentPos.WithColumn(col + 1);
                        yield return ItemWithMatrixPos.Create(currentPos, target == null ? default(TCell) : (TCell)target.Target);
                    }
                    for (var col = _cells.Length; col < maxNumCols; col++)
                    {
                        currentPos = currentPos.WithColumn(col + 1);
                        yield return ItemWithMatrixPos.Create(currentPos, default(TCell));
                    }
                    yield break;
                case MissingItemHandling.Omit:
                    for (var col = 0; col < _cells.Length; col++)
                    {
                        var target = _cells[col];
                        if (target == null)
                        {
                            continue;
                        }
                        var thisCell = target.Target as TCell;
                        if (thisCell == null)
                        {
                            continue;
                        }
                        currentPos = currentPos.WithColumn(col + 1);
                        yield return ItemWithMatrixPos.Create(currentPos, thisCell);
                    }
                    yield break;
                case MissingItemHandling.Create:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Structural edits are not supported on this row type; these four methods all throw
        /// NotSupportedException.
        /// </summary>
        public void AdjustRowIndex(int newRowIndex)
        {
            throw new NotSupportedException();
        }

        public void InsertCol(int column)
        {
            throw new NotSupportedException();
        }

        public void DeleteCol(int column)
        {
            throw new NotSupportedException();
        }

        public void ClearCells(int leftColumn, int rightColumn)
        {
            throw new NotSupportedException();
        }

        internal void SetCellFactory(System.Func<int, TCell> cellFactory)
        {
            _cellFactory = cellFactory;
        }

        /// <summary>
        /// Only called when col exceeds the current length; the array becomes exactly col long, old
        /// slots keep their place and new ones start null, e.g. growing from 3 to 7 adds slots for
        /// columns 4 to 7.
        /// </summary>
        private void GrowCols(int col)
        {
            var newArr = new WeakReference[col];
            _cells.CopyTo(newArr, 0);
            _cells = newArr;
        }
        private WeakReference[] _cells = new WeakReference[0];
    }

    /// <summary>
    /// Matrix whose rows are weak rows of MatrixCellRef, all tied to one sheet.
    /// </summary>
    internal class WeakMatrixCellRefArray : MatrixBase<WeakMatrixRow<MatrixCellRef>, MatrixCellRef>
    {
        private readonly SheetRef _sheet;
        public WeakMatrixCellRefArray(SheetRef sheet, int numRows, int numCols) : base(numRows, numCols)
        {
            _sheet = sheet;
            SetRowFactory(RowFactory);
        }

        /// <summary>
        /// Each row gets a cell factory that captures rowNum, so a cell created for column c gets
        /// MatrixPos(rowNum, c) on this sheet.
        /// </summary>
        private WeakMatrixRow<MatrixCellRef> RowFactory(int rowNum)
        {
            var row = new WeakMatrixRow<MatrixCellRef>(rowNum);
            row.SetCellFactory(colNum => new MatrixCellRef(_sheet, new MatrixPos(rowNum, colNum)));
            return row;
        }
    }
}
