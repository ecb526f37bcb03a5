/*
 * Adapts a DataTable to ITable with 1-based row and column indexes: each structural call subtracts
 * one before it touches Rows or Columns. Element access returns a new UserListTableElement that
 * holds only the table and a position, and reads or writes that cell when asked. Cells hold
 * prefixed strings: a read parses them back into a runtime value, and a write formats the value it
 * is given. Bulk loading and sorting throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    /// <summary>
    /// A user list's DataTable seen as a 1-based table. Cells are stored as prefixed strings
    /// (Variant.AsPrefixedString), as UserListDatagridTable converts them.
    /// </summary>
    public class UserListTable : ITable
    {
        /// <summary>
        /// The wrapped table itself; every edit and every element write changes it directly.
        /// </summary>
        private readonly DataTable _table;

        public UserListTable(DataTable table)
        {
            _table = table;
        }

        public int NumRows => _table.Rows.Count;

        public int NumCols => _table.Columns.Count;

        /// <summary>
        /// A new list is built on each get, so a list already read does not follow later column
        /// changes.
        /// </summary>
        public IEnumerable<string> ColumnNames => _table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

        public void BulkLoad(Array data)
        {
            throw new NotSupportedException();
        }

        public void AppendRow(int count = 1)
        {
            for (var i = 0; i < count; i++)
                _table.Rows.Add(_table.NewRow());
        }

        public void DeleteRow(int start, int count = 1)
        {
            // Each pass removes the row at the same index, so the rows after it shift up: start 3,
            // count 2 removes the original rows 3 and 4.
            for (var i = 0; i < count; i++)
                _table.Rows.RemoveAt(start - 1);
        }

        public void InsertRow(int start, int count = 1)
        {
            // Each pass inserts a blank row at the same index, pushing the rows already there
            // down; the count new rows end up together at start.
            for (var i = 0; i < count; i++)
                _table.Rows.InsertAt(_table.NewRow(), start - 1);
        }

        public void AppendCol(int count = 1)
        {
            for (var i = 0; i < count; i++)
                _table.Columns.Add(null, typeof(string));
        }

        public void DeleteCol(int start, int count = 1)
        {
            for (var i = 0; i < count; i++)
                _table.Columns.RemoveAt(start - 1);
        }

        public void InsertCol(int start, int count = 1)
        {
            for (var i = 0; i < count; i++)
                _table.Columns.Add(null, typeof(string)).SetOrdinal(start - 1 + i);
        }

        public ITableElement GetElement(MatrixPos pos) => new UserListTableElement(_table, pos);

        public ITableElement this[MatrixPos pos] => GetElement(pos);

        /// <summary>
        /// An unknown name gives IndexOf -1, which becomes column 0 here, so the element then
        /// indexes column -1 when used.
        /// </summary>
        public ITableElement GetElement(int rowIndex, string colName) => GetElement(MatrixPos.Create(rowIndex, _table.Columns.IndexOf(colName) + 1));

        public ITableElement GetElement(int rowIndex, int colIndex) => GetElement(MatrixPos.Create(rowIndex, colIndex));

        public ITableElement this[int rowIndex, string colName] => GetElement(rowIndex, colName);

        public ITableElement this[int rowIndex, int colIndex] => GetElement(rowIndex, colIndex);

        public void SetColumnName(int colIndex, string colName)
        {
            // colIndex is 1-based like every other index of this table.
            _table.Columns[colIndex - 1].ColumnName = colName;
        }

        /// <summary>
        /// Callers check this before calling GetSorter, which throws.
        /// </summary>
        public bool CanSort => false;

        public IMatrixTableSorter GetSorter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads and writes the DataTable cell at the position; an empty cell reads as Empty.
        /// </summary>
        private class UserListTableElement : ITableElement
        {
            /// <summary>
            /// The element keeps a position, not a row, so after rows are inserted or deleted it
            /// reads whichever row now sits at Pos.
            /// </summary>
            private readonly DataTable _table;

            public UserListTableElement(DataTable table, MatrixPos pos)
            {
                _table = table;
                Pos = pos;
            }

            public MatrixPos Pos { get; }

            public IMetadata Metadata => NullMetadata.Singleton;

            /// <summary>
            /// Nothing is calculated here, so the entered value is the stored value.
            /// </summary>
            public RuntimeValue EnteredValue => Value;

            public RuntimeValue CalculatedValue
            {
                get => RuntimeValue.Empty;
                // Writing a calculated value is refused, since no cell of a user list is
                // calculated.
                set => throw new InvalidOperationException();
            }

            public RuntimeValue Value
            {
                get
                {
                    // A newly added row holds DBNull, which the as cast turns into null, so that
                    // cell reads as Empty.
                    var text = _table.Rows[Pos.Row - 1][Pos.Column - 1] as string;
                    return string.IsNullOrEmpty(text) ? RuntimeValue.Empty : (RuntimeValue)Variant.ParsePrefixString(text);
                }
                // A null value is stored as Empty's prefixed string, so every written cell holds a
                // string.
                set => _table.Rows[Pos.Row - 1][Pos.Column - 1] = (value ?? RuntimeValue.Empty).AsVariant.AsPrefixedString;
            }

            public bool IsOverridden => false;

            public bool IsCalculated => false;

            public bool HasStaticValue => false;

            /// <summary>
            /// There is never an override to clear, as IsOverridden is always false.
            /// </summary>
            public void ClearOverride()
            {
            }
        }
    }
}
