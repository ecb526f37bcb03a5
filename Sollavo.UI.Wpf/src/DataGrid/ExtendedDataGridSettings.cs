using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// The user's layout of one grid: its columns, how many are fixed at the left, and its sort.
    /// A part left null (or FixedColumnCount below zero) is not applied.
    /// </summary>
    public class ExtendedDataGridSettings
    {
        public ExtendedDataGridSettings()
        {
            Columns = new List<ExtendedDataGridColumnSettings>();
            FixedColumnCount = -1;
        }

        public List<ExtendedDataGridColumnSettings> Columns { get; private set; }

        public int FixedColumnCount { get; set; }

        public SortDescription? Sort { get; set; }
    }

    /// <summary>
    /// One column's place, visibility and width, found again by its setting key.
    /// </summary>
    public class ExtendedDataGridColumnSettings
    {
        public string Key { get; set; }

        public int DisplayIndex { get; set; }

        public Visibility Visibility { get; set; }

        public DataGridLength Width { get; set; }
    }
}
