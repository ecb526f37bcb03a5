using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Model;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Validation;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// A base class for formset view models: it holds the formset, one form view model per open
    /// form, the active form and sheet views, the undo steps the sheets report, and turns the
    /// references of a cell into navigation targets.
    /// </summary>
    public abstract class FormsetViewModelBase<TFormsetView, TFormView, TSheetView> : FormsetViewModelBase, IFormsetViewModel<TFormsetView, TFormView, TSheetView>, IActiveViewModelInfoProvider
        where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
        where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
        where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
    {
        private const int DefaultMaxUndoItems = 100;

        private readonly IFormset _formset;
        private readonly IEqualityComparer<FormKey> _formKeyComparer;
        private readonly ObservableCollection<TFormView> _formViews = new ObservableCollection<TFormView>();
        private readonly Dictionary<TFormView, CompositeDisposable> _formViewSubscriptions = new Dictionary<TFormView, CompositeDisposable>();
        private readonly LinkedList<IUndoItem> _undoItems = new LinkedList<IUndoItem>();
        private readonly IDisposable _onFormRemovedSubscription;

        private readonly ISubject<IActiveCellViewModel> _activeCellViewChanged = new Subject<IActiveCellViewModel>();
        private readonly ISubject<TFormView> _activeFormViewChanged = new Subject<TFormView>();
        private readonly ISubject<TSheetView> _activeSheetViewChanged = new Subject<TSheetView>();
        private readonly ISubject<CancelEventArgs<TFormView>> _activeFormViewChanging = new Subject<CancelEventArgs<TFormView>>();
        private readonly ISubject<CancelEventArgs<TSheetView>> _activeSheetViewChanging = new Subject<CancelEventArgs<TSheetView>>();
        private readonly ISubject<TFormView> _formViewOpened = new Subject<TFormView>();
        private readonly ISubject<TFormView> _formViewClosing = new Subject<TFormView>();
        private readonly ISubject<FormKey> _formViewClosed = new Subject<FormKey>();

        private TFormView _activeFormView;
        private TSheetView _activeSheetView;
        private bool _isEditable = true;
        private int _maxUndoItems = DefaultMaxUndoItems;
        private string _name;
        private bool _disposed;

        protected FormsetViewModelBase(IFormset formset, IEqualityComparer<FormKey> formKeyComparer)
        {
            _formset = formset;
            _formKeyComparer = formKeyComparer ?? DefaultFormKeyComparer.Instance;
            AttachmentAddedSubject = new Subject<string>();
            AttachmentRemovedSubject = new Subject<string>();
            // A form removed from the formset takes its form view with it.
            _onFormRemovedSubscription = formset.FormRemoved?.Subscribe(OnFormRemoved);
        }

        #region Formset

        public IFormset Formset
        {
            get { return _formset; }
        }

        /// <summary>
        /// Defaults to the formset's name until one is set.
        /// </summary>
        public virtual string Name
        {
            get { return _name ?? _formset.Name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                _formViews.ForEach(fv => fv.IsEditable = _isEditable);
                OnPropertyChanged("IsEditable");
            }
        }

        /// <summary>
        /// When true, SetActiveViewLocation refuses locations that are not view locations of this
        /// formset instead of looking up where the element is shown here.
        /// </summary>
        public bool IgnoreExternalJumpTo { get; set; }

        public IFormsetInspector Inspector { get; set; }

        /// <summary>
        /// No custom rules: the validation engine uses the runtime's built-in rules.
        /// </summary>
        public virtual IValidationRuleProvider ValidationRuleProvider
        {
            get { return Calculation.Validation.ValidationRuleProvider.Empty; }
        }

        /// <summary>
        /// True from the moment the formset announces that it closes.
        /// </summary>
        public bool FormsetIsClosing { get; private set; }

        #endregion Formset

        #region Form views

        public IEnumerable<TFormView> FormViews
        {
            get { return _formViews; }
        }

        public IEnumerable<IFormViewModel> FormViewModels
        {
            get { return _formViews; }
        }

        public IObservable<TFormView> FormViewOpened
        {
            get { return _formViewOpened; }
        }

        public IObservable<TFormView> FormViewClosing
        {
            get { return _formViewClosing; }
        }

        public IObservable<FormKey> FormViewClosed
        {
            get { return _formViewClosed; }
        }

        /// <summary>
        /// Opens a view for every form the formset shows that opens on its own, and makes the
        /// first one active when none is.
        /// </summary>
        public virtual void InitializeViewModel()
        {
            foreach (var form in GetFormsFromFormset(_formset).ToList())
            {
                if (AutoOpenForm(form))
                {
                    OpenFormView(form);
                }
            }

            if (_activeFormView == null)
            {
                ActiveFormView = _formViews.FirstOrDefault();
            }
        }

        /// <summary>
        /// Closes the views of forms the formset no longer shows and opens views for shown forms
        /// that open on their own and have none yet.
        /// </summary>
        public void RefreshFormViews()
        {
            var shownForms = GetFormsFromFormset(_formset).ToList();
            var shownKeys = new HashSet<FormKey>(shownForms.Select(GetFormKey), _formKeyComparer);

            foreach (var formView in _formViews.Where(fv => !shownKeys.Contains(fv.FormKey)).ToList())
            {
                CloseFormView(formView.FormKey);
            }

            foreach (var form in shownForms)
            {
                if (GetFormView(GetFormKey(form)) == null && AutoOpenForm(form))
                {
                    OpenFormView(form);
                }
            }

            if (_activeFormView == null)
            {
                ActiveFormView = _formViews.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the form's view, creating and initializing it when the form has none. The undo
        /// steps of its sheets are collected from the start.
        /// </summary>
        public TFormView OpenFormView(IForm form)
        {
            var formKey = GetFormKey(form);
            var existing = GetFormView(formKey);
            if (existing != null)
            {
                return existing;
            }

            var formView = CreateFormView(form, GetFormViewManager(formKey));
            if (formView == null)
            {
                return null;
            }

            var subscriptions = new CompositeDisposable();
            subscriptions.Add(formView.SheetViewAdded.Subscribe(sheetView => subscriptions.Add(sheetView.UndoableActionOccured.Subscribe(OnUndoableAction))));
            _formViewSubscriptions[formView] = subscriptions;

            formView.InitializeViewModel();
            formView.IsEditable = _isEditable;

            _formViews.Add(formView);
            _formViewOpened.OnNext(formView);
            return formView;
        }

        /// <summary>
        /// Closing the active form view first moves the selection to the first other form view, or
        /// to none.
        /// </summary>
        public void CloseFormView(FormKey formKey)
        {
            var formView = GetFormView(formKey);
            if (formView == null)
            {
                return;
            }

            _formViewClosing.OnNext(formView);

            if (ReferenceEquals(_activeFormView, formView))
            {
                ActiveFormView = _formViews.FirstOrDefault(fv => !ReferenceEquals(fv, formView));
            }

            formView.InternalClose();
            _formViews.Remove(formView);
            ReleaseFormViewSubscriptions(formView);
            formView.Dispose();

            _formViewClosed.OnNext(formKey);
        }

        public TFormView GetFormView(FormKey formKey)
        {
            return _formViews.FirstOrDefault(fv => _formKeyComparer.Equals(fv.FormKey, formKey));
        }

        public TFormView GetFormViewFromViewLocation(IUniformId location)
        {
            var id = location == null ? null : location.GetParentId(FormsetUniformIdAxis.FormView);
            return id == null ? null : GetFormView(id.Segment.GetValue<FormKey>());
        }

        public TSheetView GetSheetViewFromViewLocation(IUniformId location)
        {
            var formView = GetFormViewFromViewLocation(location);
            return formView == null ? null : formView.GetSheetViewFromViewLocation(location);
        }

        #endregion Form views

        #region Active views

        /// <summary>
        /// The previous form's sheet is hidden, the new form records itself as the active form
        /// (and the previous one as prior), and its own active sheet becomes the formset's.
        /// </summary>
        public TFormView ActiveFormView
        {
            get { return _activeFormView; }
            set
            {
                if (ReferenceEquals(value, _activeFormView))
                {
                    return;
                }

                if (OnActiveFormViewChanging(value).Cancel)
                {
                    return;
                }

                var previous = _activeFormView;
                if (previous != null && previous.ActiveSheetView != null)
                {
                    previous.ActiveSheetView.IsVisible = false;
                }

                _activeFormView = value;
                if (value != null)
                {
                    value.SetActiveFormInformation(value.FormKey);
                    if (previous != null)
                    {
                        value.SetPriorActiveInformation(previous.FormKey);
                    }

                    value.Activate();
                }

                _activeFormViewChanged.OnNext(value);
                OnPropertyChanged("ActiveFormView");

                SetActiveSheetViewCore(value == null ? null : value.ActiveSheetView);
            }
        }

        /// <summary>
        /// A sheet of another form is first made that form's active sheet; the form then becomes
        /// the active form and brings the sheet with it.
        /// </summary>
        public TSheetView ActiveSheetView
        {
            get { return _activeSheetView; }
            set
            {
                if (ReferenceEquals(value, _activeSheetView))
                {
                    return;
                }

                if (value != null && value.FormView != null && !ReferenceEquals(value.FormView, _activeFormView))
                {
                    value.FormView.ActiveSheetView = value;
                    ActiveFormView = value.FormView;
                    return;
                }

                SetActiveSheetViewCore(value);
            }
        }

        IFormViewModel IFormsetViewModel.ActiveFormView
        {
            get { return _activeFormView; }
        }

        ISheetViewModel IFormsetViewModel.ActiveSheetView
        {
            get { return _activeSheetView; }
        }

        public IObservable<TFormView> ActiveFormViewChanged
        {
            get { return _activeFormViewChanged; }
        }

        public IObservable<TSheetView> ActiveSheetViewChanged
        {
            get { return _activeSheetViewChanged; }
        }

        public IObservable<CancelEventArgs<TFormView>> ActiveFormViewChanging
        {
            get { return _activeFormViewChanging; }
        }

        public IObservable<CancelEventArgs<TSheetView>> ActiveSheetViewChanging
        {
            get { return _activeSheetViewChanging; }
        }

        public bool SetActiveFormView(FormKey form)
        {
            var formView = GetFormView(form);
            if (formView == null)
            {
                return false;
            }

            ActiveFormView = formView;
            // The setter can be cancelled, so success is read back.
            return ReferenceEquals(ActiveFormView, formView);
        }

        public IActiveCellViewModel ActiveCellView
        {
            get { return _activeSheetView == null ? null : _activeSheetView.ActiveCellView; }
        }

        public IObservable<IActiveCellViewModel> ActiveCellViewChanged
        {
            get { return _activeCellViewChanged; }
        }

        public void NotifyActiveCellViewChanged()
        {
            _activeCellViewChanged.OnNext(ActiveCellView);
            OnPropertyChanged("ActiveCellView");
        }

        /// <summary>
        /// The record of the active cell: the row record in an expanding row section, the column
        /// record in an expanding column section, 0 outside sections or without an active cell.
        /// </summary>
        public int SelectedRecordNum
        {
            get
            {
                var activeCell = ActiveCellView;
                var location = activeCell == null ? null : activeCell.ViewLocation;
                if (location == null || !(location.Segment.Value is ViewPosId))
                {
                    return 0;
                }

                var pos = (ViewPosId)location.Segment.Value;
                return pos.RowPos.Record != 0 ? pos.RowPos.Record : pos.ColPos.Record;
            }
        }

        #endregion Active views

        #region View locations

        public IEnumerable<IUniformId> GetViewLocations(IUniformId element)
        {
            return _formViews.SelectMany(fv => fv.GetViewLocations(element));
        }

        /// <summary>
        /// The view of the element's own form is asked first, then the others in order.
        /// </summary>
        public IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags)
        {
            var ownFormView = GetFormView(element.GetFormKey());
            var formViews = ownFormView == null
                ? _formViews.ToList()
                : new[] { ownFormView }.Concat(_formViews.Where(fv => !ReferenceEquals(fv, ownFormView))).ToList();
            return formViews.Select(fv => fv.GetViewLocation(element, hintFlags)).WhereNotNull().FirstOrDefault();
        }

        /// <summary>
        /// True for a location under this formset view whose form view, if it names one, is open.
        /// </summary>
        public bool IsLocationOnFormset(IUniformId location)
        {
            var formsetViewId = location == null ? null : location.GetParentId(FormsetUniformIdAxis.FormsetView);
            if (formsetViewId == null || !formsetViewId.Segment.GetValue<Guid>().Equals(Id))
            {
                return false;
            }

            return location.GetParentId(FormsetUniformIdAxis.FormView) == null || GetFormViewFromViewLocation(location) != null;
        }

        /// <summary>
        /// The form view holding the location navigates to it first and is made active only when it
        /// accepts it. Any other location is looked up as an element shown on this formset, unless
        /// external jumps are ignored.
        /// </summary>
        public bool SetActiveViewLocation(IUniformId location, bool doNotFocus = false)
        {
            if (location == null)
            {
                return false;
            }

            if (!IsLocationOnFormset(location))
            {
                if (IgnoreExternalJumpTo)
                {
                    return false;
                }

                var viewLocation = GetViewLocation(location, ViewLocationHints.Default);
                return viewLocation != null && IsLocationOnFormset(viewLocation) && SetActiveViewLocation(viewLocation, doNotFocus);
            }

            var formView = GetFormViewFromViewLocation(location);
            if (formView == null || !formView.SetActiveViewLocation(location, doNotFocus))
            {
                return false;
            }

            ActiveFormView = formView;
            return ReferenceEquals(ActiveFormView, formView);
        }

        #endregion View locations

        #region Navigation targets

        /// <summary>
        /// One target per reference among the cell's precedents for the navigation mode. A
        /// reference that is no cell but a name is looked up as "FORM.NAME", or as a name on the
        /// reference's own form; a form not in the formset still gives a target without a cell.
        /// </summary>
        public virtual IEnumerable<NavigationTarget> GetCellNavigationTargets(ICell cell, string navigationMode)
        {
            if (cell == null)
            {
                return Enumerable.Empty<NavigationTarget>();
            }

            return GetCellPrecedents(cell, navigationMode).Select(CreateNavigationTarget).WhereNotNull();
        }

        public bool HasCellNavigationTargets(ICell cell, string navigationMode)
        {
            return GetCellNavigationTargets(cell, navigationMode).Any();
        }

        private NavigationTarget CreateNavigationTarget(IReference reference)
        {
            var referenceId = reference == null ? null : reference.ReferenceUniformId;
            if (referenceId == null)
            {
                return null;
            }

            var name = referenceId.Segment.Value as string;
            var cell = GetCell(referenceId);
            FormKey formKey;
            if (cell != null)
            {
                formKey = GetFormKey(cell.Sheet.Form);
            }
            else
            {
                if (name == null)
                {
                    return null;
                }

                var dot = name.IndexOf('.');
                var formName = dot < 0 ? string.Empty : name.Substring(0, dot);
                var definedName = dot < 0 ? name : name.Substring(dot + 1);
                formKey = GetFormKeyFromName(referenceId, formName);
                cell = GetCell(formKey, definedName);
            }

            return new NavigationTarget
            {
                Form = formKey,
                CellId = cell == null ? null : cell.UniformId,
                SheetName = cell == null || cell.Sheet == null ? null : cell.Sheet.Name,
                Value = cell == null || cell.Value == null ? Variant.Empty : cell.Value.Variant,
                ViewLocation = cell == null ? null : GetViewLocation(cell.UniformId, ViewLocationHints.Default),
                IsJTD = name != null && name.StartsWith("JTD", StringComparison.OrdinalIgnoreCase)
            };
        }

        #endregion Navigation targets

        #region Undo

        /// <summary>
        /// Limits how many undo steps are kept; lowering it drops the oldest.
        /// </summary>
        public int MaxUndoItems
        {
            get { return _maxUndoItems; }
            set
            {
                _maxUndoItems = value;
                TrimUndoItems();
                OnPropertyChanged("MaxUndoItems");
            }
        }

        /// <summary>
        /// Set while an undo step restores a value; steps reported meanwhile are not kept.
        /// </summary>
        public bool IsUndoInProgress { get; set; }

        public bool CanUndo
        {
            get { return _undoItems.Any(IsReadyToUndo); }
        }

        /// <summary>
        /// Runs the newest step that is decided, valid and still on the formset. Decided steps
        /// passed over on the way are dropped; steps whose edit is still open stay.
        /// </summary>
        public void Undo()
        {
            var node = _undoItems.Last;
            while (node != null)
            {
                var previous = node.Previous;
                var item = node.Value;
                if (item.IsValidated)
                {
                    _undoItems.Remove(node);
                    var ready = IsReadyToUndo(item);
                    if (ready)
                    {
                        item.Execute();
                    }

                    item.Dispose();
                    if (ready)
                    {
                        break;
                    }
                }

                node = previous;
            }

            OnPropertyChanged("CanUndo");
        }

        private static bool IsReadyToUndo(IUndoItem item)
        {
            return item.IsValidated && item.IsValid && item.IsStillInFormset;
        }

        private void OnUndoableAction(IUndoItem item)
        {
            if (item == null)
            {
                return;
            }

            if (IsUndoInProgress)
            {
                item.Dispose();
                return;
            }

            _undoItems.AddLast(item);
            TrimUndoItems();
            OnPropertyChanged("CanUndo");
        }

        private void TrimUndoItems()
        {
            while (_undoItems.Count > Math.Max(_maxUndoItems, 0))
            {
                var oldest = _undoItems.First.Value;
                _undoItems.RemoveFirst();
                oldest.Dispose();
            }
        }

        #endregion Undo

        #region Events

        public IObservable<string> AttachmentAdded
        {
            get { return AttachmentAddedSubject; }
        }

        public IObservable<string> AttachmentRemoved
        {
            get { return AttachmentRemovedSubject; }
        }

        /// <summary>
        /// Derived view models forward the formset's attachment notices through these.
        /// </summary>
        protected Subject<string> AttachmentAddedSubject { get; private set; }

        protected Subject<string> AttachmentRemovedSubject { get; private set; }

        #endregion Events

        #region Formset notifications

        /// <summary>
        /// A form loaded into the formset gets a view when it opens on its own and is not hidden.
        /// </summary>
        protected virtual void OnFormAdded(IForm form)
        {
            if (form != null && AutoOpenForm(form) && !FormIsHidden(form))
            {
                OpenFormView(form);
            }
        }

        protected virtual void OnFormRemoved(FormKey formKey)
        {
            CloseFormView(formKey);
        }

        /// <summary>
        /// Marks the formset as closing, closes every form view and drops the undo steps.
        /// </summary>
        protected virtual void OnFormsetClosing(FormsetId id)
        {
            FormsetIsClosing = true;
            OnPropertyChanged("FormsetIsClosing");

            foreach (var formView in _formViews.ToList())
            {
                CloseFormView(formView.FormKey);
            }

            ClearUndoItems();
        }

        #endregion Formset notifications

        #region INavigable

        public Guid Id
        {
            get { return GetFormsetGuid(_formset); }
        }

        /// <summary>
        /// The root of the view locations: form views are its children on the FormView axis.
        /// </summary>
        public IUniformId UniformId
        {
            get { return new UniformId(null, FormsetUniformIdAxis.FormsetView, Id); }
        }

        public INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            if (segment.Axis == FormsetUniformIdAxis.FormView)
            {
                return GetFormView(segment.GetValue<FormKey>());
            }

            return null;
        }

        #endregion INavigable

        #region Abstract members

        public abstract Guid GetFormsetGuid(IFormset formset);
        public abstract FormKey GetFormKey(IForm form);
        public abstract bool AutoOpenForm(IForm form);
        public abstract IEnumerable<IForm> GetFormsFromFormset(IFormset formset);
        public abstract bool FormIsHidden(IForm form);
        public abstract TFormView CreateFormView(IForm form, IFormViewManager<TFormView> formViewManager);
        public abstract IFormViewManager<TFormView> GetFormViewManager(FormKey formKey);
        public abstract void AddForm(FormMasterId id);
        public abstract void Recalculate();
        public abstract IEnumerable<IReference> GetCellPrecedents(ICell cell, string navigationMode);
        protected abstract ICell GetCell(FormKey formKey, string definedName);
        protected abstract ICell GetCell(IUniformId cellId);
        protected abstract FormKey GetFormKeyFromName(IUniformId context, string formName);

        #endregion Abstract members

        #region Private members

        private void SetActiveSheetViewCore(TSheetView value)
        {
            if (ReferenceEquals(value, _activeSheetView))
            {
                return;
            }

            if (OnActiveSheetViewChanging(value).Cancel)
            {
                return;
            }

            var previous = _activeSheetView;
            if (previous != null)
            {
                previous.IsBeingDeactivated();
            }

            _activeSheetView = value;
            if (value != null)
            {
                value.IsVisible = true;
                if (value.FormView != null)
                {
                    // The form records the sheet too; it finds it already active and returns.
                    value.FormView.ActiveSheetView = value;
                }
            }

            _activeSheetViewChanged.OnNext(value);
            OnPropertyChanged("ActiveSheetView");
            NotifyActiveCellViewChanged();
        }

        private CancelEventArgs<TFormView> OnActiveFormViewChanging(TFormView formView)
        {
            var eArgs = new CancelEventArgs<TFormView>
            {
                Item = formView
            };
            _activeFormViewChanging.OnNext(eArgs);
            return eArgs;
        }

        private CancelEventArgs<TSheetView> OnActiveSheetViewChanging(TSheetView sheetView)
        {
            var eArgs = new CancelEventArgs<TSheetView>
            {
                Item = sheetView
            };
            _activeSheetViewChanging.OnNext(eArgs);
            return eArgs;
        }

        private void ReleaseFormViewSubscriptions(TFormView formView)
        {
            CompositeDisposable subscriptions;
            if (_formViewSubscriptions.TryGetValue(formView, out subscriptions))
            {
                subscriptions.Dispose();
                _formViewSubscriptions.Remove(formView);
            }
        }

        private void ClearUndoItems()
        {
            foreach (var item in _undoItems)
            {
                item.Dispose();
            }

            _undoItems.Clear();
        }

        #endregion Private members

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_onFormRemovedSubscription != null)
                {
                    _onFormRemovedSubscription.Dispose();
                }

                foreach (var subscriptions in _formViewSubscriptions.Values)
                {
                    subscriptions.Dispose();
                }

                _formViewSubscriptions.Clear();

                // Form views are disposed but not closed, so no closing or closed events are
                // raised.
                foreach (var formView in _formViews.ToList())
                {
                    formView.Dispose();
                }

                _formViews.Clear();
                _activeFormView = null;
                _activeSheetView = null;
                ClearUndoItems();
            }

            _disposed = true;
        }

        #endregion IDisposable
    }
}
