/*
 * Declares the full contract of a sheet view model. It extends the simple sheet contract with
 * change notification, formula evaluation and disposal, and adds initialization, cell access,
 * active-cell tracking, location-based navigation, selection and undo reporting. Active-cell
 * changes and undoable actions are exposed as observables that callers subscribe to. A generic
 * form ties the sheet to its parent form view model through the navigable-child contract, and
 * IUndoItem describes the items carried by the undo stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
	public interface ISheetViewModel : ISimpleSheetViewModel, INotifyPropertyChanged, IContextAwareFormulaEvaluator, IAwareDisposable, IDisposable
	{
		void InitializeViewModel();
		int Index { get; }
		IEnumerable<CellElement> Cells { get; }
		void Close();
		IActiveCellViewModel ActiveCellView { get; }
		/// <summary>
		/// Observable counterpart of ActiveCellView, for callers that need to react to changes
		/// rather than read the current value.
		/// </summary>
		IObservable<IActiveCellViewModel> ActiveCellViewChanged { get; }
		bool SetActiveCellView(ViewPosId sheetElement, bool scrollIntoView = true, bool doNotFocus = false);
		IUniformId GetNextViewLocation(NextViewLocationFlags flags, IUniformId priorLocation);
		IEnumerable<IUniformId> GetViewLocations(IUniformId element);
		IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags);
		bool SetActiveViewLocation(IUniformId location, bool doNotFocus = false);
		bool IsLocationOnSheet(IUniformId location);
		SelectionViewModel Selection { get; }
		bool ShowHiddenRowsAndColumns { get; set; }
		object GetSheetControlTemplate();
		IEnumerable<WatermarkElement> Watermarks { get; }
		IObservable<IUndoItem> UndoableActionOccured { get; }

		ISheetViewModelServices Services { get; }

		ICell ResolveBackingCell(UniformId id);
		void IsBeingDeactivated();
		void SetHardCodedZero();
	}

	/// <summary>
	/// The three type parameters constrain one another, so formset, form and sheet view models of
	/// one family combine only with each other; the parent key is FormKey and the sheet's own key
	/// is Guid.
	/// </summary>
	public interface ISheetViewModel<TFormsetView, TFormView, TSheetView> : ISheetViewModel, INavigableChild<IFormViewModel<TFormsetView, TFormView, TSheetView>, FormKey, Guid>
		where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
		where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
		where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
	{
		TFormView FormView { get; }
	}

	/// <summary>
	/// An undo item is disposable, has a Guid identity and a location, exposes three state flags,
	/// and is carried out through Execute.
	/// </summary>
	public interface IUndoItem : IDisposable
	{
		Guid Id { get; }
		IUniformId Location { get; }
		bool IsValid { get; }
		bool IsValidated { get; }
		bool IsStillInFormset { get; }
		void Execute();
	}
}
