using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    /// <summary>
    /// A dense, 1-based matrix in which every cell holds an item: cells never set hold the default
    /// item, and rows and columns can be inserted, deleted and swapped. Each row carries an id.
    /// </summary>
    public abstract class FilledMatrixBase<TItem> : IMatrixWithSetItem<TItem>
    {
        private readonly List<TItem[]> _rows = new List<TItem[]>();
        private readonly List<Guid> _rowIds = new List<Guid>();
        private readonly bool _createRowIds;
        private int _numCols;

        /// <summary>
        /// With createRowIds every new row gets a fresh id; otherwise row ids stay empty until
        /// they are set.
        /// </summary>
        protected FilledMatrixBase(int numRows, int numCols, bool createRowIds)
        {
            _createRowIds = createRowIds;
            _numCols = numCols;
            for (int row = 1; row <= numRows; ++row)
            {
                InsertRow(row);
            }
        }

        /// <summary>
        /// The item of a cell that was never set or was cleared.
        /// </summary>
        protected abstract TItem DefaultItem { get; }

        public int NumRows => _rows.Count;

        public int NumCols => _numCols;

        public MatrixRange Range => new MatrixRange(1, 1, NumRows, NumCols);

        private void CheckPosition(MatrixPos position)
        {
            if (position.Row < 1 || position.Row > NumRows || position.Column < 1 || position.Column > NumCols)
            {
                throw new ArgumentOutOfRangeException(nameof(position), position, "Position is outside the matrix");
            }
        }

        public TItem GetItem(MatrixPos position)
        {
            CheckPosition(position);
            return _rows[position.Row - 1][position.Column - 1];
        }

        public TItem GetOrCreateItem(MatrixPos position, out bool created)
        {
            created = false;
            return GetItem(position);
        }

        public void SetItem(MatrixPos position, TItem item)
        {
            CheckPosition(position);
            _rows[position.Row - 1][position.Column - 1] = item;
        }

        public void SetItem(int row, int column, TItem item)
        {
            SetItem(MatrixPos.Create(row, column), item);
        }

        public void SetItems(IEnumerable<IItemWithMatrixPos<TItem>> items)
        {
            foreach (var item in items)
            {
                SetItem(item.Position, item.Item);
            }
        }

        public IEnumerable<TItem> Items => Range.Cells.Select(GetItem);

        public IEnumerable<TItem> ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(GetItem);
        }

        /// <summary>
        /// Every cell holds an item, so the handling of missing items makes no difference.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return ItemsInRangeWithPosition(Range, missingItemHandling);
        }

        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => ItemWithMatrixPos.Create(pos, GetItem(pos)));
        }

        public void Clear()
        {
            ClearRange(Range);
        }

        public void ClearRange(MatrixRange range)
        {
            foreach (var pos in range.Cells)
            {
                SetItem(pos, DefaultItem);
            }
        }

        private TItem[] NewRow()
        {
            var row = new TItem[_numCols];
            for (int i = 0; i < row.Length; ++i)
            {
                row[i] = DefaultItem;
            }
            return row;
        }

        /// <summary>
        /// Inserts an empty row so that it becomes row newRowIndex (1 to NumRows + 1).
        /// </summary>
        public void InsertRow(int newRowIndex)
        {
            _rows.Insert(newRowIndex - 1, NewRow());
            _rowIds.Insert(newRowIndex - 1, _createRowIds ? Guid.NewGuid() : Guid.Empty);
        }

        public void DeleteRow(int rowIndex)
        {
            _rows.RemoveAt(rowIndex - 1);
            _rowIds.RemoveAt(rowIndex - 1);
        }

        public void SwapRows(int row1, int row2)
        {
            var row = _rows[row1 - 1];
            _rows[row1 - 1] = _rows[row2 - 1];
            _rows[row2 - 1] = row;
            var id = _rowIds[row1 - 1];
            _rowIds[row1 - 1] = _rowIds[row2 - 1];
            _rowIds[row2 - 1] = id;
        }

        /// <summary>
        /// Inserts an empty column so that it becomes column newColIndex (1 to NumCols + 1).
        /// </summary>
        public void InsertCol(int newColIndex)
        {
            for (int r = 0; r < _rows.Count; ++r)
            {
                var list = _rows[r].ToList();
                list.Insert(newColIndex - 1, DefaultItem);
                _rows[r] = list.ToArray();
            }
            _numCols++;
        }

        public void DeleteCol(int colIndex)
        {
            for (int r = 0; r < _rows.Count; ++r)
            {
                var list = _rows[r].ToList();
                list.RemoveAt(colIndex - 1);
                _rows[r] = list.ToArray();
            }
            _numCols--;
        }

        public Guid GetRowId(int row)
        {
            return _rowIds[row - 1];
        }

        public void SetRowId(int row, Guid id)
        {
            _rowIds[row - 1] = id;
        }
    }

    /// <summary>
    /// A filled matrix of values whose unset cells are empty.
    /// </summary>
    public class FilledValueMatrix : FilledMatrixBase<Variant>
    {
        public FilledValueMatrix(int numRows, int numCols, bool createRowIds)
            : base(numRows, numCols, createRowIds)
        {
        }

        protected override Variant DefaultItem => Variant.Empty;
    }
}
