/*
 * Stores optional setting keys as attached properties on grids and columns and resolves the key
 * actually used. ExtendedDataGridControl files and finds saved layouts under these keys.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// The keys under which a grid and its columns keep their user settings. A column without an
    /// explicit key uses its SortMemberPath, then its header text; a grid without one uses its
    /// Name.
    /// </summary>
    public static class DataGridColumnExtensions
    {
        /// <summary>
        /// Per-column key; its null default lets GetSettingKey fall back to other values.
        /// </summary>
        public static readonly DependencyProperty SettingKeyProperty =
            DependencyProperty.RegisterAttached("SettingKey", typeof(string), typeof(DataGridColumnExtensions), new PropertyMetadata(null));

        public static readonly DependencyProperty DataGridSettingKeyProperty =
            DependencyProperty.RegisterAttached("DataGridSettingKey", typeof(string), typeof(DataGridColumnExtensions), new PropertyMetadata(null));

        public static void SetSettingKey(DataGridColumn column, string value)
        {
            column.SetValue(SettingKeyProperty, value);
        }

        /// <summary>
        /// Empty strings count as missing. For example, a column with no key and SortMemberPath
        /// "Amount" gets "Amount". With neither, a header "Total" gives "Total". A null header
        /// gives null, and such a column is skipped when layouts are saved or applied.
        /// </summary>
        public static string GetSettingKey(this DataGridColumn column)
        {
            var key = (string)column.GetValue(SettingKeyProperty);
            if (!string.IsNullOrEmpty(key))
                return key;
            if (!string.IsNullOrEmpty(column.SortMemberPath))
                return column.SortMemberPath;
            return column.Header == null ? null : column.Header.ToString();
        }

        public static void SetDataGridSettingKey(System.Windows.Controls.DataGrid dataGrid, string value)
        {
            dataGrid.SetValue(DataGridSettingKeyProperty, value);
        }

        public static string GetDataGridSettingKey(System.Windows.Controls.DataGrid dataGrid)
        {
            return (string)dataGrid.GetValue(DataGridSettingKeyProperty);
        }

        /// <summary>
        /// Without an explicit key the grid's Name is used, so unnamed, unkeyed grids resolve to
        /// the same key.
        /// </summary>
        public static string GetSettingKey(this System.Windows.Controls.DataGrid dataGrid)
        {
            var key = GetDataGridSettingKey(dataGrid);
            return string.IsNullOrEmpty(key) ? dataGrid.Name : key;
        }
    }
}
