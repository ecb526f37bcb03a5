using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Metadata;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Application;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.Views.Controls;
using Sollavo.Runtime.UI.Views.Interactivity;
using Sollavo.Runtime.UniformIds;
using Sollavo.Taxes;

namespace Sollavo.IntelliForms.BaseModels.UI.Forms
{
	///<summary>
	/// Excel sheet wrapper to support interaction from View
	///</summary>
	public class IfSheetViewModel : AppSheetViewModel<IIfFormsetViewModel, IIfFormViewModel, IIfSheetViewModel>, IIfSheetViewModel, ISheetViewModel
	{
		private readonly IDisposable _activeCellViewChangedSubscription;
		private const int NameCharLimit = 52;
		private string _properName;

		public IfSheetViewModel(
			IIfFormViewModel parent,
			ISheetViewInfo viewInfo,
			INavigableByUniformId viewContext,
			ISheetPresentation presentation,
			ICalcModelAdaptor calcModelAdaptor,
			ISheetViewModelServices sheetViewModelServices,
			Func<object> controlTemplateFactory)
			: base(parent, viewInfo, viewContext, presentation, calcModelAdaptor, sheetViewModelServices, controlTemplateFactory, new IfAppSheetUiEventHandler())
		{
			RefreshWhenVisible = false;
			// Each active cell change raises PropertyChanged for SelectedCellHasItemizedList so
			// that bindings read it again. The subscription is kept so Dispose can end it.
			_activeCellViewChangedSubscription = ActiveCellViewChanged.Subscribe(cvm => PropertyChangedEvent(this, new PropertyChangedEventArgs("SelectedCellHasItemizedList")));
		}

		protected override void Dispose(bool disposing)
		{
			// The handler is closed only when it is an IfAppSheetUiEventHandler. It is closed and
			// released before the subscription and the base are disposed, whatever the value of
			// disposing.
			var uiEventHandler = SheetUiEventHandler as IfAppSheetUiEventHandler;

			if (uiEventHandler != null)
				uiEventHandler.Close();

			SheetUiEventHandler = null;

			_activeCellViewChangedSubscription.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// This is a public facing name for a display name for this sheet. If the sheet name is the number, then "Page" gets
		/// prepended. However if a print area title is present, that title will be used.
		///
		/// This is used for the Max interface page listing and menus listing worksheet names.
		/// </summary>
		public string ProperNameFormatted
		{
			get
			{
				string formattedName = string.Empty;
				// If the shortening call reports failure, the full ProperName is returned
				// unshortened.
				return FieldFormats.TryFormatDisplayStringLength(NameCharLimit, out formattedName, ProperName, "... ") ? formattedName : ProperName;
			}
		}

		/// <summary>
		/// Max has a Pages & Worksheet's menu that uses an expanded sheet names (see ISheetProperNameResolver). This
		/// is the 'proper' name for a sheet. Not the name on the sheet tab.
		/// </summary>
		[ReviewDesign("Max has a Pages & Worksheet's menu that uses an expanded sheet names (see ISheetProperNameResolver). This is the 'proper' name for a sheet. Not the name on the sheet tab.")]
		public string ProperName
		{
			get
			{
				// The name is worked out on the first read and then cached. Nothing in this class
				// resets _properName, so later changes to Name or to the print areas are not
				// reflected.
				if (_properName == null)
				{
					int sheetNumber; 
					// A name that parses as an int, e.g. "3", becomes "Page 3". The raw Name is
					// used, so a signed name such as "-2" gives "Page -2".
					if (int.TryParse(Name, out sheetNumber))
					{
						_properName = "Page " + Name;
						return _properName;

					}

					// Only the first print area is considered. A missing area, or one with a null
					// or empty title, falls back to Name.
					var printArea = Presentation.PrintAreas.Items.FirstOrDefault();

					if (printArea == null)
					{
						_properName = Name;
						return _properName;
					}
					_properName = printArea.Title;

					if (string.IsNullOrEmpty(_properName))
					{
						_properName = Name;
					}
				}

				return _properName;
			}
		}

		public bool AutosizeDisabled
		{
			get
			{
				// This is true only when Alert is present and its string is exactly ",1,". A
				// missing value or any other string gives false.
				return ((IHasMetadata)Form).Metadata.HasValue(FormMasterMetadata.Alert) && ((IHasMetadata)Form).Metadata.GetValue(FormMasterMetadata.Alert).AsString == ",1,";
			}
		}
		/// <summary>
		/// The explicit interface members below pass straight through to the base sheet logic.
		/// </summary>
		ICommand IIfSheetViewModel.AddRecordCommand
		{
			get { return base.AddRecordCommand; }
		}

		ICommand IIfSheetViewModel.DeleteRecordCommand
		{
			get { return base.DeleteRecordCommand; }
		}

		IStartCellProcessor IIfSheetViewModel.StartCellProcessor
		{
			get { return base.StartCellProcessor; }
			set { base.StartCellProcessor = value; }
		}

		IEditControlView IIfSheetViewModel.ActiveEditControl
		{
			get { return base.ActiveEditControl; }
		}

		ICalcModelAdaptor IIfSheetViewModel.CalcModelAdaptor
		{
			get { return base.CalcModelAdaptor; }
		}

		bool IIfSheetViewModel.CanDeletePage
		{
			get { return base.CanDeletePage; }
		}

		bool IIfSheetViewModel.IsHidden
		{
			get { return base.IsHidden; }
		}

		bool IIfSheetViewModel.EditsOccurred
		{
			get { return base.EditsOccurred; }
			set { base.EditsOccurred = value; }
		}

		int IIfSheetViewModel.RecordNumber
		{
			get { return base.RecordNumber; }
			set { base.RecordNumber = value; }
		}

		void IIfSheetViewModel.SelectProperIndexColRowForInputSheet(int recordNumber)
		{
			base.SelectProperIndexColRowForInputSheet(recordNumber);
		}

		void IIfSheetViewModel.ToggleCurrentCellIsEstimated()
		{
			this.ToggleCurrentCellIsEstimated();
		}

		string IIfSheetViewModel.Name
		{
			get { return base.Name; }
		}

		EditingState IIfSheetViewModel.EditingState
		{
			get { return base.EditingState; }
		}

		Brush IIfSheetViewModel.ActiveCellEditorBackground
		{
			get { return base.ActiveCellEditorBackground; }
			set { base.ActiveCellEditorBackground = value; }
		}
		void ISheetViewModel.IsBeingDeactivated()
		{
			base.IsBeingDeactivated();
		}

		private ObservableCollection<ICustomUserElement> _customUserItems;
		private FrameworkElement _selectedCustomUserElement;

		/// <summary>
		/// The text items the user placed on this sheet. They are read from the form's custom user
		/// data under the sheet's name on first use, and written back there whenever the collection
		/// or one of its items changes, so they are saved with the form.
		/// </summary>
		public ObservableCollection<ICustomUserElement> CustomUserItems
		{
			get
			{
				if (_customUserItems == null)
				{
					var stored = ((IHasMetadata)Form).Metadata.GetCustomUserData(Presentation.Name);
					_customUserItems = new ObservableCollection<ICustomUserElement>(stored ?? Enumerable.Empty<ICustomUserElement>());
					foreach (var item in _customUserItems.OfType<INotifyPropertyChanged>())
						item.PropertyChanged += OnCustomUserItemPropertyChanged;
					_customUserItems.CollectionChanged += OnCustomUserItemsChanged;
				}

				return _customUserItems;
			}
		}

		private void OnCustomUserItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (var item in e.OldItems.OfType<INotifyPropertyChanged>())
					item.PropertyChanged -= OnCustomUserItemPropertyChanged;
			}

			if (e.NewItems != null)
			{
				foreach (var item in e.NewItems.OfType<INotifyPropertyChanged>())
					item.PropertyChanged += OnCustomUserItemPropertyChanged;
			}

			StoreCustomUserItems();
		}

		private void OnCustomUserItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			StoreCustomUserItems();
		}

		private void StoreCustomUserItems()
		{
			((IHasMetadata)Form).Metadata.SetCustomUserData(Presentation.Name, _customUserItems);
		}

		/// <summary>
		/// The view of the custom user item selected on the sheet (its DataContext is the item), or
		/// null; set by the control that shows the items.
		/// </summary>
		public FrameworkElement SelectedCustomUserElement
		{
			get { return _selectedCustomUserElement; }
			set
			{
				if (ReferenceEquals(_selectedCustomUserElement, value))
					return;
				_selectedCustomUserElement = value;
				OnPropertyChanged("SelectedCustomUserElement");
			}
		}

		/// <summary>
		/// The size of the whole sheet (its sheet limit laid out) in model units.
		/// </summary>
		public RectDimension ActualDimension
		{
			get { return SheetLayout.MatrixRangeToModelDimensions(Presentation.SheetLimit); }
		}

		/// <summary>
		/// True while the active cell holds a value typed over its calculation; restoring the field
		/// clears it.
		/// </summary>
		public bool IsOverridingCalcCell { get; set; }

		/// <summary>
		/// Clears the overrides of the option check boxes in the active cell's presentation group,
		/// so the group shows its calculated values again. The active cell itself is cleared only
		/// when includeActiveCell is set.
		/// </summary>
		public void RestoreOptionCheckBoxes(bool includeActiveCell)
		{
			var activeCell = ActiveCellView;
			if (activeCell == null || activeCell.Presentation == null)
				return;

			int groupId = activeCell.Presentation.PresentationGroupId;
			if (groupId <= 0)
				return;

			foreach (var presentation in Presentation.AllCells.Where(p => p.PresentationGroupId == groupId && p.BoundCellId != null))
			{
				if (!includeActiveCell && ReferenceEquals(presentation, activeCell.Presentation))
					continue;

				ICell cell;
				CalcModelAdaptor.ResolveActiveModelCell(presentation.BoundCellId, out cell);
				if (cell != null && cell.IsOverridden)
					cell.ClearOverride();
			}
		}
	}
}
