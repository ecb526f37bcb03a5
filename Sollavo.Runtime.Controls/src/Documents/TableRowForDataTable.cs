/*
 * Declares a TableRow tagged with a plain TableName string, null until set, and exposed through
 * ITableRowForDataTable.
 */
using System.Windows.Documents;
using Sollavo.Runtime.Controls.Documents.Interfaces;

namespace Sollavo.Runtime.Controls.Documents
{
    public class TableRowForDataTable : TableRow, ITableRowForDataTable
    {
        public string TableName { get; set; }
     
        public TableRowForDataTable()
        {
            TableName = null;
        }
    }
}
