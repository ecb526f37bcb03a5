using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Extensions;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
    /// <summary>
    /// Represents a row definition from the arrDGTable table housed in sheets with table style ucUserDeclaredArray.
    /// </summary>
    public class DataGridTableItem : IDataGridTableItem
    {
        #region Fields
        private readonly ISheetViewModel _model;
        #endregion
        #region Properties  
        /// <summary>
        /// The title of the table displayed to the user
        /// </summary>
        public string Title { get; private set; }
        /// <summary>
        /// The name of the sheet the table is housed on.
        /// </summary>
        public string SheetName { get; private set; }
        /// <summary>
        /// The name of the array the table binds to.
        /// </summary>
        public ICell BindArray { get; private set; }
        /// <summary>
        /// The name of the array that the "Add" button will utilize.
        /// </summary>
        public ICellDataArray AddArrayTable { get; private set; }
        /// <summary>
        /// The name of the array that the "Delete" button will utilize.
        /// </summary>
        public ICellDataArray DeleteArrayTable { get; private set; }
        /// <summary>
        /// The name of the array that will be used for sorting when a user clicks on a column header.
        /// </summary>
        public ICell SortArrayTable { get; private set; }
        /// <summary>
        /// The name of the array that contains the column info
        /// </summary>
        public ICell ArrayColumnInformation { get; private set; }

        /// <summary>
        /// Pairs read from column 4 of the column information table, split on '~'; values with no
        /// '~' are skipped.
        /// </summary>
        public IList<System.Tuple<string, string>> FriendlyColumnNames { get; private set;  }
        /// <summary>
        /// The name of the sheet range that will be used for fomatting the table
        /// </summary>
        public string FormatRangeName { get; private set; }
        /// <summary>
        /// The range that will have headers for the columns. If left empty headers will not created and must be done manually
        /// on the sheet
        /// </summary>
        public string HeaderTextRange { get; private set; }

        public int ColumnWidth { get; private set; }
        public bool ColumnarDisplay { get; private set; }
        #endregion
        #region Initialization
        /// <summary>
        /// Builds the required fields from a given row index.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rowIndex"></param>
        public DataGridTableItem(ISheetViewModel model, int rowIndex)
        {
            _model = model;
            // ProcessRow runs first so ArrayColumnInformation is set before the friendly names are
            // read from it.
            ProcessRow(rowIndex);
            FriendlyColumnNames = new List<System.Tuple<string, string>>();
            ProcessFriendlyNames();
        }
        #endregion
        #region Methods

        private void ProcessFriendlyNames()
        {
            if (ArrayColumnInformation == null)
            {
                return;
            }
            
            var columnInformation = ArrayColumnInformation.Value.AsTable;

            if (columnInformation == null)
            {
                return;
            }

            // Table rows are 1-based, so the loop runs from 1 to NumRows inclusive.
            for (int formatnamerowcounter = 1; formatnamerowcounter <= columnInformation.NumRows; formatnamerowcounter++)
            {
                string[] strings = columnInformation.GetElement(formatnamerowcounter, 4).Value.ToString().Split('~');
                if (strings.Length > 1)
                {
                    FriendlyColumnNames.Add(new System.Tuple<string, string>(strings[0], strings[1]));
                }

            }
        }

        /// <summary>
        /// Populates table row from the form's arrDGTable.
        /// </summary>
        /// <param name="rowIndex"></param>
        private void ProcessRow(int rowIndex)
        {
            // With no arrDGTable on the active form, every property keeps its default (null, 0 or
            // false).
            var dgTable = _model.FormsetViewModel.ActiveFormView.Form.GetTable("arrDGTable");
            if (dgTable == null)
            {
                return;
            }
            var colNames = dgTable.ColumnNames.ToList();
            // Columns are matched by header name ignoring case, so their order in the form table
            // does not matter; unknown headers are skipped.
            foreach (int colIndex in Enumerable.Range(1, dgTable.NumCols))
            {
                var colName = colNames[colIndex - 1];
                if (colName.EqualsIgnoreCase("arrdgtitle"))
                {
                    Title = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                }
                else if (colName.EqualsIgnoreCase("arrdgsheet"))
                {
                    SheetName = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                }
                else if (colName.EqualsIgnoreCase("arrdgarray"))
                {
                    BindArray = GetMatrixCell(dgTable.GetElement(rowIndex, colIndex).Value.ToString());
                }
                else if (colName.EqualsIgnoreCase("arrdgadd"))
                {
                    var arrayName = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                    // An empty name leaves the array null; a name that is given must resolve,
                    // because the result of GetCellByName is used without a check.
                    AddArrayTable = arrayName.Length > 0 ? _model.FormsetViewModel.ActiveFormView.Form.GetCellByName(arrayName).Value.CellDataArray() : null;
                }
                else if (colName.EqualsIgnoreCase("arrdgdelete"))
                {
                    var arrayName = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                    DeleteArrayTable = arrayName.Length > 0 ? _model.FormsetViewModel.ActiveFormView.Form.GetCellByName(arrayName).Value.CellDataArray() : null;
                }
                else if (colName.EqualsIgnoreCase("arrdgheaders"))
                {
                    HeaderTextRange = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                }
                else if (colName.EqualsIgnoreCase("arrdgformatting"))
                {
                    FormatRangeName = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                }
                else if (colName.EqualsIgnoreCase("arrdgsort"))
                {
                    SortArrayTable = GetMatrixCell(dgTable.GetElement(rowIndex, colIndex).Value.ToString());
                }
                else if (colName.EqualsIgnoreCase("arrdgcolumninformation"))
                {
                    ArrayColumnInformation = GetMatrixCell(dgTable.GetElement(rowIndex, colIndex).Value.ToString());
                }
                else if (colName.EqualsIgnoreCase("arrsetcolwidth"))
                {
                    var width = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                    // A width that does not parse as an integer gives 0.
                    ColumnWidth = int.TryParse(width, out int adjustedWidth) ? adjustedWidth : 0;
                }
                else if (colName.EqualsIgnoreCase("arrdgcolumndisp"))
                {
                    var colDisp = dgTable.GetElement(rowIndex, colIndex).Value.ToString();
                    // Only the text TRUE in any letter case turns on columnar display.
                    ColumnarDisplay = string.Equals(colDisp, "TRUE", System.StringComparison.CurrentCultureIgnoreCase);
                }
            }

        }

        /// <summary>
        /// Returns an ICell for the given name
        /// </summary>
        /// <param name="cellName"></param>
        /// <returns>An ICell if an ICell exists for the given name. Otherwise, null.</returns>
        private ICell GetMatrixCell(string cellName)
        {
            // An empty name gives null with no lookup; an unresolved name returns whatever
            // TryResolveToCell leaves in the out value.
            if (cellName.Length == 0)
            {
                return null;
            }
            ICell tempCell;
            _model.FormsetViewModel.ActiveFormView.Form.TryResolveToCell(cellName, out tempCell);
            return tempCell;
        }
        #endregion
    }
}
