/*
 * Stores one matrix row as a growable array of cells with 1-based columns. A slot counts as
 * occupied only if the supplied predicate accepts it. Missing cells are created on demand by a
 * factory that receives this row, as the context giving its matrix and row number, together with
 * the column. Reads past the end of the array treat the cell as empty. Writes and creates grow the
 * array to exactly the column needed. Column inserts and deletes shift the later cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace Sollavo.Core.Matrix
{
    public class MatrixRow<TMatrix, TCell> : IMatrixRow<TCell>, IMatrixRowContext<TMatrix>
    {
        private readonly Func<IMatrixRowContext<TMatrix>, int, TCell> _cellFactory;
        private readonly TMatrix _matrix;
        /// <summary>
        /// Every read treats a slot this predicate rejects, including a default slot, as empty.
        /// </summary>
        private readonly Func<TCell, bool> _notNullPredicate;
        /// <summary>
        /// Mutable so AdjustRowIndex can renumber the row. Only the factory context reads it; the
        /// positional enumerators take the row as a parameter instead.
        /// </summary>
        private int _rowNumber;

        /// <summary>
        /// Index c-1 holds column c. Length grows only when a column is written or created, and
        /// shifts with inserts and deletes, so it is not the matrix width.
        /// </summary>
        protected TCell[] _cells = new TCell[0];

        public MatrixRow(TMatrix matrix, Func<IMatrixRowContext<TMatrix>, int, TCell> cellFactory, Func<TCell, bool> notNullPredicate, int rowNumber)
        {
            _rowNumber = rowNumber;
            _matrix = matrix;
            _cellFactory = cellFactory;
            _notNullPredicate = notNullPredicate;
        }

        /// <summary>
        /// Columns start at 1. Reading past the end returns default without growing the array; for
        /// example, with Length 3, column 5 returns default and column 3 reads _cells[2].
        /// </summary>
        public TCell GetCellAtPosition(int column)
        {
            if (_cells.Length < column)
                return default(TCell);

            var res = _cells[column - 1];

            // A slot the predicate rejects returns default(TCell) rather than the value actually
            // stored there.
            if (!_notNullPredicate(res))
                return default(TCell);

            return res;
        }

        /// <summary>
        /// Grows first so the slot exists. For example, Length 2 and column 5 grows the array to 5,
        /// leaves columns 3 and 4 empty, and creates only column 5.
        /// </summary>
        public TCell GetOrCreateCellAtPosition(int column, out bool created)
        {
            if (_cells.Length < column)
                GrowCols(column);

            var cell = _cells[column - 1];

            // The factory runs only for a rejected slot, so an existing cell is never replaced;
            // created reports which case happened.
            if (!_notNullPredicate(cell))
            {
                created = true;
                cell = _cellFactory(this, column);
                _cells[column - 1] = cell;
            }
            else
                created = false;
            
            return cell;
        }
        
        

        

        /// <summary>
        /// Stores the value with no predicate check, so writing default empties the cell.
        /// </summary>
        public void SetCellAtPosition(int column, TCell value)
        {
            if (_cells.Length < column)
                GrowCols(column);

            _cells[column - 1] = value;
        }

        /// <summary>
        /// Allocates exactly col slots and copies existing cells to the same indices. It is reached
        /// only when col exceeds Length, so it never shrinks the array.
        /// </summary>
        private void GrowCols(int col)
        {
            var newArray = new TCell[col];
            _cells.CopyTo(newArray, 0);
            _cells = newArray;
        }

        /// <summary>
        /// The bounds are inclusive and clipped to the array. For example, Length 4 and range 2..9
        /// visits columns 2 to 4 and yields only the cells the predicate accepts.
        /// </summary>
        public IEnumerable<TCell> FindCellsInRange(int leftColumn, int rightColumn)
        {
            if (leftColumn > _cells.Length)
                yield break;

            rightColumn = Math.Min(rightColumn, _cells.Length);

            for (int c = leftColumn; c <= rightColumn; c++)
            {
                var item = _cells[c - 1];

                if (_notNullPredicate(item))
                    yield return item;
            }
        }

        public IEnumerator<TCell> GetEnumerator()
        {
            foreach (var cell in _cells)
            {
                if (_notNullPredicate(cell))
                    yield return cell;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Positions use the row argument, not _rowNumber. ReturnNull yields one entry for each
        /// column in the range: the raw slot even if the predicate rejects it, or default past the
        /// end. Skip clips the range as FindCellsInRange does. An unknown policy yields nothing.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TCell>> FindCellsInRangeWithPosition(int row, int leftColumn, int rightColumn, MissingItemHandling missingItemHandling)
        {
            // Column 0 is only a placeholder; WithColumn replaces it before anything is yielded.
            var currentPos = new MatrixPos(row, 0);

            switch (missingItemHandling)
            {
                case MissingItemHandling.ReturnNull:
                    for (int c = leftColumn; c <= rightColumn; c++)
                    {
                        currentPos = currentPos.WithColumn(c);

                        if (c <= _cells.Length)
                            yield return ItemWithMatrixPos.Create(currentPos, _cells[c - 1]);
                        else
                            yield return ItemWithMatrixPos.Create<TCell>(currentPos, default(TCell));
                    }
                    break;
                case MissingItemHandling.Skip:
                    if (leftColumn > _cells.Length)
                        yield break;

                    rightColumn = Math.Min(rightColumn, _cells.Length);
                    for (int c = leftColumn; c <= rightColumn; c++)
                    {
                        currentPos = currentPos.WithColumn(c);

                        var item = _cells[c - 1];

                        if (_notNullPredicate(item))
                            yield return ItemWithMatrixPos.Create(currentPos, item);
                    }
                    break;
                case MissingItemHandling.Create:
                    throw new NotImplementedException();
                default:
                    break;
            }
        }

        /// <summary>
        /// ReturnNull yields every stored slot raw, then pads with defaults up to maxNumCols. For
        /// example, Length 2 with maxNumCols 4 yields columns 1 to 4, with columns 3 and 4 as
        /// default. Skip yields only accepted slots and ignores maxNumCols.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TCell>> CellsWithPosition(int row, int maxNumCols, MissingItemHandling missingItemHandling)
        {
            var currentPos = new MatrixPos(row, 0);

            switch (missingItemHandling)
            {
                case MissingItemHandling.ReturnNull:
                    for (int c = 0; c < _cells.Length; c++)
                    {
                        currentPos = currentPos.WithColumn(c + 1);

                        yield return ItemWithMatrixPos.Create(currentPos, _cells[c]);
                    }
                    for (int c = _cells.Length; c < maxNumCols; c++)
                    {
                        currentPos = currentPos.WithColumn(c + 1);

                        yield return ItemWithMatrixPos.Create<TCell>(currentPos, default(TCell));
                    }
                    break;
                case MissingItemHandling.Skip:
                    for (int c = 0; c < _cells.Length; c++)
                    {
                        var item = _cells[c];

                        if (_notNullPredicate(item))
                        {
                            currentPos = currentPos.WithColumn(c + 1);
                            yield return ItemWithMatrixPos.Create(currentPos, item);
                        }
                    }
                    break;
                case MissingItemHandling.Create:
                    throw new NotImplementedException();
                default:
                    break;
            }
        }



        /// <summary>
        /// Changes only the row number the factory context reports; cells already created keep
        /// whatever they were built with.
        /// </summary>
        public void AdjustRowIndex(int newRowIndex)
        {
            _rowNumber = newRowIndex;
        }

        /// <summary>
        /// Opens an empty slot at column by shifting it and every later column right by one. For
        /// example, [A,B,C] with column 2 becomes [A,empty,B,C]. A column past the end changes
        /// nothing.
        /// </summary>
        public void InsertCol(int column)
        {
            var existingSize = _cells.Length;


            if(column <= existingSize )
            {
                var newSize = existingSize + 1;
                var newCells = new TCell[newSize];

                for (int c = 1; c < column; c++)
                    newCells[c - 1] = _cells[c - 1];

                // Target index c-1 takes source index c-2, the old slot one place to the left.
                for (int c = column + 1; c < newSize + 1; c++)
                {
                    var currentCell = _cells[c - 2];
                    newCells[c - 1] = currentCell;
                }

                _cells = newCells;
            }
        }

        /// <summary>
        /// Drops the slot at column and shifts later slots left; for example, [A,B,C] with column 2
        /// becomes [A,C]. A column past the end leaves the array as it is.
        /// </summary>
        public void DeleteCol(int column)
        {
            var originalSize = _cells.Length;

            if (column <= originalSize)
            {
                var newSize = originalSize - 1;
                var newCells = new TCell[newSize];

                for (int c = 1; c < column; c++)
                {
                    newCells[c - 1] = _cells[c - 1];
                }

                for (int c = column + 1; c <= originalSize; c++)
                {
                    var currentCell = _cells[c - 1];

                    newCells[c - 2] = currentCell;
                }

                _cells = newCells;
            }
        }

        /// <summary>
        /// Resets slots to default within inclusive bounds clipped to Length, and keeps the array
        /// size.
        /// </summary>
        public void ClearCells(int leftColumn, int rightColumn)
        {
            if (leftColumn > _cells.Length)
                return;

            rightColumn = Math.Min(rightColumn, _cells.Length);

            for (int c = leftColumn; c <= rightColumn; c++)
            {
                _cells[c - 1] = default(TCell);
            }
        }

        TMatrix IMatrixRowContext<TMatrix>.Matrix
        {
            get { return _matrix; }
        }

        int IMatrixRowContext<TMatrix>.RowNumber
        {
            get { return _rowNumber; }
        }
    }
}
