/*
 * Sorts the rows of a cell data array in place by one column with a recursive quicksort. Sort runs
 * over rows 0 to NumRows - 1. Every cell is read with a row one higher than the counter and a
 * column one higher than column.Index. Rows move only through DataArrayBase.SwapRows, and one
 * change notification covers the whole array after all swaps.
 */
using Sollavo.Core;
using Sollavo.Core.Matrix;
using Sollavo.Core.Matrix.Tables;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Sort
{
    public class DataArraySorter : IMatrixTableSorter
    {
        private ICellDataArrayBase _dataArray;
        public DataArraySorter(ICellDataArrayBase dataArray)
        {
            _dataArray = dataArray;
        }

        public IEnumerable<ColumnDescriptor> SortableColumns { get; private set; }

        /// <summary>
        /// Empty values are ordered last in both directions, because the empty checks return before
        /// the direction flip; for example, an empty v1 against 5 gives 1 whether ascending or not.
        /// Two empties fall through to the proxy comparison.
        /// </summary>
        public int CompareForSort(Variant v1, Variant v2, bool ascending)
        {
            var v1Empty = v1.IsEmpty;
            var v2Empty = v2.IsEmpty;
            if (v1Empty && !v2Empty)
                return 1;
            if (!v1Empty && v2Empty)
                return -1;
            var rc = RuntimeValueProxy.Proxy.Compare(v1, v2);
            return ascending ? rc : -rc;
        }

        private void Quicksort(ColumnDescriptor column, int left, int right, bool ascending)
        {
            int columnIndex = column.Index + 1;
            // With no rows, right is -1 and there is no row to read a pivot from.
            if (left > right)
                return;
            int i = left;
            int j = right;
            // The pivot is taken from the middle row rounded up: left 0 and right 3 give counter
            // 2, which is read as row 3.
            var pivot = _dataArray.GetItem((left + right + 1) / 2 + 1, columnIndex).Value;
            while (i <= j)
            {
                while (CompareForSort(_dataArray.GetItem(i + 1, columnIndex).Value, pivot, ascending) < 0)
                {
                    i++;
                }

                while (CompareForSort(_dataArray.GetItem(j + 1, columnIndex).Value, pivot, ascending) > 0)
                {
                    j--;
                }

                if (i <= j)
                {
                    // When the row at j and the pivot are both empty no swap is made, but i and j
                    // still advance.
                    if (!_dataArray.GetItem(j + 1, columnIndex).Value.IsEmpty || !pivot.IsEmpty)
                    {
                        this.Swap(i + 1, j + 1);
                    }

                    i++;
                    j--;
                }
            }

            if (left < j)
            {
                Quicksort(column, left, j, ascending);
            }
            if (i < right)
            {
                Quicksort(column, i, right, ascending);
            }
        }

        public void Sort(ColumnDescriptor column, TableSortDirection sortDirection)
        {
            if (column != null)
            {
                if (sortDirection == TableSortDirection.Ascending)
                    Quicksort(column, 0, _dataArray.NumRows - 1, true);
                else
                    Quicksort(column, 0, _dataArray.NumRows - 1, false);

                // Runs once, after all recursion has finished.
                _dataArray.NotifyChanged(MatrixPos.AnyCell);
            }
        }

        public void Swap(int row1, int row2)
        {
            if (row1 != row2)
            {
                // Rows move only on a DataArrayBase, either directly or as the Inner of an
                // IHasInner wrapper; any other array is left as it is.
                if ((_dataArray as DataArrayBase ?? _dataArray.Inner as DataArrayBase) is DataArrayBase arrayBase)
                    arrayBase.SwapRows(row1, row2);
            }
        }
    }
}
