using System.Collections.Generic;
using System.Data;

namespace Sollavo.Runtime.Controls.Documents
{
    /// <summary>
    /// The data a report is filled with: values by name for the document's property fields, and the
    /// tables its dynamic rows name (by DataTable.TableName).
    /// </summary>
    public class ReportData
    {
        public ReportData()
        {
            ReportDocumentValues = new Dictionary<string, object>();
            DataTables = new List<DataTable>();
        }

        public Dictionary<string, object> ReportDocumentValues { get; private set; }

        public List<DataTable> DataTables { get; private set; }

        public DataTable GetDataTableByName(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
                return null;
            return DataTables.Find(t => t.TableName == tableName);
        }
    }
}
