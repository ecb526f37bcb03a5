/*
 * Declares a TableRow that carries a plain TableName string and a CellStyle dependency property,
 * exposed through ITableCellForDynamicStyle. TableName is an ordinary property, so unlike
 * CellStyle it cannot be the target of a binding.
 */
using System.Windows;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    public class TableCellForDynamicStyle : TableRow, ITableCellForDynamicStyle
    {
        public string TableName { get; set;   }

        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.Register("CellStyle", typeof(Style), typeof(TableCellForDynamicStyle), new PropertyMetadata(null));
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
           set { SetValue(CellStyleProperty, value); }
       }

        public TableCellForDynamicStyle()
        {
            TableName = null;
        }
    }
}
