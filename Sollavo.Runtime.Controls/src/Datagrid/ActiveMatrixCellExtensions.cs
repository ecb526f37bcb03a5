using System.Windows.Controls;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Structure.Forms;

namespace Sollavo.Runtime.Controls.Datagrid
{
    /// <summary>
    /// Represents a helper class for setting arrays and array metadata indicating which cells have different
    /// overrides.
    /// </summary>
    public static class ActiveMatrixCellExtensions
    {
        /// <summary>
        /// Sets up data array to hold the value of <paramref name="key"/> as true
        /// </summary>
        /// <remarks>Column's column array value and row's array row value must not ever change since resolution, or else arrow locking UI may be utilized through wrong array</remarks>
        public static void SetArrayMetadata(this ICell arrayCell, MetadataKey key, DetailRowView dtRow, string colName, bool value)
        {
            // this method originally was using the current cell being operated on for all of the rows
            // and cell setting, now we are using the row index and column index to this method
            // to locate the cell. This fixes a bug where metadata assigned to cells in a grid
            // with arrows were not showing up, because the binding is to the mutable RowView and ColumnViewModel 
            // it occasionally stays with the original cell that had the arrow.  This could be called during a
            // sort, filter, or refresh which would break the binding and set the meta data on the wrong cell.
            // We are not going to catch all of the places that could trigger a refresh, particularly given the
            // fact that we are no longer using the WPF datagrid for this same reason in the near future.

            var colIndex = dtRow.GetColumnIndex(colName);
            // Row and column indexes are taken from the row view each call, so a sort, filter or
            // refresh cannot leave metadata on a cell from an earlier binding.
            var rowIndex = dtRow.Index;

            arrayCell.SetArrayMetadata(key, rowIndex, colIndex, value);
        }

        /// <summary>
        /// Sets up data array to hold the value of <paramref name="key"/> as true
        /// </summary>
        /// <remarks>Column's column array value and row's array row value must not ever change since resolution, or else arrow locking UI may be utilized through wrong array</remarks>
        public static void SetArrayMetadata(this ICell arrayCell, MetadataKey key, DataGridCell dgCell, bool value)
        {
           
            // The cell's data context has to be a DetailRowView and its column a
            // DetailDataGridTemplateColumn; otherwise a null reference is thrown.
            var dtRow = dgCell.DataContext as DetailRowView;
            var colName = (dgCell.Column as DetailDataGridTemplateColumn).ColumnName;
            arrayCell.SetArrayMetadata(key, dtRow, colName, value);
        }
        
        /// <summary>
        /// Returns whether or not value exists for <paramref name="key"/> .
        /// </summary>
        /// <remarks>Column's column array value and row's array row value must not ever change since resolution, or else arrow locking UI may be utilized through wrong array</remarks>
        public static bool IsMetadataMatch(this ICell arrayCell, MetadataKey key, DataGridCell dgCell)
        {

            if (arrayCell == null)
            {
                return false;
            }
            var dtRow = dgCell.DataContext as DetailRowView;
            var colName = (dgCell.Column as DetailDataGridTemplateColumn).ColumnName;
            // A column with no name has no array position, so it never matches.
            if(string.IsNullOrEmpty(colName))
            {
                return false;
            }
            var colIndex = dtRow.GetColumnIndex(colName);
            var rowIndex = dtRow.Index;

            return arrayCell != null && arrayCell.IsMetadataMatch(key, rowIndex, colIndex);

        }
    }
}
