/*
 * Declares a TableRow with a bindable CellStyle, null by default, and an ordinary TableName
 * string, exposed through ITableRowForDynamicPageHeader. This type owns its own CellStyle
 * registration, separate from the like-named properties on the other row classes.
 */
using System.Windows;
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    public class TableRowForDynamicPageHeader : TableRow, ITableRowForDynamicPageHeader
    {
        public static readonly DependencyProperty CellStyleProperty =
            DependencyProperty.Register("CellStyle", typeof(Style), typeof(TableRowForDynamicPageHeader), new PropertyMetadata(null));
        public Style CellStyle
        {
            get { return (Style)GetValue(CellStyleProperty); }
            set { SetValue(CellStyleProperty, value); }
        }

        public string TableName { get; set; }
        
        public TableRowForDynamicPageHeader()
        {
            TableName = null;
        }
    }
}
