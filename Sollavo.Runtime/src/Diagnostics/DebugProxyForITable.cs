using System.Data;
using Sollavo.Runtime.Calculation.Values.Tables;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Used to show a table value in the debugger tooltip
    /// </summary>
    public class DebugProxyForITable
    {
        readonly ITable _table;


        /// <summary>
        /// The constructor accepts only a TableAdapter and stores it as ITable.
        /// </summary>
        public DebugProxyForITable(TableAdapter table)
        {
            _table = table;
        }


        /// <summary>
        /// Returns this table as DataTable
        /// </summary>
        public DataTable DataTable { get { return _table.ToDataTable("Data"); } }
    }
}
