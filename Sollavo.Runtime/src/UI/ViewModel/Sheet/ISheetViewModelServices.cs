/*
 * Declares the services that a sheet view model draws on. ISheetViewModelServices is the root;
 * each of its Get methods hands out one service, such as text metrics, navigation, context menus,
 * key processing, cell value lists, input validation, value formatting or the element factory. The
 * root is disposable, and so is the cell value list service. The smaller interfaces define several
 * of those services: checking typed text against a cell, looking up form and sheet presentations,
 * drop lists of cell values, context menu items per cell, navigators chosen by type, and deciding
 * whether a sheet is internal.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	public interface IKeyProcessingServices
	{
		bool IsValid(ICell cell, string text);
	}

	public interface IPresentationModelServices
	{
		Presentation.IFormPresentation GetFormPresentation(FormMasterId id);
		Presentation.ISheetPresentation GetSheetPresentation(FormMasterId formId, string sheetName);
	}

	public interface ICellValueListServices : IDisposable
	{
		ICellValueSelectionList GetList(ICell cell);
		/// <summary>
		/// This overload also takes a presentation id and an optional callback that receives the
		/// cell and a string; the callback defaults to null.
		/// </summary>
		ICellValueSelectionList GetList(ICell cell, IUniformId presentationUniformId, Action<ICell, string> onSelect = null);
		bool CellHasDropList(IUniformId presentationUniformId);
	}

	/// <summary>
	/// A selection list raises SelectedItemChanged with the item wrapped in EventArgs, and it can
	/// be filled by appending, inserting at an index, or adding a range.
	/// </summary>
	public interface ICellValueSelectionList
	{
		event EventHandler<EventArgs<CellValueItem>> SelectedItemChanged;
		CellValueItem SelectedItem { get; set; }
		bool IsUserCustomList { get; set; }
		bool IsLocked { get; set; }
		void Add(CellValueItem item);
		void Add(string displayText, string value);
		void Insert(int index, CellValueItem item);
		void Insert(int index, string displayText, string value);
		void AddRange(IEnumerable<CellValueItem> items);
		void Clear();
		IEnumerable<CellValueItem> Items { get; }
	}

	public interface IContextMenuServices
	{
		IEnumerable<ContextMenuItem> GetMenuContent(ICell cell);
	}

	public interface IElementNavigator
	{
		/// <summary>
		/// The extra arguments are passed as params object[], so each navigator defines what it
		/// expects in them.
		/// </summary>
		SheetViewModelElement NavigateToElement(SheetViewModelElement currentElement, params object[] args);
	}

	public interface INavigationServices
	{
		/// <summary>
		/// Initialize receives the sheet elements, and GetNavigator returns a navigator chosen by
		/// NavigatorType.
		/// </summary>
		void Initialize(IEnumerable<SheetViewModelElement> items);
		IElementNavigator GetNavigator(NavigatorType type);
	}

	public interface ISheetIsInternalResolver
	{
		/// <summary>
		/// The hidden-sheets list is passed as a factory, so the string is built only when the
		/// resolver invokes it.
		/// </summary>
		bool GetIsInternal(Presentation.ISheetPresentation sheetPresentation, Func<string> hiddenSheetsListFactory);
	}

	public interface ISheetViewModelServices : IDisposable
	{
		ITextMetricCalculator GetTextMetricCalculator();
		INavigationServices GetNavigationServices();
		IContextMenuServices GetContextMenuServices();
		IKeyProcessingServices GetKeyProcessingServices();
		ICellValueListServices GetCellValueListServices();
		IInputValidationServices GetInputValidationServices();
		IValueFormattingServices GetValueFormattingServices();
		IViewModelElementFactory GetViewModelElementFactory();
	}

	public interface ISelectableElement
	{
		Selection CreateSelectionObject();
	}
}
