using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Tables;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// Builds the columns of a detail grid from its arrDGTable row: one column per column of the
    /// bound array, named after that column (rows are read by column name). The header lines come
    /// from the header text range, one line per row of the range, when the row names one; the
    /// friendly name from the column information's friendly names. A column is totalable when the
    /// format cell at its place in the format range has a totalable value format. A column with
    /// neither header text nor friendly name is a label column (Empty).
    /// </summary>
    internal class DataGridHeaderResolver
    {
        public DataGridHeaderResolver(DataGridTableItem tableItem, ISheetViewModel viewModel, IDetailGridColumnTotalableResolver totalableResolver)
        {
            ColumnList = new List<DetailColumnDescriptor>();

            var data = tableItem.BindArray == null ? null : tableItem.BindArray.Value.AsTable;
            if (data == null)
                return;

            var form = viewModel.FormsetViewModel.ActiveFormView.Form;
            var headerTable = string.IsNullOrEmpty(tableItem.HeaderTextRange) ? null : form.GetTable(tableItem.HeaderTextRange);
            var formats = GetFormatCells(viewModel, tableItem);
            var names = data.ColumnNames.ToList();

            for (int col = 1; col <= data.NumCols && col <= names.Count; col++)
            {
                var name = names[col - 1];
                var headers = new List<string>();
                if (headerTable != null && col <= headerTable.NumCols)
                {
                    for (int row = 1; row <= headerTable.NumRows; row++)
                    {
                        var text = headerTable.GetElement(row, col).Value.ToString();
                        if (!string.IsNullOrEmpty(text))
                            headers.Add(text);
                    }
                }

                var friendly = tableItem.FriendlyColumnNames.FirstOrDefault(f => f.Item1.EqualsIgnoreCase(name));
                var format = col <= formats.Count ? formats[col - 1] : null;

                ColumnList.Add(new DetailColumnDescriptor
                {
                    Id = Guid.NewGuid(),
                    Name = name,
                    DisplayMember = name,
                    Headers = headers,
                    FriendlyName = friendly == null ? null : friendly.Item2,
                    Width = tableItem.ColumnWidth,
                    DisplayIndex = col - 1,
                    IsTotalable = format != null && totalableResolver != null && totalableResolver.IsTotalableValueFormat(format.ValueFormat)
                });
            }
        }

        /// <summary>
        /// The grid's columns, in the order of the bound array's columns.
        /// </summary>
        public List<DetailColumnDescriptor> ColumnList { get; private set; }

        /// <summary>
        /// The cells of the format range, read from the sheet that the range's reference names.
        /// </summary>
        private static IList<IMatrixCellPresentation> GetFormatCells(ISheetViewModel viewModel, DataGridTableItem tableItem)
        {
            if (string.IsNullOrEmpty(tableItem.FormatRangeName))
                return new List<IMatrixCellPresentation>();

            var formatRangeRef = viewModel.FormsetViewModel.ActiveFormView.Form.GetNamedReference(tableItem.FormatRangeName);
            if (formatRangeRef == null || formatRangeRef.IndirectReference == null)
                return new List<IMatrixCellPresentation>();

            var sheetName = formatRangeRef.IndirectReference.ReferenceUniformId.GetSheetName();
            var sheet = viewModel.FormsetViewModel.ActiveFormView.GetSheetViews()
                .FirstOrDefault(s => s.ViewInfo.DisplayName == sheetName) as SheetViewModel;
            if (sheet == null)
                return new List<IMatrixCellPresentation>();

            return sheet.Sheet.Presentation.SpreadsheetCells
                .ItemsInRange(formatRangeRef.IndirectReference.ReferenceUniformId.GetMatrixRange())
                .ToList();
        }
    }
}
