using System;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.Controls.Datagrid
{
	/// <summary>
	/// Interface to mediate between datagrid and active cell information
	/// </summary>
	public interface IDataGridCellModel : IHasActiveForm
	{
		/// <summary>
		/// Gets the position id of the active cell
		/// </summary>
		ViewPosId CurrentPos { get; }

		/// <summary>
		/// Formula Editor Font Size
		/// </summary>
		double ActiveCellEditorFontSize { get; }

		/// <summary>
		/// Formula Editor Font Background
		/// </summary>
		Brush ActiveCellEditorBackground { get; }

		/// <summary>
		/// Formula Editor Font Family
		/// </summary>
		string ActiveCellEditorFontFamily { get; }

		/// <summary>
		/// Flag used in ReportSelectionView to prevent updates to the SheetCellModel when an array cell is clicked.
		/// </summary>
		bool LockEditUpdates { get; set; }

		/// <summary>
		/// Gets the active edit control
		/// </summary>
		IEditControlView ActiveEditControl { get; }

		/// <summary>
		/// Gets the formula from the ActiveModelCell
		/// </summary>
		/// <returns>True on success</returns>
		bool BeginEdit(bool useFormulaBar);

		/// <summary>
		/// Resets the edit state
		/// </summary>
		void ResetEditsOccured();

		/// <summary>
		/// Cancels the edit
		/// </summary>
		void CancelEdit();

		/// <summary>
		/// Updates the model cell with the edit control value
		/// </summary>
		/// <returns>True on success</returns>
		bool CommitEdit();

		/// <summary>
		/// Recalculates the active form
		/// </summary>
		void Recalculate();

		/// <summary>
		/// Call to batch update to prevent firing of events until the IDisposable is Disposed.
		/// </summary>
		/// <param name="updateCondition">The condition that must be true to finish the batch.</param>
		/// <returns>A disposable</returns>
		IDisposable BatchUpdate(Func<bool> updateCondition);

		/// <summary>
		/// Sets the passed in sheet element as the new active sheet element at the given rowIndex
		/// </summary>
		/// <returns>True on success</returns>
		bool SetActiveCellView(ViewPosId sheetElement, int row = -1, int col = -1);

		/// <summary>
		/// Sets the given value to ActiveModelCell
		/// </summary>
		/// <param name="value">A value</param>
		void SetActiveModelCellValue(RuntimeValue value);

		/// <summary>
		/// Gets the RuntimeValue in ActiveModelCell
		/// </summary>
		/// <returns>A runtime value</returns>
		RuntimeValue GetActiveModelCellValue();

		/// <summary>
		/// Updates the column descriptor's list of invalid cells
		/// </summary>
		void UpdateCellMetadata(int row, int col, bool isInvalid, bool isOverridden);

		/// <summary>
		/// Returns whether the cell at row and col is invalid
		/// </summary>
		bool IsCellInvalid(int row, int col);

		/// <summary>
		/// The detail table currently used in the model's form.
		/// </summary>
		IDetailTable Table { get; }

		/// <summary>
		/// Gets whether the currently selected cell include an estimated function
		/// </summary>
		/// <returns>is cell estimated</returns>
		bool IsCurrentCellEstimated();

		/// <summary>
		/// Returns whether the cell at row and col has been est()'d
		/// </summary>
		bool IsCellEstimated(int index, int col);

		/// <summary>
		/// Toggles est when cell in row and col is under cursor
		/// </summary>
		bool ToggleCellAsEstimated(int index, int col);

		/// <summary>
		/// Toggles est when active cell is selected
		/// </summary>
		bool ToggleCurrentCellAsEstimated();

		/// <summary>
		/// Gets whether the cell is customized (not based on a array column transform).
		/// </summary>
		/// <param name="index">The row.</param>
		/// <param name="col">The col.</param>
		/// <returns>bool</returns>
		bool IsCellCustomized(int index, int col);

		/// <summary>
		/// Sets the cell customized flag.
		/// </summary>
		/// <param name="index">The array row in RecordId format </param>
		/// <param name="col">The array column.</param>
		/// <param name="value">The new value.</param>
		void SetIsCustomized(int index, int col, bool value);

		/// <summary>
		/// Sets the Record Number
		/// </summary>
		void SetRecordNumber(int recordNumber);

		/// <summary>
		/// Record Number Changed
		/// </summary>
		IObservable<IDataGridCellModel> RecordNumberChanged { get; }
	}
}
