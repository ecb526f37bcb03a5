/*
 * A table of elements addressed by position, by row and column index, or by row index and column
 * name. Rows and columns can be appended, inserted and deleted in counts, BulkLoad fills the table
 * from an array, and a sorter can be requested where CanSort holds.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix.Tables
{
    public interface IMatrixTable<out TElement> : IHasRowsAndColumns where TElement : IMatrixTableElement
    {
        /// <summary>
        /// Takes an untyped Array, so its rank and element type can only be checked at run time.
        /// </summary>
        void BulkLoad(Array data);

        /// <summary>
        /// Each count defaults to 1, so AppendRow() adds one row and DeleteRow(3) removes only the
        /// row at index 3.
        /// </summary>
        void AppendRow(int count = 1);
        void DeleteRow(int start, int count = 1);
        void InsertRow(int start, int count = 1);
        void AppendCol(int count = 1);
        void DeleteCol(int start, int count = 1);
        void InsertCol(int start, int count = 1);

        IEnumerable<string> ColumnNames { get; }

        TElement GetElement(MatrixPos pos);
        TElement this[MatrixPos pos] { get; }

        TElement GetElement(int rowIndex, string colName);
        TElement GetElement(int rowIndex, int colIndex);
        TElement this[int rowIndex, string colName] { get; }
        TElement this[int rowIndex, int colIndex] { get; }

        /// <summary>
        /// Column names set here are the ones the string-keyed getters and indexers look up.
        /// </summary>
        void SetColumnName(int colIndex, string colName);

        bool CanSort { get; }
        IMatrixTableSorter GetSorter();
    }
}
