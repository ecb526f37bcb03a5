namespace Sollavo.UI.Wpf.DataGrid
{
    using System;

    /// <summary>
    /// This maintains a list of settings that are supported.
    /// </summary>
    [Flags]
    public enum UserSettings
    {
        /// <summary>
        /// All settings.
        /// </summary>
        All = 1,

        /// <summary>
        /// The column display order.
        /// </summary>
        ColumnPosition = 1 << 1,

        /// <summary>
        /// The visibility state of columns in the datagrid
        /// </summary>
        ColumnVisibility = 1 << 2,

        /// <summary>
        /// The width state of columns in the datagrid
        /// </summary>
        ColumnWidth = 1 << 3,

        /// <summary>
        /// The fixed column container that should be applied based upon 
        /// data grid display order and width to user settings.
        /// </summary>
        FixedColumnCount = 1 << 4,

        /// <summary>
        /// The current sort column and direction.
        /// </summary>
        Sort = 1 << 5,

        /// <summary>
        /// No saving or restoring of user settings.
        /// </summary>
        None = 1 << 6,
    }
}
