using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Controls.Datagrid.UserLists;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Builds the column descriptors of a detail grid from its arrDGTable row: one column for each
	/// row of the column information table (or, without one, for each column of the bound array),
	/// named by its first column. The header texts come from the header range (one header row per
	/// row of the range; in columnar display the range is read the other way), the friendly name
	/// from the table item's friendly names, and whether a column is totalled from the value format
	/// of its cell in the format range. A column with no name and no header text is a label column.
	/// </summary>
	public class DataGridHeaderResolver
	{
		private readonly DataGridTableItem _tableItem;
		private readonly ISheetViewModel _viewModel;
		private readonly IDetailGridColumnTotalableResolver _totalableResolver;

		public DataGridHeaderResolver(DataGridTableItem tableItem, ISheetViewModel viewModel, IDetailGridColumnTotalableResolver totalableResolver)
		{
			_tableItem = tableItem;
			_viewModel = viewModel;
			_totalableResolver = totalableResolver;
			ColumnList = CreateColumns();
		}

		public List<DetailColumnDescriptor> ColumnList { get; private set; }

		private List<DetailColumnDescriptor> CreateColumns()
		{
			var names = GetColumnNames();
			var headers = GetHeaderTexts(names.Count);
			var formatCells = GetRangeCells(_tableItem.FormatRangeName);
			var columns = new List<DetailColumnDescriptor>();

			for (var i = 0; i < names.Count; i++)
			{
				var name = names[i];
				var columnHeaders = i < headers.Count ? headers[i] : new List<string>();
				var friendly = _tableItem.FriendlyColumnNames.FirstOrDefault(f => !string.IsNullOrEmpty(name) && f.Item2 == name);
				var formatCell = i < formatCells.Count ? formatCells[i] : null;

				var column = new DetailColumnDescriptor
				{
					Id = Guid.NewGuid(),
					Name = name,
					DisplayMember = name,
					Headers = columnHeaders,
					FriendlyName = friendly != null
						? friendly.Item1
						: string.Join(" ", columnHeaders.Where(h => !string.IsNullOrEmpty(h))),
					Width = _tableItem.ColumnWidth,
					DisplayIndex = i
				};

				if (formatCell != null)
				{
					column.CellLockState = formatCell.LockState;
					column.PresentationTypeHint = formatCell.PresentationTypeHint;
					column.IsTotalable = !column.Empty && _totalableResolver != null && _totalableResolver.IsTotalableValueFormat(formatCell.ValueFormat);
				}

				columns.Add(column);
			}

			return columns;
		}

		/// <summary>
		/// The names from column 1 of the column information table, row by row (an empty name is a
		/// label column); without that table, the bound array's column names.
		/// </summary>
		private List<string> GetColumnNames()
		{
			var names = new List<string>();
			var information = _tableItem.ArrayColumnInformation == null ? null : _tableItem.ArrayColumnInformation.Value.AsTable;
			if (information != null && information.NumRows > 0)
			{
				for (var row = 1; row <= information.NumRows; row++)
				{
					var value = information.GetElement(row, 1).Value;
					names.Add(value == null ? string.Empty : value.ToString());
				}
				return names;
			}

			if (_tableItem.BindArray != null)
			{
				var table = _tableItem.BindArray.Value.AsTable;
				if (table != null)
					names.AddRange(table.ColumnNames);
			}
			return names;
		}

		/// <summary>
		/// The header texts of each column: the cells of the header range, a column of the range per
		/// grid column with a header row per range row (in columnar display, a range row per grid
		/// column).
		/// </summary>
		private List<List<string>> GetHeaderTexts(int columnCount)
		{
			var result = new List<List<string>>();
			for (var i = 0; i < columnCount; i++)
				result.Add(new List<string>());

			if (string.IsNullOrEmpty(_tableItem.HeaderTextRange))
				return result;

			var form = _viewModel.FormsetViewModel.ActiveFormView.Form;
			var reference = form.GetNamedReference(_tableItem.HeaderTextRange);
			if (reference == null || reference.IndirectReference == null)
				return result;

			var id = reference.IndirectReference.ReferenceUniformId;
			var sheet = form.GetSheet(id.GetSheetName());
			if (sheet == null)
				return result;

			var range = id.GetMatrixRange();
			for (var row = range.Row1; row <= range.Row2; row++)
			{
				for (var col = range.Column1; col <= range.Column2; col++)
				{
					var index = _tableItem.ColumnarDisplay ? row - range.Row1 : col - range.Column1;
					if (index >= columnCount)
						continue;

					var cell = sheet.Cell(row, col);
					var value = cell == null ? null : cell.Value;
					result[index].Add(value == null ? string.Empty : value.ToString());
				}
			}

			return result;
		}

		/// <summary>
		/// The presentation cells of a named range, read on the sheet view that shows the range's
		/// sheet; none when the range or its sheet is not found.
		/// </summary>
		private List<IMatrixCellPresentation> GetRangeCells(string rangeName)
		{
			if (string.IsNullOrEmpty(rangeName))
				return new List<IMatrixCellPresentation>();

			var formView = _viewModel.FormsetViewModel.ActiveFormView;
			var reference = formView.Form.GetNamedReference(rangeName);
			if (reference == null || reference.IndirectReference == null)
				return new List<IMatrixCellPresentation>();

			var id = reference.IndirectReference.ReferenceUniformId;
			var sheetView = formView.GetSheetViews().FirstOrDefault(s => s.ViewInfo.DisplayName == id.GetSheetName());
			if (sheetView == null || sheetView.Presentation == null)
				return new List<IMatrixCellPresentation>();

			return sheetView.Presentation.SpreadsheetCells.ItemsInRange(id.GetMatrixRange()).ToList();
		}
	}
}
