namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// This indicates the keyboard navigation that are currently supported.
    /// </summary>
    public enum DataGridKeyboardNavigation
    {
        /// <summary>
        /// Keyboard navigation is not supported.
        /// </summary>
        None = 1,

        /// <summary>
        /// Navigate up/down only.
        /// </summary>
        UpDown = 1 << 1,

        /// <summary>
        /// Navigate left/right only.
        /// </summary>
        LeftRight = 1 << 2,

        /// <summary>
        /// Allow all keyboard navigation.
        /// </summary>
        All = 1 << 3,
    }
}
