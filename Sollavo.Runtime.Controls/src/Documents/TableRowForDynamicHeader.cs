/*
 * Declares a TableRow holding a CellStyle dependency property, null by default, and a plain
 * TableName string, exposed through ITableRowForDynamicHeader. The constructor's null assignment
 * matches the default TableName already has.
 */
using System.Windows;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    public class TableRowForDynamicHeader : TableRow, ITableRowForDynamicHeader
    {
        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.Register("CellStyle", typeof(Style), typeof(TableRowForDynamicHeader), new PropertyMetadata(null));
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
           set { SetValue(CellStyleProperty, value); }
       }

        public string TableName { get; set; }

        public TableRowForDynamicHeader()
        {
            TableName = null;
        }
    }
}
