/*
 * Lists the columns that can be sorted and sorts by one of them in a given direction.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Matrix.Tables
{
    public interface IMatrixTableSorter
    {
        IEnumerable<ColumnDescriptor> SortableColumns { get; }
        void Sort(ColumnDescriptor column, TableSortDirection sortDirection);
    }
}
