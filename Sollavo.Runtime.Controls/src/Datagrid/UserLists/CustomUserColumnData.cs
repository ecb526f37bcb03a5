using System;

namespace Sollavo.Runtime.Controls.Datagrid.UserLists
{
    /// <summary>
    /// The stored form of a user list column (XmlSerializer): its header, the format string of
    /// its value format (resolved back through ICustomUserListFormatResolver.GetValueFormat),
    /// its width and whether it feeds the list's total.
    /// </summary>
    [Serializable]
    public class CustomUserColumnData
    {
        public CustomUserColumnData()
        {
        }

        public CustomUserColumnData(CustomUserColumn column)
        {
            Header = column.Header;
            ValueFormat = column.SelectedFormat?.ValueFormat?.Format;
            Width = column.Width;
            IsTotalColumn = column.IsLinkedTotalColumn;
        }

        public string Header { get; set; }

        public string ValueFormat { get; set; }

        public int? Width { get; set; }

        public bool IsTotalColumn { get; set; }
    }
}
