using System;
using System.Collections.Generic;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Interface for columns being placed into a datatable
	/// </summary>
	public interface IColumnDescriptor
	{
		/// <summary>
		/// The unique name/id of the column
		/// </summary>
		Guid Id { get; }

		/// <summary>
		/// Headers of the column including on a per row basis
		/// </summary>
		IEnumerable<string> Headers { get; set; }

		/// <summary>
		/// Signals whether this column is linked to a total column.
		/// </summary>
		bool IsLinkedTotalColumn { get; set; }

		/// <summary>
		/// Whether a column is totalable
		/// </summary>
		bool IsTotalable { get; set; }

		/// <summary>
		/// Name of the column
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// The cell formats to be applied to the column
		/// </summary>
		IEnumerable<string> CellFormatStrings { get; set; }

		/// <summary>
		/// The cell format applied to the column
		/// </summary>
		ICellFormat CellFormat { get; set; }

		/// <summary>
		/// The name of the Display Member
		/// </summary>
		string DisplayMember { get; set; }

		/// <summary>
		/// Friendly name of the column to display in the header
		/// </summary>
		string FriendlyName { get; set; }

		/// <summary>
		/// Calculated width of the column
		/// </summary>
		int Width { get; set; }

		/// <summary>
		/// The view position Id of the column
		/// </summary>
		ViewPosId ViewPosId { get; set; }

		/// <summary>
		/// Gets or sets the column's value format.
		/// </summary>
		ValueFormat ValueFormat { get; set; }

		/// <summary>
		/// Grouped Columns
		/// </summary>
		IEnumerable<IColumnDescriptor> ColumnDescriptors { get; set; }

		/// <summary>
		/// Gets or sets the column's locked state for Cell Presentation Types
		/// </summary>
		CellPresentationLockState CellLockState { get; set; }

		/// <summary>
		/// Gets or sets the column's presentation type hint
		/// This is used to preserve Checkbox (etc) presentation types when copying them from the model.
		/// </summary>
		CellPresentationType PresentationTypeHint { get; set; }

		/// <summary>
		/// Returns false or true depending if it is empty or not
		/// </summary>
		bool Empty { get; }

		///<summary>
		/// Gets Display Index of the actual 
		/// DataGridColumn that uses this column descriptor
		/// </summary>
		int DisplayIndex { get; set; }
	}
}
