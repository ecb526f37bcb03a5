using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Extensions;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Makes a detail grid's columns from its arrDGTable row: one column for each column of the
	/// bound array, named after it, headed by the cells of the header text range, with its
	/// friendly name and the row's column width. A column totals when the value format of its
	/// cell in the format range can be totalled. The ranges give one column per range column, or
	/// with columnar display one per range row.
	/// </summary>
	public class DataGridHeaderResolver
	{
		public DataGridHeaderResolver(DataGridTableItem tableItem, ISheetViewModel viewModel, IDetailGridColumnTotalableResolver totalableResolver)
		{
			var form = viewModel.FormsetViewModel.ActiveFormView.Form;
			var table = tableItem.BindArray?.Value.AsTable;
			var names = table == null ? new List<string>() : table.ColumnNames.ToList();
			var headers = ReadHeaders(form, tableItem.HeaderTextRange, tableItem.ColumnarDisplay);
			var formats = ReadFormats(viewModel, form, tableItem.FormatRangeName);

			ColumnList = names.Select((name, index) => new DetailColumnDescriptor
			{
				Id = Guid.NewGuid(),
				Name = name,
				DisplayMember = name,
				Headers = index < headers.Count ? headers[index] : Enumerable.Empty<string>(),
				FriendlyName = tableItem.FriendlyColumnNames.FirstOrDefault(f => f.Item2 == name)?.Item1,
				Width = tableItem.ColumnWidth,
				IsTotalable = totalableResolver != null && index < formats.Count && totalableResolver.IsTotalableValueFormat(formats[index]),
				DisplayIndex = index
			}).ToList();
		}

		public List<DetailColumnDescriptor> ColumnList { get; private set; }

		/// <summary>
		/// The sheet and cells a named range of the form points at, or null.
		/// </summary>
		private static Tuple<string, MatrixRange> ResolveRange(IForm form, string rangeName)
		{
			if (string.IsNullOrEmpty(rangeName))
				return null;

			var id = form.GetNamedReference(rangeName)?.IndirectReference?.ReferenceUniformId;
			if (id == null)
				return null;

			var range = id.GetMatrixRange();
			return range.Invalid ? null : Tuple.Create(id.GetSheetName(), range);
		}

		private static List<IEnumerable<string>> ReadHeaders(IForm form, string rangeName, bool columnarDisplay)
		{
			var headers = new List<IEnumerable<string>>();
			var target = ResolveRange(form, rangeName);
			var sheet = target == null ? null : form.Sheets.FirstOrDefault(s => s.Name.EqualsIgnoreCase(target.Item1));
			if (sheet == null)
				return headers;

			var columns = columnarDisplay ? target.Item2.RowRanges : target.Item2.ColumnRanges;
			foreach (var column in columns)
			{
				headers.Add(column.Cells.Select(pos => sheet.Cell(pos.Row, pos.Column)?.Value.ToString() ?? string.Empty).ToList());
			}
			return headers;
		}

		private static List<ValueFormat> ReadFormats(ISheetViewModel viewModel, IForm form, string rangeName)
		{
			var target = ResolveRange(form, rangeName);
			var sheetView = target == null ? null : viewModel.FormsetViewModel.ActiveFormView.GetSheetViews()
				.FirstOrDefault(v => v.SheetLayout?.Sheet != null && v.SheetLayout.Sheet.Name.EqualsIgnoreCase(target.Item1));
			if (sheetView == null)
				return new List<ValueFormat>();

			return sheetView.SheetLayout.Sheet.SpreadsheetCells.ItemsInRange(target.Item2)
				.Select(cell => cell.ValueFormat).ToList();
		}
	}
}
