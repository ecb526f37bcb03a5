/*
 * Stores a 1-based matrix of Variant values alongside a list of column names and a list of per-row
 * unique keys, and keeps all three aligned when rows or columns are inserted, deleted, swapped or
 * sorted. Most mutators bump a version counter so readers can notice changes. The same storage is
 * also exposed as a grid of ICellData, where each cell is a fresh DataArrayElement that reads and
 * writes through the entered/calculated value methods. An optional auto-number column is filled
 * with increasing integers on setup and whenever rows are inserted.
 */
namespace Sollavo.Runtime.Calculation.Values.Arrays
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Sollavo.Core;
    using Sollavo.Core.Collections;
    using Sollavo.Core.Matrix;
    using Sollavo.Core.Metadata;
    using Sollavo.Core.Values;
    using Sollavo.Runtime.UniformIds;

    /// <summary>
    /// A data array is a 2d-collection of items.
    /// </summary>
    public class DataArrayBase : IValueArray, ICellDataArrayBase, IRowAssociations, ISupportCellMetadata
    {
        /// <summary>
        /// One entry per column, 0-based, so column c is at index c-1; column inserts, deletes and
        /// swaps update it in step with the matrix.
        /// </summary>
        private readonly List<string> _columnNames = new();

        // the matrix - 1-based
        protected FilledMatrixBase<Variant> Values;

        private readonly bool _isPrimaryDataArray = true;
        /// <summary>
        /// Zero means no auto-number column; otherwise it is the 1-based column to fill.
        /// </summary>
        private int _autoNumberCol;
        /// <summary>
        /// The next integer to write into the auto-number column; it is advanced after each use.
        /// </summary>
        private int _nextAutoNumber;
        /// <summary>
        /// One key per row, 0-based, moved in parallel with every row insert, delete, swap and
        /// sort.
        /// </summary>
        private UniqueKeyList _rowAssociationUniqueKeys;
        private long _version;
        /// <summary>
        /// Once true, SetRowId ignores every call; nothing in this class sets it back.
        /// </summary>
        private bool _sealedIds;

        public DataArrayBase(int numRows, int numCols, string name = "", bool isPrimaryDataArray = true)
        {
            this._isPrimaryDataArray = isPrimaryDataArray;
            // InitializeArray appends column names rather than replacing them, so it must run
            // against the still-empty name list.
            this.InitializeArray(numRows, numCols);
            this.Name = name;
        }

        public DataArrayBase(IMatrix<Variant> range)
        {
            this.InitializeArray(range.NumRows, range.NumCols);
            // ProvideDefaults makes missing source items arrive as defaults, so every position of
            // the new matrix is written.
            Values.SetItems(range.ItemsWithPosition(MissingItemHandling.ProvideDefaults));
        }

        public DataArrayBase(IList<Variant> data, bool isColumn)
        {
            var dataAsMatrix = data.ToMatrix(isColumn);
            this.InitializeArray(dataAsMatrix.NumRows, dataAsMatrix.NumCols);
            Values.SetItems(dataAsMatrix.ItemsWithPosition(MissingItemHandling.ProvideDefaults));
        }

        public DataArrayBase(int numRows, int numCols, IList<Variant> data, string name = "")
        {
            // Lays the flat list out over numRows by numCols before copying it in.
            var dataAsMatrix = new ListAsMatrixAdapter<Variant>(numRows, numCols, data);
            this.InitializeArray(dataAsMatrix.NumRows, dataAsMatrix.NumCols);
            this.Values.SetItems(dataAsMatrix.ItemsWithPosition(MissingItemHandling.ProvideDefaults));
            this.Name = name;
        }

        /// <summary>
        /// This is now the same as array, but there may be cases where the inner array is used to synchronously
        /// update this one.
        /// </summary>
        internal IMatrix<Variant> InnerArray => Values;

        /// <summary>
        /// When true, ArrayEquals reports false even when comparing the array with itself.
        /// </summary>
        internal bool IsArrSync { get; set; }

        /// <summary>
        /// Applies a sort - array is updated fully to the new sort order.
        /// </summary>
        public void ApplySort(List<int> sortMappings)
        {
            // Each mapping entry is the 1-based source row for target row i+1; a source row that
            // was already moved is followed through the mappings to its current position.
            this._version++;
            // Worked example: mappings [3,1,2] on rows a,b,c. At i=0, source 3 is swapped with row
            // 1, giving c,b,a. At i=1, source 1 was already moved, so it is followed to
            // mappings[0]=3 and rows 2 and 3 are swapped, giving c,a,b. At i=2, source 2 follows 1
            // and then 3, which equals the target, so nothing moves.
            for (var i = 0; i < sortMappings.Count; i++)
            {
                var source = sortMappings[i];
                while (source > 0 && source < i + 1)
                {
                    source = sortMappings[source - 1];
                }

                // Skips rows already in place, as well as zero or negative mapping entries.
                if ((i + 1) - source != 0 && source > 0)
                {
                    this.Values.SwapRows(i + 1, source);

                    // The key list is 0-based, hence the minus one on both sides.
                    this._rowAssociationUniqueKeys.Swap(i, source - 1);
                }
            }
        }

        public virtual bool HasOverrides => false;

        #region IDataGrid implementation

        ICellData IMatrix<ICellData>.GetItem(MatrixPos position)
        {
            // Each call builds a new wrapper, so wrappers hold no state beyond the array and the
            // position.
            return new DataArrayElement(this, position);
        }

        ICellData IMatrix<ICellData>.GetOrCreateItem(MatrixPos position, out bool created)
        {
            // Cells always exist in this dense matrix, so nothing is ever reported as created.
            created = false;
            return new DataArrayElement(this, position);
        }

        IEnumerable<ICellData> IMatrix<ICellData>.Items => Range.Cells.Select(pos => new DataArrayElement(this, pos));

        IEnumerable<ICellData> IMatrix<ICellData>.ItemsInRange(MatrixRange subRange)
        {
            return subRange.Cells.Select(pos => new DataArrayElement(this, pos));
        }

        IEnumerable<IItemWithMatrixPos<ICellData>> IMatrix<ICellData>.ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            // The missing-item handling argument is ignored, and one element is produced for every
            // position in the range.
            return Range.Cells.Select(pos => new DataArrayElement(this, pos));
        }

        IEnumerable<IItemWithMatrixPos<ICellData>> IMatrix<ICellData>.ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            return subRange.Cells.Select(pos => new DataArrayElement(this, pos));
        }

        void IMatrix<ICellData>.Clear()
        {
            throw new NotImplementedException();
        }

        void IMatrix<ICellData>.ClearRange(MatrixRange range)
        {
            throw new NotImplementedException();
        }

        #endregion

        public IValueArray Inner => null;

        int IRowAssociations.NumRows => NumRows;

        RowAssociation IRowAssociations.AssociatedRow(int rowNum)
        {
            // The association carries the array name and the row number, not a copy of the row's
            // values.
            return new RowAssociation(this.Name, rowNum, this);
        }

        IDictionary<MatrixPos, IItemProvider<MetadataKey, IMetadataValue>> ISupportCellMetadata.CellMetadata { get; set; }

        #region IValueArrayBase implementation

        /// <summary>
        /// SetItem, Clear, ClearRange, SetColumnName, ApplySort and every row and column change
        /// increment this; SetRowId, SealRowIds and Initialize do not.
        /// </summary>
        public long Version => _version;

        public bool Verify(MatrixPos pos, bool isZeroSignificant)
        {
            return this.GetItem(pos).Verify(isZeroSignificant);
        }

        public int NumRows => Values.NumRows;

        public int NumCols => Values.NumCols;

        public string Name { get; set; }

        public void SetColumnName(int column, string name)
        {
            _version++;
            // The column is 1-based, and an out-of-range column throws from the list indexer.
            _columnNames[column - 1] = name;
        }

        public IList<string> ColumnNames => this._columnNames.AsReadOnly();

        public bool IsPrimaryDataArray => this._isPrimaryDataArray;

        public int FindColumn(string name)
        {
            // Matching ignores case; the 0-based index is turned into a 1-based column, so a
            // not-found result of -1 becomes 0.
            return this._columnNames.IndexOf(name, StringComparison.OrdinalIgnoreCase) + 1;
        }

        #endregion

        public void SetItem(MatrixPos relativePosition, Variant item)
        {
            this._version++;
            this.Values.SetItem(relativePosition, item);
        }

        public MatrixRange Range => Values.Range;

        public virtual IEnumerable<Variant> ItemsInRange(MatrixRange range)
        {
            return Values.ItemsInRange(range);
        }

        public virtual IEnumerable<IItemWithMatrixPos<Variant>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            return Values.ItemsWithPosition(missingItemHandling);
        }

        public virtual IEnumerable<IItemWithMatrixPos<Variant>> ItemsInRangeWithPosition(MatrixRange range, MissingItemHandling missingItemHandling)
        {
            return Values.ItemsInRangeWithPosition(range, missingItemHandling);
        }

        public void Clear()
        {
            _version++;
            Values.Clear();
        }

        public void ClearRange(MatrixRange range)
        {
            _version++;
            Values.ClearRange(range);
        }

        public virtual Variant GetItem(MatrixPos relativePosition)
        {
            return Values.GetItem(relativePosition);
        }

        public virtual Variant GetOrCreateItem(MatrixPos relativePosition, out bool created)
        {
            return Values.GetOrCreateItem(relativePosition, out created);
        }

        public virtual IEnumerable<Variant> Items => Values.Items;

        public bool IsCellDataArray => true;

        public void Initialize(int numRows, IList<string> columnNames)
        {
            // Only an array with no rows and no columns may be initialized this way.
            if (NumRows != 0 || NumCols != 0)
            {
                throw new InvalidOperationException("Cannot re-initialize an array");
            }

            this.InitializeArray(numRows, columnNames.Count);
            // The names were just appended as empty strings, so each one is overwritten by its
            // index.
            foreach (var columnInfo in columnNames.WithIndex())
            {
                this._columnNames[columnInfo.Key] = columnInfo.Value;
            }
        }

        // values are 1 indexed.
        public void InsertRows(int row, int count = 1)
        {
            this._version++;

            // check for gaps in the auto number column
            if (HasAutoNumberColumn && NumRows > 0)
            {
                // Looks only at cells holding numbers; blank or text cells in the column are
                // ignored.
                var vals = Enumerable.Range(1, NumRows)
                    .Select(r => this.GetItem(MatrixPos.Create(r, _autoNumberCol)))
                    .Where(c => c.IsNumeric);
                if (vals.Any())
                {
                    // The counter is reset to one past the current maximum: a column holding 1, 2
                    // and 5 gives 6, even if the counter was higher before.
                    _nextAutoNumber = vals.Max(c => c.AsInt32) + 1;
                }
            }

            // Rows go in one after another at the same growing index. With the counter at 6,
            // inserting two rows at row 2 puts 6 in row 2 and 7 in row 3.
            for (int i = row; i < row + count; i++)
            {
                this.Values.InsertRow(i);
                if (HasAutoNumberColumn)
                {
                    this.Values.SetItem(i, _autoNumberCol, RuntimeValueProxy.Create(_nextAutoNumber++));
                }

                // Keeps the key list aligned, using the 0-based index of the new row.
                this._rowAssociationUniqueKeys.InsertAt(i - 1);
            }
        }

        public void DeleteRows(int row, int count = 1)
        {
            this._version++;
            // Deletes the same index count times, because each deletion shifts the following rows
            // up into it.
            for (int i = 0; i < count; i++)
            {
                this.Values.DeleteRow(row);
                this._rowAssociationUniqueKeys.DeleteAt(row - 1);
            }
        }

        public void SwapRows(int row1, int row2)
        {
            this._version++;
            this.Values.SwapRows(row1, row2);
            this._rowAssociationUniqueKeys.Swap(row1 - 1, row2 - 1);
        }

        public void SwapColumns(int col1, int col2)
        {
            this._version++;
            // Swaps cell by cell through SetItem, so the version also rises once for each cell
            // written.
            for (int row = 1; row <= NumRows; row++)
            {
                var val = this.GetItem<Variant>(row, col1);
                this.SetItem(row, col1, this.GetItem<Variant>(row, col2));
                this.SetItem(row, col2, val);
            }

            this._columnNames.SwapValues(col1 - 1, col2 - 1);
        }

        public void InsertColumns(int column, int count = 1)
        {
            this._version++;
            // Each new column starts with an empty name at the matching list position.
            for (int i = column; i < column + count; i++)
            {
                this.Values.InsertCol(i);
                this._columnNames.Insert(i - 1, string.Empty);
            }
        }

        public void DeleteColumns(int column, int count = 1)
        {
            this._version++;
            // As with rows, the same column index is removed repeatedly while later columns shift
            // left.
            for (int i = 0; i < count; i++)
            {
                this.Values.DeleteCol(column);
                this._columnNames.RemoveAt(column - 1);
            }
        }

        public bool UsesLazyEvaluation => false;

        public int AutoNumberColumn => _autoNumberCol;

        public bool HasAutoNumberColumn => _autoNumberCol > 0;

        public IUniformId ContainerUniformId { get; internal set; }

        public IValueArray ValueArray => this;

        public IRowAssociations RowAssociations => this;

        private void InitializeArray(int numRows, int numCols)
        {
            // Replaces the matrix outright; any earlier values and keys are discarded, not
            // resized.
            this.Values = new FilledValueMatrix(numRows, numCols, true);
            _columnNames.AddRange(Enumerable.Repeat<string>(string.Empty, numCols));

            this._rowAssociationUniqueKeys = new UniqueKeyList(numRows);
        }

        public override string ToString()
        {
            return "#Array";
        }

        public void SetAutoNumberCol(int autoNumberColumn, int seed)
        {
            // A column of 0 or below switches auto-numbering off. A column beyond NumCols keeps
            // HasAutoNumberColumn true, but nothing is filled.
            _autoNumberCol = autoNumberColumn;
            this._nextAutoNumber = seed;
            this.UpdateAutoNumberCol();
        }

        public void UpdateAutoNumberCol()
        {
            // Worked example: with seed 1 and a column holding 4, blank, 2, the first pass moves
            // the counter to 5, the blank cell gets 5, and the counter ends at 6.
            if (_autoNumberCol >= 1 && _autoNumberCol <= NumCols)
            {
                for (int row = 1; row <= NumRows; row++)
                {
                    var existing = this.GetItem(MatrixPos.Create(row, _autoNumberCol));
                    if (existing.IsNumeric && existing.AsInt32 >= _nextAutoNumber)
                    {
                        _nextAutoNumber = existing.AsInt32 + 1;
                    }
                }

                for (int row = 1; row <= NumRows; row++)
                {
                    var pos = MatrixPos.Create(row, _autoNumberCol);
                    var val = this.GetItem(pos);
                    // Non-numeric cells get fresh numbers; the pass above already moved the
                    // counter past every existing number, so none is handed out again.
                    if (!val.IsNumeric)
                    {
                        this.SetItem(pos, RuntimeValueProxy.Create(_nextAutoNumber++));
                    }
                }
            }
        }

        public void SealRowIds()
        {
            _sealedIds = true;
        }

        public Variant GetRowId(int row)
        {
            return (Variant)Values.GetRowId(row);
        }

        public void SetRowId(int row, Guid id)
        {
            // Sealed arrays drop the new id silently instead of failing.
            if (_sealedIds)
            {
                return;
            }

            this.Values.SetRowId(row, id);
        }

        /// <summary>
        /// The base array has no separate calculated layer: the entered value and the value are
        /// both the stored item, and the calculated value is always Unset.
        /// </summary>
        public virtual Variant GetEnteredValue(MatrixPos pos)
        {
            return GetItem(pos);
        }

        public virtual Variant GetCalculatedValue(MatrixPos pos)
        {
            return Variant.Unset;
        }

        public virtual void SetCalculatedValue(MatrixPos pos, Variant value)
        {
            throw new NotImplementedException();
        }

        public virtual Variant GetValue(MatrixPos pos)
        {
            return GetItem(pos);
        }

        public virtual void SetEnteredValue(MatrixPos pos, Variant value)
        {
            SetItem(pos, value);
        }

        public void ResetCache()
        {
            // Not cached
        }

        public void NotifyChanged(MatrixPos pos)
        {
        }

        /// <summary>
        /// Exposes the live matrix itself as the cache identity.
        /// </summary>
        public object CacheInfo => Values;

        public bool ArrayEquals(IValueArray other)
        {
            if (IsArrSync)
            {
                return false;
            }

            // Plain reference comparison: only the very same instance counts as equal.
            return this == other;
        }

        public bool UsesArrayRefs => false;
    }
}
