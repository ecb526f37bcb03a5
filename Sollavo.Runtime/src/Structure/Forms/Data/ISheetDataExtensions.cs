/*
 * Resolves a uniform id to cell data from a sheet's point of view. Current-sheet ids and
 * named-sheet ids in the current form are handled locally; everything else goes to the parent
 * form's resolver.
 */
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Core.Collections;
using System;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	public static class ISheetDataExtensions
	{
		/// <summary>
		/// True when GetParentId finds a parent on the CurrentForm axis.
		/// </summary>
		static bool FormAxisIsCurrentForm(IUniformId uniformId)
		{
			return uniformId.GetParentId(FormsetUniformIdAxis.CurrentForm) != null;
		}

		public static ICellData ResolveCellData(this ISheetData sheetData, IUniformId uniformId, bool createIfNotFound = true)
		{
			var cellName = uniformId.Segment.GetValue<string>();
			var grandParentAxis = uniformId.Parent.Segment.Axis;
			if (grandParentAxis == FormsetUniformIdAxis.CurrentSheet)
			{
				return sheetData.Cells.GetItem(cellName, createIfNotFound);
			}

			if (grandParentAxis == FormsetUniformIdAxis.Sheet)
			{
				// Without a current-form parent, resolution is handed to the parent form with the
				// default createIfNotFound.
				if (!FormAxisIsCurrentForm(uniformId))
				{
					return sheetData.Parent.ResolveCellData(uniformId);
				}
				var sheetname = uniformId.GetSheetName();
				// In the current form, createIfNotFound is not consulted: the target sheet and
				// cell are always fetched with create set to true. Sheet names match
				// case-insensitively, so "sheet1" and "SHEET1" resolve to this same sheet.
				if (sheetname.Equals(sheetData.Name, StringComparison.OrdinalIgnoreCase))
				{
					return sheetData.Cells.GetItem(cellName, true);
				}
				var targetSheet = sheetData.Parent.Sheets.GetItem(sheetname, true);
				return targetSheet.Cells.GetItem(cellName, true);
			}

			// Any other axis goes to the parent form, with createIfNotFound passed along.
			return sheetData.Parent.ResolveCellData(uniformId, createIfNotFound);
		}
	}
}
