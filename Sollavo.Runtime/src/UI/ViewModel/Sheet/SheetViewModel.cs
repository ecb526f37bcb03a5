using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Data;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Layout.Text;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;
using Sollavo.Runtime.UI.Views.Controls;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// The view model of one sheet on screen. It owns the sheet's elements (cells, borders,
	/// graphics, watermarks), the selection and the active cell, the cell editor while a cell is
	/// edited, and hands layout and refresh work to its <see cref="SheetViewModelController"/>.
	/// </summary>
	public abstract class SheetViewModel : SimpleSheetViewModelBase, ISheetViewModel, ISheetViewModelTarget, IFocusable, ISupportUiEventHandler<SheetViewModel>, ISheetSectionCursorProvider, IHasSelectedActiveModelCell
	{
		private readonly ISheetPresentation _presentation;
		private readonly ICalcModelAdaptor _calcModelAdaptor;
		private readonly ISheetViewModelServices _services;
		private readonly IWatermarkProvider _watermarkProvider;
		private readonly Func<object> _controlTemplateFactory;
		private readonly Subject<IActiveCellViewModel> _activeCellViewChanged = new Subject<IActiveCellViewModel>();
		private readonly Subject<IUndoItem> _undoableActionOccured = new Subject<IUndoItem>();
		private readonly Dictionary<ViewPosId, CellElement> _cellsByViewPos = new Dictionary<ViewPosId, CellElement>();
		private readonly List<WatermarkElement> _watermarks = new List<WatermarkElement>();
		private readonly ActiveCellViewModel _activeCellView;
		private readonly ISheetViewDataSourceContext _dataSourceContext;
		private SheetViewModelController _controller;
		private IDisposable _recalculatedSubscription;
		private IViewportMapping _viewportMapping;
		private IEditControlView _activeEditControl;
		private EditingState _editingState = EditingState.None;
		private IEnumerable<MatrixRange> _navigableCellRanges = Enumerable.Empty<MatrixRange>();
		private bool _wantsFocus;
		private bool _isDisposed;
		private bool _isActive;

		protected SheetViewModel(
			ISheetViewInfo viewInfo,
			INavigableByUniformId viewContext,
			ISheetPresentation presentation,
			ICalcModelAdaptor calcModelAdaptor,
			ISheetViewModelServices sheetViewModelServices,
			IWatermarkProvider watermarkProvider,
			Func<object> controlTemplateFactory)
			: base(viewInfo, viewContext)
		{
			Sheet = this;
			_presentation = presentation;
			_calcModelAdaptor = calcModelAdaptor;
			_services = sheetViewModelServices;
			_watermarkProvider = watermarkProvider;
			_controlTemplateFactory = controlTemplateFactory;
			// Printing lays the sheet out again from what the view reads it through.
			_dataSourceContext = new SheetViewDataSourceContext(presentation, calcModelAdaptor, sheetViewModelServices.GetValueFormattingServices());

			Elements = new ObservableCollection<SheetViewModelElement>();
			Elements.CollectionChanged += (s, e) => _navigationServices = null;
			Selection = new SelectionViewModel(this);
			Selection.SelectionChanged += (s, e) => OnSelectionChanged();
			MouseHoverSelection = new SelectionViewModel(this) { IsHoverSelection = true };
			_activeCellView = new ActiveCellViewModel(this);

			VerticalScrollBar = new SheetScrollBar(this, "VerticalScrollBar");
			HorizontalScrollBar = new SheetScrollBar(this, "HorizontalScrollBar");
			ZoomScrollBar = new SheetScrollBar(this, "ZoomScrollBar") { Minimum = 0.25, Maximum = 4.0, Value = 1.0 };

			OutsidePrintAreaBackground = Brushes.LightGray;
			ActiveCellEditorBackground = Brushes.White;
		}

		#region Events

		/// <summary>
		/// Raised each time the sheet becomes the active sheet of its form.
		/// </summary>
		public event EventHandler Activated = (s, e) => { };

		/// <summary>
		/// Raised when an editor is about to commit a new value into a cell.
		/// </summary>
		public event EventHandler<EventArgs<ICell>> CellCommiting = (s, e) => { };

		public void NotifyCellCommiting(EventArgs<ICell> args)
		{
			CellCommiting(this, args);
		}

		#endregion

		#region Elements

		/// <summary>
		/// Every element on the sheet, in creation order; the view binds to it.
		/// </summary>
		public ObservableCollection<SheetViewModelElement> Elements { get; private set; }

		public IEnumerable<CellElement> Cells
		{
			get { return _cellsByViewPos.Values; }
		}

		public IEnumerable<WatermarkElement> Watermarks
		{
			get { return _watermarks; }
		}

		#endregion

		#region Presentation and layout

		public override ISheetPresentation Presentation
		{
			get { return _presentation; }
		}

		public override ISheetLayout SheetLayout
		{
			get { return _controller == null ? null : _controller.SheetLayout; }
		}

		public override IViewportMapping ViewportMapping
		{
			get { return _controller == null ? _viewportMapping : _controller.ViewportMapping; }
			set
			{
				_viewportMapping = value;
				if (_controller != null)
				{
					_controller.SheetLayout.SetViewportMapping(value);
				}
				OnPropertyChanged("ViewportMapping");
			}
		}

		public override ISheetViewDataSourceContext DataSourceContext
		{
			get { return _dataSourceContext; }
		}

		public ICalcModelAdaptor CalcModelAdaptor
		{
			get { return _calcModelAdaptor; }
		}

		public ISheetViewModelServices Services
		{
			get { return _services; }
		}

		protected SheetViewModelController Controller
		{
			get { return _controller; }
		}

		/// <summary>
		/// The sheet's place in the uniform id tree: a child of its view context on the SheetView
		/// axis, keyed by the sheet's id.
		/// </summary>
		public virtual IUniformId UniformId
		{
			get
			{
				return ViewContext == null || ViewContext.UniformId == null ? null : ViewContext.UniformId.CreateChildId(FormsetUniformIdAxis.SheetView, Id);
			}
		}

		public string Name
		{
			get { return _presentation.Name; }
		}

		/// <summary>
		/// The form that the sheet's view context belongs to.
		/// </summary>
		public virtual IForm ActiveForm
		{
			get
			{
				var sheet = ViewContext as ISheet;
				return sheet != null ? sheet.Form : ViewContext as IForm;
			}
		}

		public bool ShowHiddenRowsAndColumns
		{
			get { return _controller != null && _controller.ShowHiddenRowsAndColumns; }
			set
			{
				if (_controller == null || _controller.ShowHiddenRowsAndColumns == value)
					return;
				_controller.ShowHiddenRowsAndColumns = value;
				OnPropertyChanged("ShowHiddenRowsAndColumns");
			}
		}

		public SheetScrollBar VerticalScrollBar { get; private set; }

		public SheetScrollBar HorizontalScrollBar { get; private set; }

		public SheetScrollBar ZoomScrollBar { get; private set; }

		public Brush OutsidePrintAreaBackground { get; set; }

		public Brush ActiveCellEditorBackground { get; set; }

		/// <summary>
		/// The editor of the active cell takes the cell's own font: its size in WPF units and its
		/// family. With no active cell presentation the system message font is used.
		/// </summary>
		public double ActiveCellEditorFontSize
		{
			get
			{
				var format = SelectedCellPresentation?.TextFormat;
				return format != null ? format.Size.WpfUnits : SystemFonts.MessageFontSize;
			}
		}

		public string ActiveCellEditorFontFamily
		{
			get
			{
				var format = SelectedCellPresentation?.TextFormat;
				return format != null && !string.IsNullOrEmpty(format.Family) ? format.Family : SystemFonts.MessageFontFamily.Source;
			}
		}

		/// <summary>
		/// Edit events of this sheet; BeginEdit asks BeginEditConfirmation whether the active cell
		/// may be edited.
		/// </summary>
		public SheetViewModelObservableSubjectHost ObservableSubjectHost { get; } = new SheetViewModelObservableSubjectHost();

		/// <summary>
		/// Moves the sheet to a record of its detail table; a sheet without records has none to move.
		/// </summary>
		public virtual void UpdateRecordNumber(int recordNumber)
		{
		}

		/// <summary>
		/// The array a table cell holds, or null when the cell holds no array.
		/// </summary>
		public IValueArray GetValueArray(ICell arrayCell)
		{
			if (arrayCell == null || arrayCell.Value == null)
				return null;
			return arrayCell.Value.RawArrayValue();
		}

		/// <summary>
		/// The 1-based row of the array whose row id (as IDX gives it: the associated data array's
		/// row id, else the array's own) is rowId; -1 when no row has it.
		/// </summary>
		public int GetRowIndex(IValueArray valueArray, string rowId)
		{
			if (valueArray == null || string.IsNullOrEmpty(rowId))
				return -1;
			for (int row = 1; row <= valueArray.NumRows; row++)
			{
				var association = valueArray.RowAssociations.AssociatedRow(row);
				var id = association.AssociatedArray is DataArrayBase dataArray
					? dataArray.GetRowId(association.RowUniqueId).ToString()
					: valueArray.GetRowId(row).ToString();
				if (string.Equals(id, rowId, StringComparison.OrdinalIgnoreCase))
					return row;
			}
			return -1;
		}

		/// <summary>
		/// A hidden sheet still navigates, but never into cells outside its bound cells.
		/// </summary>
		public bool IsHidden
		{
			get { return !IsVisible; }
		}

		public bool AllowFormulaInput { get; set; }

		public bool IsActive
		{
			get { return _isActive; }
		}

		public object GetSheetControlTemplate()
		{
			return _controlTemplateFactory == null ? null : _controlTemplateFactory();
		}

		/// <summary>
		/// Creates the controller, which lays the sheet out and creates the elements through this
		/// view model's Create methods.
		/// </summary>
		public virtual void InitializeViewModel()
		{
			if (_controller != null)
				return;

			var viewportMapping = _viewportMapping ?? Core.Layout.ViewportMapping.Create(_presentation.Width, _presentation.Height, 96, 96);

			_controller = new SheetViewModelController(this,
				_services.GetTextMetricCalculator(), _calcModelAdaptor, _presentation, viewportMapping,
				_services.GetValueFormattingServices(), this, this);

			_controller.MarkCellsWatched();
			// Subscribed after the controller, so the canvas is told once the cells are updated.
			_recalculatedSubscription = _calcModelAdaptor.Recalculated.Subscribe(_ => OnPropertyChanged("HasBeenRecalculated"));
			LayoutWatermarks();
			Refresh(true);
		}

		public override void Refresh(bool forceRefresh = false)
		{
			// The controller hands a forced refresh of an inactive sheet back here: an inactive
			// sheet is not rebuilt.
			if (_controller == null || !IsActive)
				return;
			_controller.Refresh(forceRefresh);
		}

		public void RefreshScrollbars()
		{
			if (SheetLayout == null)
				return;
			var mapping = SheetLayout.ViewportMapping;
			VerticalScrollBar.ViewportSize = mapping.DeviceViewport.Height;
			HorizontalScrollBar.ViewportSize = mapping.DeviceViewport.Width;
		}

		public void RefreshNavigableCellRanges()
		{
			_navigableCellRanges = ComputeNavigableCellRanges().ToList();
		}

		/// <summary>
		/// The ranges a user may move into: the unlocked spreadsheet cells, merged cells as one
		/// range.
		/// </summary>
		public IEnumerable<MatrixRange> NavigableCellRanges
		{
			get { return _navigableCellRanges; }
		}

		protected virtual IEnumerable<MatrixRange> ComputeNavigableCellRanges()
		{
			if (SheetLayout == null)
				yield break;
			var seen = new HashSet<MatrixRange>();
			foreach (var cell in _presentation.SpreadsheetCells.Items)
			{
				if (cell == null || cell.LockState == CellPresentationLockState.Locked)
					continue;
				bool isMerged;
				var range = SheetLayout.GetMergedRange(cell.CellPosition, out isMerged);
				if (seen.Add(range))
					yield return range;
			}
		}

		public bool IsMatrixPosVisibile(MatrixPos pos)
		{
			return SheetLayout != null && SheetLayout.MatrixPosVisible(SheetLayout.GetViewPosId(pos));
		}

		public bool GetRowColVisibility(MatrixAxis axis, int rowColNum)
		{
			return _controller == null || _controller.GetRowColVisibility(axis, rowColNum);
		}

		public IEnumerable<CellElement> GetCellsInRange(MatrixRange range)
		{
			if (_controller == null)
				return Enumerable.Empty<CellElement>();
			return _cellsByViewPos.Where(kv => range.Contains(_controller.ToViewMatrixPos(kv.Key))).Select(kv => kv.Value).ToList();
		}

		/// <summary>
		/// Moves the sheet's own viewport to the range only with HandleScrolling set; else the
		/// drawing stays at the sheet's origin and the control that scrolls hears
		/// ActiveViewPosition and brings the active cell (the range just selected) into view.
		/// </summary>
		public bool ScrollIntoView(MatrixRange range)
		{
			if (HandleScrolling)
				return _controller != null && _controller.ScrollIntoView(range);
			OnPropertyChanged(nameof(ActiveViewPosition));
			return _controller != null;
		}

		/// <summary>
		/// Scrolls once the current layout pass is done, so the range's final position is used.
		/// </summary>
		public void DelayScrollIntoView(MatrixRange range)
		{
			Dispatcher.BeginInvoke(new Action(() => ScrollIntoView(range)));
		}

		public void SetZoomScrollbar(double value, bool notify)
		{
			ZoomScrollBar.SetValue(value, notify);
		}

		#endregion

		/// <summary>
		/// The event aggregator the sheet publishes its messages through.
		/// </summary>
		public Prism.Events.IEventAggregator EventAggregator { get; set; }

		/// <summary>
		/// Whether a sheet with record sections shows one record at a time.
		/// </summary>
		public virtual bool IsRecordBased
		{
			get { return false; }
		}

		/// <summary>
		/// A click on a check box cell commits the new value at once.
		/// </summary>
		public bool CommitCheckBoxChangesImmediately { get; set; }

		/// <summary>
		/// The cell editor shows the cell's formula rather than its value.
		/// </summary>
		public bool ShowFormulaInCellEditor { get; set; }

		/// <summary>
		/// While set, a committed edit does not recalculate the formset.
		/// </summary>
		public bool LockEditUpdates { get; set; }

		public void SetGlobalName(string identifier, IUniformId uniformId)
		{
			_calcModelAdaptor.SetGlobalName(identifier, uniformId);
		}

		/// <summary>
		/// Redraws a cell whose value an edit has just changed.
		/// </summary>
		public void InvalidateCell(ICell cell, RuntimeValue newValue)
		{
			if (_controller != null)
				_controller.CellValueUpdated(cell, newValue);
		}

		public void HandleHideRowOrColBinding(IUniformId uniformId, MatrixAxis axis, BindingAction action)
		{
			if (_controller != null)
				_controller.HandleRowColVisibility(uniformId, axis, action);
		}

		/// <summary>
		/// Turns a point of the sheet control into a point of the scrolled sheet.
		/// </summary>
		public Point NormalizeToScrollPosition(Point pt)
		{
			return new Point(pt.X + HorizontalScrollBar.Value, pt.Y + VerticalScrollBar.Value);
		}

		/// <summary>
		/// Where the active cell is on the sheet, in device pixels; empty with no active cell.
		/// </summary>
		public RectInt GetActiveCellLocation()
		{
			var range = Selection.ActiveCell as SelectedRangeViewModel;
			if (range != null)
				return range.Position;
			var positioned = Selection.ActiveCell as SelectedPositionedCellViewModel;
			if (positioned != null)
				return positioned.Position;
			return RectInt.Empty;
		}

		/// <summary>
		/// The view position of the active cell: the head of the active range or the positioned
		/// cell's sheet id.
		/// </summary>
		public ViewPosId ActiveViewPosition
		{
			get
			{
				var range = Selection.ActiveCell as SelectedRangeViewModel;
				if (range != null)
					return range.HeadCellViewPosId();
				var positioned = Selection.ActiveCell as SelectedPositionedCellViewModel;
				if (positioned != null && positioned.Cell != null)
					return positioned.Cell.SheetUniqueId;
				return default(ViewPosId);
			}
		}

		/// <summary>
		/// Moves the sheet to the form's start cell when the sheet opens.
		/// </summary>
		public IStartCellProcessor StartCellProcessor { get; set; }

		#region Hit testing

		/// <summary>
		/// Finds the cell under a point of the sheet control: a positioned cell when one covers the
		/// point, otherwise the spreadsheet cell (its merged range in range). Returns null with an
		/// invalid range when the point is off the cells.
		/// </summary>
		public ICellPresentation HitTestCell(Point pt, out MatrixPos matrixPos, out MatrixRange matrixRange)
		{
			matrixPos = MatrixPos.InvalidCell;
			matrixRange = MatrixRange.InvalidRange;
			if (SheetLayout == null)
				return null;

			var devicePoint = new PointInt((int)pt.X, (int)pt.Y);
			foreach (var positioned in _presentation.PositionedCells)
			{
				if (SheetLayout.ViewportMapping.ToDevice(positioned.Position).Contains(devicePoint))
					return positioned;
			}

			matrixPos = SheetLayout.ScreenPosToMatrixPos(devicePoint);
			if (matrixPos.Invalid)
				return null;

			bool isMerged;
			matrixRange = SheetLayout.GetMergedRange(matrixPos, out isMerged);
			return SheetLayout.GetMatrixCellPresentationFromViewPos(matrixRange.Cell1);
		}

		#endregion

		#region Selection and the active cell

		public SelectionViewModel Selection { get; private set; }

		/// <summary>
		/// The range under the resting mouse (a cell's note shown on hover), kept apart from the
		/// user's selection; its changes are not vetoed by the sheet.
		/// </summary>
		public SelectionViewModel MouseHoverSelection { get; private set; }

		/// <summary>
		/// The rule that colours this sheet's cells; the program's form view manager sets it when it
		/// builds the sheet.
		/// </summary>
		public Sollavo.Runtime.UI.ViewModel.Sheet.Elements.CellDecoration.ICellColorRule CellColorRule { get; set; }

		public IActiveCellViewModel ActiveCellView
		{
			get { return _activeCellView; }
		}

		public IObservable<IActiveCellViewModel> ActiveCellViewChanged
		{
			get { return _activeCellViewChanged; }
		}

		/// <summary>
		/// The presentation of the active cell: the positioned cell, or the spreadsheet cell at the
		/// head of the active range.
		/// </summary>
		public ICellPresentation SelectedCellPresentation
		{
			get
			{
				var active = Selection.ActiveCell;
				var positioned = active as SelectedPositionedCellViewModel;
				if (positioned != null)
					return positioned.Cell;
				var range = active as SelectedRangeViewModel;
				if (range != null && SheetLayout != null)
					return (ICellPresentation)SheetLayout.GetMatrixCellPresentationFromViewPos(range.Range.Cell1)
						?? GetTrampolineCellPresentation(range.Range.Cell1);
				return null;
			}
		}

		/// <summary>
		/// The presentation to show for a cell that has none yet; null when such cells are not
		/// shown.
		/// </summary>
		protected virtual ICellPresentation GetTrampolineCellPresentation(MatrixPos pos)
		{
			return null;
		}

		/// <summary>
		/// The model cell that the active cell's presentation is bound to.
		/// </summary>
		public ICell SelectedActiveModelCell
		{
			get
			{
				var presentation = SelectedCellPresentation;
				if (presentation == null || presentation.BoundCellId == null)
					return null;
				ICell cell;
				_calcModelAdaptor.ResolveActiveModelCell(presentation.BoundCellId, out cell);
				return cell;
			}
		}

		/// <summary>
		/// The runtime element shown in the active cell, which for a cell inside an expanded
		/// section is the element of the active record.
		/// </summary>
		public IRuntimeElement SelectedActiveModelElement
		{
			get
			{
				var cell = SelectedActiveModelCell;
				return cell == null ? null : _calcModelAdaptor.ResolveEffectiveElement(cell);
			}
		}

		/// <summary>
		/// Asks whether the selection may change now: an edit in progress is committed first, and a
		/// commit that fails keeps the selection.
		/// </summary>
		public virtual bool BeginSelectionChange()
		{
			_cellElementChanging.OnNext(ActiveCellElement);
			if (_editingState == EditingState.Editing)
				return CommitEdit();
			if (_editingState == EditingState.Created)
				CancelEdit();
			return true;
		}

		protected virtual void OnSelectionChanged()
		{
			OnPropertyChanged("SelectedCellPresentation");
			_activeCellViewChanged.OnNext(_activeCellView);
			ActiveCellChanged();
		}

		public bool SetActiveCellView(ViewPosId sheetElement, bool scrollIntoView = true, bool doNotFocus = false)
		{
			if (_controller == null)
				return false;

			var positioned = _controller.ToPositionedPos(sheetElement);
			bool selected;
			if (positioned != null)
			{
				selected = Selection.AddSelection(positioned, true);
			}
			else
			{
				var pos = _controller.ToViewMatrixPos(sheetElement);
				bool isMerged;
				var range = _controller.GetMergedRange(pos, out isMerged);
				selected = Selection.SetSelection(range);
				if (selected && scrollIntoView)
					ScrollIntoView(range);
			}

			if (selected && !doNotFocus)
				WantsFocus = true;
			return selected;
		}

		public IUniformId GetNextViewLocation(NextViewLocationFlags flags, IUniformId priorLocation)
		{
			if (_controller == null)
				return null;
			var prior = priorLocation == null ? default(ViewPosId) : ToViewPosId(priorLocation);
			var next = _controller.GetNextViewPosId(flags, prior);
			return UniformId == null ? null : UniformId.CreateChildId(FormsetUniformIdAxis.ElementView, next);
		}

		public IEnumerable<IUniformId> GetViewLocations(IUniformId element)
		{
			if (_controller == null)
				return Enumerable.Empty<IUniformId>();
			return _controller.GetPresentationLocationsForElement(ViewContext, element);
		}

		public IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags)
		{
			return GetViewLocations(element).FirstOrDefault();
		}

		public bool SetActiveViewLocation(IUniformId location, bool doNotFocus = false)
		{
			if (location.IsDeepLink())
				return RaiseDeepLinkSetActiveCellView(location);
			if (!IsLocationOnSheet(location))
				return false;
			return SetActiveCellView(ToViewPosId(location), true, doNotFocus);
		}

		public bool IsLocationOnSheet(IUniformId location)
		{
			return location != null && UniformId != null && location.Parent != null && location.Parent.Equals(UniformId)
				&& location.Segment.Value is ViewPosId;
		}

		private static ViewPosId ToViewPosId(IUniformId location)
		{
			var value = location.Segment.Value;
			return value is ViewPosId ? (ViewPosId)value : default(ViewPosId);
		}

		public ICell ResolveBackingCell(UniformId id)
		{
			ICell cell;
			_calcModelAdaptor.ResolveBackingCell(id, out cell);
			return cell;
		}

		/// <summary>
		/// Clears the override on the active cell so it shows its calculated value again.
		/// </summary>
		public void ClearActiveCellViewOverride()
		{
			var element = SelectedActiveModelElement;
			if (element != null && element.IsOverridden)
			{
				element.Value = element.CalculatedValue;
				EditsOccurred = true;
				_cellElementOverrideChanging.OnNext(ActiveCellElement);
			}
		}

		/// <summary>
		/// Whether tab navigation may stop on the cell: it must be unlocked and shown.
		/// </summary>
		public virtual bool CellCanBeTabbedInto(IMatrixCellPresentation cell)
		{
			return cell.LockState != CellPresentationLockState.Locked && IsMatrixPosVisibile(cell.CellPosition);
		}

		#endregion

		#region Editing

		public EditingState EditingState
		{
			get { return _editingState; }
			private set
			{
				if (_editingState == value)
					return;
				_editingState = value;
				OnPropertyChanged("EditingState");
			}
		}

		/// <summary>
		/// The editor of the active cell while it is being edited, otherwise null.
		/// </summary>
		public IEditControlView ActiveEditControl
		{
			get { return _activeEditControl; }
			private set
			{
				_activeEditControl = value;
				OnPropertyChanged("ActiveEditControl");
			}
		}

		public IEditControlView ActiveCellModel
		{
			get { return _activeEditControl; }
		}

		/// <summary>
		/// Set once a user edit has been made since the last save or clear.
		/// </summary>
		public bool EditsOccurred { get; set; }

		/// <summary>
		/// Set when the user explicitly entered edit mode in the cell editor (arrow keys then move
		/// the caret instead of the active cell); cleared when an edit begins or ends.
		/// </summary>
		public bool EnteredEditMode { get; set; }

		/// <summary>
		/// The text being edited, as the last editor to change it reported it.
		/// </summary>
		public string EditText { get; private set; }

		/// <summary>
		/// An editor (cell editor or formula bar) reports its text; the active cell editor is kept
		/// in step with it.
		/// </summary>
		public void ReportEditTextChanged(string text)
		{
			EditText = text;
			var control = _activeEditControl;
			if (control != null && control.Text != text)
				control.Text = text;
			OnPropertyChanged("EditText");
		}

		/// <summary>
		/// An editor reports its selection; the active cell editor takes the same selection.
		/// </summary>
		public void ReportEditTextSelectionChanged(int selectionStart, int selectionLength)
		{
			var control = _activeEditControl;
			if (control == null)
				return;
			if (control.SelectionStart != selectionStart)
				control.SelectionStart = selectionStart;
			if (control.SelectionLength != selectionLength)
				control.SelectionLength = selectionLength;
		}

		/// <summary>
		/// Opens an editor on the active cell. Locked cells and cells with no model cell cannot be
		/// edited.
		/// </summary>
		public virtual bool BeginEdit(bool makeActive = true)
		{
			if (!IsEditable)
				return false;
			if (_editingState == EditingState.Editing)
				return true;

			var presentation = SelectedCellPresentation;
			if (presentation == null)
				return false;
			var confirmation = new BeginEditConfirmationEventArgs(true, presentation.LockState, false, false);
			ObservableSubjectHost.OnNextBeginEditConfirmation(confirmation);
			if (!confirmation.IsEditAllowed)
				return false;

			ICell cell;
			bool isSubCellElement = false;
			if (presentation.BoundCellId == null)
				return false;
			_calcModelAdaptor.ResolveActiveModelCell(presentation.BoundCellId, out cell);
			if (cell == null)
				return false;

			var control = _activeEditControl ?? _services.GetViewModelElementFactory().CreateCellEditControl(this, cell, presentation, _services, isSubCellElement);
			if (control == null)
				return false;

			ActiveEditControl = control;
			EnteredEditMode = false;
			EditingState = EditingState.Created;
			if (!control.BeginEdit(makeActive))
			{
				ActiveEditControl = null;
				EditingState = EditingState.None;
				return false;
			}
			EditingState = EditingState.Editing;
			return true;
		}

		/// <summary>
		/// Writes the editor's value into the cell. A value the editor refuses keeps the edit open
		/// and returns false.
		/// </summary>
		public virtual bool CommitEdit()
		{
			_cellElementCommitEdit.OnNext(ActiveCellElement);
			var control = _activeEditControl;
			if (control == null || _editingState == EditingState.None)
				return true;

			control.PrepareForCommit();
			if (!control.CommitEdit())
				return false;

			EditsOccurred = true;
			EndEdit();
			return true;
		}

		public virtual void CancelEdit()
		{
			_cellElementCancelEdit.OnNext(ActiveCellElement);
			var control = _activeEditControl;
			if (control != null)
				control.CancelEdit();
			EndEdit();
		}

		private void EndEdit()
		{
			EnteredEditMode = false;
			ActiveEditControl = null;
			EditingState = EditingState.None;
			WantsFocus = true;
		}

		/// <summary>
		/// Zero is entered in the active cell as a hard-coded value.
		/// </summary>
		public virtual void SetHardCodedZero()
		{
			var element = SelectedActiveModelElement;
			if (element == null)
				return;
			element.Value = RuntimeValue.Create(0);
			EditsOccurred = true;
			_cellElementOverrideChanging.OnNext(ActiveCellElement);
		}

		public virtual void Recalculate()
		{
			_calcModelAdaptor.Recalculate();
		}

		public void SendDebugCommand(string cmd)
		{
			if (_controller == null)
				return;
			_controller.SendDebugCommand(cmd, ActiveViewPosition, SelectedActiveModelCell);
		}

		#endregion

		#region Focus and UI events

		public bool WantsFocus
		{
			get { return _wantsFocus; }
			set
			{
				_wantsFocus = value;
				OnPropertyChanged("WantsFocus");
			}
		}

		/// <summary>
		/// Moves the keyboard focus to the given element of this sheet.
		/// </summary>
		public void SetFocus(IFocusable focusable)
		{
			if (focusable == null)
				return;
			focusable.WantsFocus = true;
		}

		public ISheetUiEventHandler<SheetViewModel> SheetUiEventHandler { get; set; }

		/// <summary>
		/// Runs one of the sheet's own actions by name, for automated control of the sheet.
		/// </summary>
		public virtual void ProcessAutomationCommand(string command, params string[] args)
		{
			switch (command)
			{
				case "BeginEdit":
					BeginEdit();
					break;
				case "CommitEdit":
					CommitEdit();
					break;
				case "CancelEdit":
					CancelEdit();
					break;
				case "Recalculate":
					Recalculate();
					break;
				case "Refresh":
					Refresh(true);
					break;
				case "SetHardCodedZero":
					SetHardCodedZero();
					break;
				default:
					throw new NotSupportedException("Unknown sheet automation command: " + command);
			}
		}

		#endregion

		#region Evaluation

		public Variant Evaluate(string formula)
		{
			return Evaluate(formula, (INavigableByUniformId)null);
		}

		public Variant Evaluate(string formula, INavigableByUniformId context)
		{
			var evaluator = ActiveForm as IContextAwareFormulaEvaluator;
			if (evaluator == null)
				return Variant.Empty;
			return evaluator.Evaluate(formula, context ?? ViewContext);
		}

		public Variant Evaluate(string formula, IUniformIdSegment context)
		{
			var evaluator = ActiveForm as IContextAwareFormulaEvaluator;
			if (evaluator == null)
				return Variant.Empty;
			return evaluator.Evaluate(formula, context);
		}

		#endregion

		#region ISheetSectionCursorProvider

		public virtual SheetSectionCursor GetCursor(string activeRecordName)
		{
			return null;
		}

		#endregion

		#region ISheetViewModelTarget

		public CellElement CreateCellElement(ILayedOutCell layoutInfo, bool updating)
		{
			var viewPos = layoutInfo.SheetUniqueId;
			CellElement element;
			if (_cellsByViewPos.TryGetValue(viewPos, out element))
			{
				element.UpdateLayedOutCell(layoutInfo);
				return element;
			}

			element = _services.GetViewModelElementFactory().CreateCellElement(this, layoutInfo) as CellElement;
			if (element == null)
				return null;
			_cellsByViewPos[viewPos] = element;
			Elements.Add(element);
			foreach (var widget in _services.GetViewModelElementFactory().CreateWidgetElements(this, element))
			{
				Elements.Add(widget);
			}
			return element;
		}

		public TextBlockElement CreateTextBlockElement(IHasSheetUniqueId sourceObject, bool updating)
		{
			var element = new TextBlockElement(this);
			Elements.Add(element);
			return element;
		}

		public BorderElement CreateBorderElement(LayedOutBorder layoutInfo, bool updating)
		{
			var element = new BorderElement(this);
			Elements.Add(element);
			return element;
		}

		public SheetViewModelElement CreateGraphicElement(LayedOutGraphic layoutInfo, bool updating)
		{
			var element = new LineGraphicElement(this);
			Elements.Add(element);
			return element;
		}

		public WatermarkElement CreateWatermarkElement(LayedOutTextWatermark layoutInfo, bool updating)
		{
			var element = _services.GetViewModelElementFactory().CreateWatermarkElement(this, layoutInfo);
			_watermarks.Add(element);
			Elements.Add(element);
			return element;
		}

		public ButtonElement CreateButtonCellElement(LayedOutCell layoutInfo, bool updating)
		{
			var element = _services.GetViewModelElementFactory().CreateButtonElement(this, layoutInfo) as ButtonElement;
			if (element != null)
				Elements.Add(element);
			return element;
		}

		public CellGraphicElement CreateCellGraphicElement(LayedOutCell layoutInfo, bool updating)
		{
			var element = _services.GetViewModelElementFactory().CreateCellGraphicElement(this, layoutInfo);
			if (element != null)
				Elements.Add(element);
			return element;
		}

		public BarcodeElement CreateBarcodeElement(LayedOutCell layoutInfo, bool updating)
		{
			var element = _services.GetViewModelElementFactory().CreateBarcodeElement(this, layoutInfo) as BarcodeElement;
			if (element != null)
				Elements.Add(element);
			return element;
		}

		public void ActiveCellChanged()
		{
			OnPropertyChanged("ActiveCellView");
		}

		public void Reset()
		{
			if (_editingState != EditingState.None)
				CancelEdit();
			_cellsByViewPos.Clear();
			Elements.Clear();
		}

		public virtual void AfterRefresh()
		{
			RefreshScrollbars();
			RefreshNavigableCellRanges();
			Selection.UpdateLayout();
		}

		public virtual void ViewChanged()
		{
			RefreshScrollbars();
			OnPropertyChanged("ViewChanged");
		}

		public virtual void UpdateVisibleRange(IList<PositionedRow> visiblePositionedRows, IList<PositionedColumn> visiblePositionedCols)
		{
			UpdateHeaders(visiblePositionedRows, visiblePositionedCols);
		}

		public virtual void InvalidateRegion(RectInt region)
		{
			OnPropertyChanged("InvalidateCell");
		}

		private void LayoutWatermarks()
		{
			_controller.LayoutWatermarks(GetWatermarks().ToList());
		}

		/// <summary>
		/// The watermarks of the form that fall on this sheet.
		/// </summary>
		public IEnumerable<LayedOutTextWatermark> GetWatermarks()
		{
			if (_watermarkProvider == null)
				return Enumerable.Empty<LayedOutTextWatermark>();
			return _watermarkProvider.Watermarks.Where(w => w.SheetName == Name);
		}

		/// <summary>
		/// Drops the sheet's watermark elements and lays the watermarks out again from their
		/// current values.
		/// </summary>
		public void GenerateWatermark()
		{
			foreach (var watermark in _watermarks)
				Elements.Remove(watermark);
			_watermarks.Clear();
			if (_controller != null)
				LayoutWatermarks();
		}

		#endregion

		#region Activation and closing

		/// <summary>
		/// Marks the sheet active and tells the subscribers of <see cref="Activated"/>.
		/// </summary>
		public virtual void Activate()
		{
			_isActive = true;
			Activated(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called when another sheet becomes active: an edit in progress is committed.
		/// </summary>
		public virtual void IsBeingDeactivated()
		{
			if (_editingState == EditingState.Editing && !CommitEdit())
				CancelEdit();
			_isActive = false;
		}

		public IObservable<IUndoItem> UndoableActionOccured
		{
			get { return _undoableActionOccured; }
		}

		protected void OnUndoableAction(IUndoItem item)
		{
			_undoableActionOccured.OnNext(item);
		}

		public void Close()
		{
			InternalClose();
			Dispose();
		}

		public bool IsDisposed
		{
			get { return _isDisposed; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;
			_isDisposed = true;
			if (disposing)
			{
				if (_recalculatedSubscription != null)
					_recalculatedSubscription.Dispose();
				if (_controller != null)
				{
					_controller.MarkCellsUnwatched();
					_controller.Dispose();
				}
				_activeCellViewChanged.OnCompleted();
				_undoableActionOccured.OnCompleted();
				_cellElementChanging.OnCompleted();
				_cellElementCommitEdit.OnCompleted();
				_cellElementCancelEdit.OnCompleted();
				_cellElementShowValueList.OnCompleted();
				_cellElementOverrideChanging.OnCompleted();
				_cellElementLockChanging.OnCompleted();
				ObservableSubjectHost.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// State of one of the sheet's scroll bars; a change of Value is told to the sheet's
		/// listeners under the scroll bar's name.
		/// </summary>
		public class SheetScrollBar
		{
			private readonly SheetViewModel _owner;
			private readonly string _name;
			private double _value;

			internal SheetScrollBar(SheetViewModel owner, string name)
			{
				_owner = owner;
				_name = name;
			}

			public double Minimum { get; set; }
			public double Maximum { get; set; }
			public double ViewportSize { get; set; }

			public double Value
			{
				get { return _value; }
				set { SetValue(value, true); }
			}

			internal void SetValue(double value, bool notify)
			{
				if (_value == value)
					return;
				_value = value;
				if (notify)
					_owner.OnPropertyChanged(_name);
			}
		}

		#region Navigation and commands

		private INavigationServices _navigationServices;
		private double _scaleX = 1.0;
		private double _scaleY = 1.0;

		/// <summary>
		/// The sheet's element navigators (tab order and the kinds its services add), made from the
		/// services on first use over the sheet's cell elements (the elements a navigation can
		/// focus) and made again once the elements change.
		/// </summary>
		public INavigationServices NavigationServices
		{
			get
			{
				if (_navigationServices == null)
				{
					var services = _services.GetNavigationServices();
					services.Initialize(Elements.OfType<CellElement>().ToList());
					_navigationServices = services;
				}
				return _navigationServices;
			}
		}

		/// <summary>
		/// Set by a navigation command just before it focuses the element it moved to, so that the
		/// focus change is known to come from navigation; focusing the element clears it.
		/// </summary>
		public bool NavigationInProgress { get; set; }

		/// <summary>
		/// Runs a sheet command with an element of this sheet as its argument, when the command
		/// accepts that element.
		/// </summary>
		public void ExecuteCommand(System.Windows.Input.ICommand command, SheetViewModelElement element)
		{
			if (command != null && command.CanExecute(element))
				command.Execute(element);
		}

		/// <summary>
		/// The horizontal scale the sheet is shown at (1 is full size).
		/// </summary>
		public double ScaleX
		{
			get { return _scaleX; }
			set
			{
				if (_scaleX == value)
					return;
				_scaleX = value;
				OnPropertyChanged("ScaleX");
			}
		}

		/// <summary>
		/// The vertical scale the sheet is shown at (1 is full size).
		/// </summary>
		public double ScaleY
		{
			get { return _scaleY; }
			set
			{
				if (_scaleY == value)
					return;
				_scaleY = value;
				OnPropertyChanged("ScaleY");
			}
		}

		#endregion

		#region Cell element notifications

		private readonly Subject<CellElement> _cellElementChanging = new Subject<CellElement>();
		private readonly Subject<CellElement> _cellElementCommitEdit = new Subject<CellElement>();
		private readonly Subject<CellElement> _cellElementCancelEdit = new Subject<CellElement>();
		private readonly Subject<CellElement> _cellElementShowValueList = new Subject<CellElement>();
		private readonly Subject<CellElement> _cellElementOverrideChanging = new Subject<CellElement>();
		private readonly Subject<CellElement> _cellElementLockChanging = new Subject<CellElement>();

		/// <summary>
		/// The active cell is about to move away from this element (null when no element was
		/// active); an in-place editor commits its pending edit.
		/// </summary>
		public IObservable<CellElement> CellElementChanging
		{
			get { return _cellElementChanging; }
		}

		/// <summary>
		/// The edit of the active cell element is being committed.
		/// </summary>
		public IObservable<CellElement> CellElementCommitEdit
		{
			get { return _cellElementCommitEdit; }
		}

		/// <summary>
		/// The edit of the active cell element is being cancelled.
		/// </summary>
		public IObservable<CellElement> CellElementCancelEdit
		{
			get { return _cellElementCancelEdit; }
		}


		/// <summary>
		/// The value list of the active cell element is asked to open.
		/// </summary>
		public IObservable<CellElement> CellElementShowValueList
		{
			get { return _cellElementShowValueList; }
		}

		/// <summary>
		/// The override of the active cell element has changed (cleared, or a hard-coded zero
		/// entered); an editor shows the element again.
		/// </summary>
		public IObservable<CellElement> CellElementOverrideChanging
		{
			get { return _cellElementOverrideChanging; }
		}

		/// <summary>
		/// The lock of a cell element is changing; an editor commits its pending edit first.
		/// </summary>
		public IObservable<CellElement> CellElementLockChanging
		{
			get { return _cellElementLockChanging; }
		}

		/// <summary>
		/// The cell element at the active view position, or null when none is laid out there.
		/// </summary>
		public CellElement ActiveCellElement
		{
			get
			{
				CellElement element;
				return _cellsByViewPos.TryGetValue(ActiveViewPosition, out element) ? element : null;
			}
		}

		/// <summary>
		/// Asks the editor of the active cell to open its value list.
		/// </summary>
		public void ShowCellValueList()
		{
			_cellElementShowValueList.OnNext(ActiveCellElement);
		}

		/// <summary>
		/// While set, the form's defaults are being edited: locked cells take entries too.
		/// </summary>
		public bool IsInEditDefaultsMode { get; set; }

		#endregion

		#region Freeze panes

		private GridLength _row1Height = new GridLength(0);
		private GridLength _row2Height = new GridLength(0);
		private GridLength _column1Width = new GridLength(0);
		private GridLength _column2Width = new GridLength(0);

		/// <summary>
		/// The number of rows at the top of the sheet that stay in place while the sheet scrolls.
		/// </summary>
		public int FrozenRows { get; set; }

		/// <summary>
		/// The number of columns at the left of the sheet that stay in place while the sheet
		/// scrolls.
		/// </summary>
		public int FrozenColumns { get; set; }

		public bool HasFreezePanes
		{
			get { return FrozenRows > 0 || FrozenColumns > 0; }
		}

		/// <summary>
		/// Height in pixels of the frozen rows (pane 1 and 2).
		/// </summary>
		public GridLength Row1Height
		{
			get { return _row1Height; }
		}

		/// <summary>
		/// Height in pixels of the rows below the frozen rows, up to the sheet's limit (pane 3
		/// and 4).
		/// </summary>
		public GridLength Row2Height
		{
			get { return _row2Height; }
		}

		/// <summary>
		/// Width in pixels of the frozen columns (pane 1 and 3).
		/// </summary>
		public GridLength Column1Width
		{
			get { return _column1Width; }
		}

		/// <summary>
		/// Width in pixels of the columns right of the frozen columns, up to the sheet's limit
		/// (pane 2 and 4).
		/// </summary>
		public GridLength Column2Width
		{
			get { return _column2Width; }
		}

		/// <summary>
		/// Measures the four panes again from the current layout: the frozen rows and columns,
		/// and the rest of the sheet up to its limit as the expanded sections stretch it.
		/// </summary>
		public void RefreshFreezePanes()
		{
			if (SheetLayout == null)
				return;

			var limit = SheetLayout.ExpandPrintArea(_presentation.SheetLimit);
			var whole = SheetLayout.MatrixRangeToModelDimensions(new MatrixRange(1, 1, Math.Max(limit.Row2, 1), Math.Max(limit.Column2, 1)));
			var totalWidth = SheetLayout.HorizontalScale.PixelsAtDpiToPixels(whole.Width.WpfUnits, 96);
			var totalHeight = SheetLayout.VerticalScale.PixelsAtDpiToPixels(whole.Height.WpfUnits, 96);

			double frozenWidth = 0;
			double frozenHeight = 0;
			if (FrozenColumns > 0)
			{
				var columns = SheetLayout.MatrixRangeToModelDimensions(new MatrixRange(1, 1, 1, FrozenColumns));
				frozenWidth = SheetLayout.HorizontalScale.PixelsAtDpiToPixels(columns.Width.WpfUnits, 96);
			}
			if (FrozenRows > 0)
			{
				var rows = SheetLayout.MatrixRangeToModelDimensions(new MatrixRange(1, 1, FrozenRows, 1));
				frozenHeight = SheetLayout.VerticalScale.PixelsAtDpiToPixels(rows.Height.WpfUnits, 96);
			}

			SetPaneSize(ref _column1Width, frozenWidth, "Column1Width");
			SetPaneSize(ref _column2Width, Math.Max(totalWidth - frozenWidth, 0), "Column2Width");
			SetPaneSize(ref _row1Height, frozenHeight, "Row1Height");
			SetPaneSize(ref _row2Height, Math.Max(totalHeight - frozenHeight, 0), "Row2Height");
		}

		private void SetPaneSize(ref GridLength field, double pixels, string propertyName)
		{
			if (field.Value == pixels)
				return;
			field = new GridLength(pixels);
			OnPropertyChanged(propertyName);
		}

		#endregion

		#region Canvas support

		private readonly List<HeaderViewModel> _rowHeaders = new List<HeaderViewModel>();
		private readonly List<HeaderViewModel> _columnHeaders = new List<HeaderViewModel>();

		/// <summary>
		/// Sizes the sheet's viewport to the control that shows it; the layout's change lays the
		/// sheet out again (through the controller).
		/// </summary>
		public void Resize(int width, int height)
		{
			if (SheetLayout == null)
				return;
			SheetLayout.Resize(width, height);
		}

		/// <summary>
		/// Lays out a cell's text as lines of chunks on the sheet.
		/// </summary>
		public LayedOutTextBlock LayoutTextBlock(ILayedOutText text, bool useTextBaseline)
		{
			return _controller == null ? null : _controller.LayoutTextBlock(text, useTextBaseline);
		}

		/// <summary>
		/// Set when the sheet scrolls by moving its own viewport; clear when the control that
		/// shows it scrolls (a scroll viewer around the canvas).
		/// </summary>
		public bool HandleScrolling { get; set; }

		/// <summary>
		/// The headers of the rows laid out at the last refresh.
		/// </summary>
		public IEnumerable<HeaderViewModel> RowHeaders
		{
			get { return _rowHeaders; }
		}

		/// <summary>
		/// The headers of the columns laid out at the last refresh.
		/// </summary>
		public IEnumerable<HeaderViewModel> ColumnHeaders
		{
			get { return _columnHeaders; }
		}

		/// <summary>
		/// Builds the row and column headers from the rows and columns the layout has placed.
		/// </summary>
		private void UpdateHeaders(IList<PositionedRow> rows, IList<PositionedColumn> columns)
		{
			_rowHeaders.Clear();
			_columnHeaders.Clear();
			var viewport = SheetLayout == null ? RectInt.Empty : SheetLayout.ViewportMapping.DeviceViewport;
			if (rows != null)
			{
				foreach (var row in rows)
				{
					_rowHeaders.Add(new HeaderViewModel
					{
						Index = row.RowNumber,
						Text = row.RowNumber.ToString(),
						Left = 0,
						Top = row.StartDoublePixel,
						Width = viewport.Width,
						Height = row.IsVisible ? row.DoublePixelHeight : 0
					});
				}
			}
			if (columns != null)
			{
				foreach (var column in columns)
				{
					_columnHeaders.Add(new HeaderViewModel
					{
						Index = column.ColumnNumber,
						Text = MatrixReferenceParser.ColNumToString(column.ColumnNumber),
						Left = column.StartDoublePixel,
						Top = 0,
						Width = column.IsVisible ? column.DoublePixelWidth : 0,
						Height = viewport.Height
					});
				}
			}
		}

		public IEnumerable<TextBlockElement> TextBlocks
		{
			get { return Elements.OfType<TextBlockElement>(); }
		}

		public IEnumerable<BorderElement> Borders
		{
			get { return Elements.OfType<BorderElement>(); }
		}

		public IEnumerable<LineGraphicElement> LineGraphics
		{
			get { return Elements.OfType<LineGraphicElement>(); }
		}

		public IEnumerable<IImageElement> Images
		{
			get { return Elements.OfType<IImageElement>(); }
		}

		/// <summary>
		/// The colour behind the cells inside the print areas; outside them the sheet shows
		/// <see cref="OutsidePrintAreaBackground"/>.
		/// </summary>
		public Brush PrintAreaBackground { get; set; } = Brushes.White;

		/// <summary>
		/// Where on screen the sheet's content ends: each print area as the expanded sections
		/// stretch it, or the sheet's limit when it has no print area.
		/// </summary>
		public IEnumerable<RectInt> GetSheetLimits()
		{
			if (SheetLayout == null)
				yield break;
			var printAreas = _presentation.PrintAreas.Items.Select(p => p.PrintArea).ToList();
			if (printAreas.Count == 0)
				printAreas.Add(_presentation.SheetLimit);
			foreach (var area in printAreas)
				yield return SheetLayout.MatrixRangeToScreenLocation(SheetLayout.ExpandPrintArea(area));
		}

		/// <summary>
		/// The sheet's expandable sections as the layout has expanded them.
		/// </summary>
		public IEnumerable<IExpandedSection> ExpandedSections
		{
			get { return SheetLayout == null ? Enumerable.Empty<IExpandedSection>() : SheetLayout.ExpandedSections; }
		}

		/// <summary>
		/// The sheet's state for automated tests: the active cell, its value and the edit.
		/// </summary>
		public IEnumerable<KeyValuePair<string, object>> GetAutomationResults()
		{
			var element = SelectedActiveModelElement;
			yield return new KeyValuePair<string, object>("IsActive", IsActive);
			yield return new KeyValuePair<string, object>("EditingState", EditingState);
			yield return new KeyValuePair<string, object>("EditText", EditText);
			yield return new KeyValuePair<string, object>("EditsOccurred", EditsOccurred);
			yield return new KeyValuePair<string, object>("CurrentCellValue", element == null ? null : element.Value.AsString);
			yield return new KeyValuePair<string, object>("CurrentCellIsOverridden", element != null && element.IsOverridden);
		}

		#endregion

		/// <summary>
		/// The view position of a cell of the sheet's presentation, for the given record.
		/// </summary>
		public ViewPosId GetViewPosIdFromPresentationPos(MatrixPos presentationModelPos, int recordNum = 0)
		{
			return _controller.GetViewPosIdFromPresentationPos(presentationModelPos, recordNum);
		}

		/// <summary>
		/// Raised for a deep link (an array row and column, not a cell of the sheet): the control
		/// that shows the array's rows (a detail grid) shows the cell and sets Successful.
		/// </summary>
		public event EventHandler<DeepLinkSetActiveViewEventArgs<IUniformId>> DeepLinkSetActiveCellView;

		private bool RaiseDeepLinkSetActiveCellView(IUniformId location)
		{
			var args = new DeepLinkSetActiveViewEventArgs<IUniformId>(location);
			DeepLinkSetActiveCellView?.Invoke(this, args);
			return args.Successful;
		}

		/// <summary>
		/// True when the sheet's records are rows of a table (the record number picks the row);
		/// false for a plain sheet.
		/// </summary>
		public virtual bool HasRowBasedRecords
		{
			get { return false; }
		}
	}
}
