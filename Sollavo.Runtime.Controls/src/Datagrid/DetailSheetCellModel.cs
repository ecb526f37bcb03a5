/*
 * Passes data-grid cell and edit calls through to a sheet view model, which it gets anew from a
 * factory each time rather than holding one. Members that read or drive editing forward to that
 * view model, and some of them return false, Unset or nothing when the factory yields null. The
 * estimation, customization, invalid-cell and metadata members do no work and return false, and
 * Table is null. The record number is kept locally so that RecordNumberChanged is raised only on a
 * real change, and Dispose completes that stream.
 */
using System;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Datagrid
{
	public class DetailSheetCellModel : IDataGridCellModel, IHasActiveForm, IDisposable
	{
		private ViewPosId _currentPos;

		private readonly Func<SheetViewModel> _sheetViewModel;

		/// <summary>
		/// The factory is called on every member access, so each call reaches whichever sheet view
		/// model it returns at that moment.
		/// </summary>
		public DetailSheetCellModel(Func<SheetViewModel> model)
		{
			_sheetViewModel = model;
		}

		public ViewPosId CurrentPos
		{
			get => _currentPos;
			private set => _currentPos = value;
		}

		public double ActiveCellEditorFontSize => _sheetViewModel().ActiveCellEditorFontSize;

		public string ActiveCellEditorFontFamily => _sheetViewModel().ActiveCellEditorFontFamily;

		public Brush ActiveCellEditorBackground => _sheetViewModel().ActiveCellEditorBackground;

		public bool LockEditUpdates
		{
			get => _sheetViewModel()?.LockEditUpdates ?? false;
			set
			{
				var vm = _sheetViewModel();
				if (vm == null)
				{
					return;
				}

				vm.LockEditUpdates = value;
			}
		}


		public IEditControlView ActiveEditControl => _sheetViewModel()?.ActiveEditControl;

		/// <summary>
		/// The row and col arguments are not used. The position is stored before forwarding, so
		/// CurrentPos changes even when there is no view model and false is returned.
		/// </summary>
		public bool SetActiveCellView(ViewPosId sheetElement, int row = -1, int col = -1)
		{
			_currentPos = sheetElement;
			return _sheetViewModel()?.SetActiveCellView(sheetElement, false, false) ?? false;
		}

		public bool BeginEdit(bool useFormulaBar)
		{
			return _sheetViewModel()?.BeginEdit(useFormulaBar) ?? false;
		}

		public void ResetEditsOccured()
		{
			_sheetViewModel().EditsOccurred = false;
		}

		public void CancelEdit()
		{
			_sheetViewModel()?.CancelEdit();
		}

		public bool CommitEdit()
		{
			return _sheetViewModel()?.CommitEdit() ?? false;
		}

		public void SetActiveModelCellValue(RuntimeValue value)
		{
			var sheetViewModel = _sheetViewModel();
			if (sheetViewModel != null)
			{
				sheetViewModel.SelectedActiveModelCell.Value = value;
			}
		}

		public RuntimeValue GetActiveModelCellValue()
		{
			var sheetViewModel = _sheetViewModel();
			if (sheetViewModel == null)
			{
				return RuntimeValue.Unset;
			}

			return sheetViewModel.SelectedActiveModelCell.Value;
		}

		public void UpdateCellMetadata(int row, int col, bool isInvalid, bool isOverridden)
		{
		}

		public bool IsCellInvalid(int row, int col)
		{
			return false;
		}

		public IDetailTable Table => null;

		private int _recordNumber;

		/// <summary>
		/// The view model gets every number, repeats included, but subscribers are notified only
		/// when it differs from the last one stored. For example, calls with 3 and then 3 push to
		/// the view model twice but notify once. The stored value starts at 0, so a first call with
		/// 0 notifies nobody. With no view model the method returns before storing, so that number
		/// is not remembered.
		/// </summary>
		public void SetRecordNumber(int recordNumber)
		{
			var sheetViewModel = _sheetViewModel();
			if (sheetViewModel == null)
			{
				return;
			}

			sheetViewModel.UpdateRecordNumber(recordNumber);

			if (_recordNumber == recordNumber)
			{
				return;
			}
			_recordNumber = recordNumber;
			_recordNumberChanged.OnNext(this);
		}

		/// <summary>
		/// A plain Rx Subject does not replay, so a subscriber added after a change does not see
		/// it.
		/// </summary>
		private readonly System.Reactive.Subjects.ISubject<IDataGridCellModel> _recordNumberChanged = new System.Reactive.Subjects.Subject<IDataGridCellModel>();
		public System.IObservable<IDataGridCellModel> RecordNumberChanged => _recordNumberChanged;

		public bool IsCurrentCellEstimated()
		{
			return false;
		}

		public bool IsCellEstimated(int index, int col)
		{
			return false;
		}

		public bool ToggleCurrentCellAsEstimated()
		{
			return false;
		}

		public bool ToggleCellAsEstimated(int row, int col)
		{
			return false;
		}

		public bool IsCellCustomized(int row, int col)
		{
			return false;
		}

		public void SetIsCustomized(int row, int col, bool value)
		{
		}

		public void Recalculate()
		{
			var sheetViewModel = _sheetViewModel();
			if (sheetViewModel == null)
			{
				return;
			}

			sheetViewModel.FormsetViewModel.Formset.Update(false);
		}

		public IDisposable BatchUpdate(Func<bool> updateCondition)
		{
			var sheetViewModel = _sheetViewModel();
			return sheetViewModel.FormsetViewModel.Formset.BatchUpdate(updateCondition);
		}

		public IForm ActiveForm => _sheetViewModel().ActiveForm;
		public IUniformId UniformId => _sheetViewModel().UniformId;

		/// <summary>
		/// Completing the subject sends OnCompleted to every subscriber, and later OnNext calls
		/// from SetRecordNumber reach nobody.
		/// </summary>
		public void Dispose()
		{
			_recordNumberChanged.OnCompleted();
		}
	}
}
