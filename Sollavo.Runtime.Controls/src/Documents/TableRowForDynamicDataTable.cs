/*
 * Declares a TableRow carrying a TableName string and two dependency properties, CellStyle and
 * CellIndexToApplyStyle, exposed through ITableRowForDynamicDataTable; it only holds these
 * settings and applies none of them itself.
 */
using System.Windows;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    public class TableRowForDynamicDataTable : TableRow, ITableRowForDynamicDataTable
    {
        public string TableName { get; set; }

        public static readonly DependencyProperty CellStyleProperty =
        DependencyProperty.Register("CellStyle", typeof(Style), typeof(TableRowForDynamicDataTable), new PropertyMetadata(null));
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }

        /// <summary>
        /// Defaults to -1, outside the zero-based range of cell indexes, until an index is set.
        /// </summary>
        public static readonly DependencyProperty CellIndexToApplyStyleProperty =
        DependencyProperty.Register("CellIndexToApplyStyle", typeof(int), typeof(TableRowForDynamicDataTable), new PropertyMetadata(-1));
        public int CellIndexToApplyStyle
        {
            get { return (int)GetValue(CellIndexToApplyStyleProperty); }
            set { SetValue(CellIndexToApplyStyleProperty, value); }
        }


        /// <summary>
        /// Setting TableName to null only restates the default value of the auto-property.
        /// </summary>
        public TableRowForDynamicDataTable()
        {
            TableName = null;
        }
    }
}
