/*
 * Base view model for a form that owns an ordered, observable collection of sheet view models. The
 * sheets are built from the views its view manager reports, kept sorted by each view info's
 * SortOrder and numbered from 1. Adding, closing and switching sheets are published through Rx
 * subjects so a UI can react. Changes to the active sheet are pushed up to the parent formset view
 * while this form is its active form. Navigation by uniform id first checks that a location
 * belongs to this form, then hands it to the matching sheet view or, for deep links, to sheets
 * named after the form's detail sheets for the link's array. Subclasses supply the form key, sheet
 * view creation, view contexts and auto-open rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Metadata;
using Sollavo.Core.Model;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.UI.ViewModel
{
    /// <summary>
    /// A base class for FormViewModels that contains common features of FormViewModels 
    /// of all types, from SPL-based public reporting forms to SPL-grammar-based Excel workbook forms.
    /// </summary>
    public abstract class FormViewModelBase<TFormsetView, TFormView, TSheetView> : FormViewModelBase, IFormViewModel<TFormsetView, TFormView, TSheetView>
        where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
        where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
        where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
    {
        /// <summary>
        /// Axis id of FormsetUniformIdAxis.GlobalName, compared against a cell-targeting segment in
        /// GetViewLocation; such ids carry the cell name as their value and are resolved to the
        /// cell's own uniform id.
        /// </summary>
        private const int GlobalNameAxisId = (int)FormsetDomainAxes.GlobalName;

        /// <summary>
        /// Shared "Navigation" logger, used only for trace output while SetActiveViewLocation
        /// resolves a location.
        /// </summary>
        private static readonly ILog _navLogger = LogFactory.Create("Navigation");

        /// <summary>
        /// Created once per form and exposed through SheetSectionCursorProvider.
        /// </summary>
        private readonly ISheetSectionCursorProvider _activeRecordProvider;
        private readonly IForm _form;
        private readonly IFormViewManager<TFormView> _formViewManager;
        private readonly TFormsetView _parent;
        private TSheetView _activeView;
        private bool _disposed;
        bool _isEditable = true;

        /// <summary>
        /// Fed by NotifyActiveCellViewChanged with the active sheet's active cell view, which is
        /// null when no sheet is active.
        /// </summary>
        private readonly ISubject<IActiveCellViewModel> _activeCellViewChanged = new Subject<IActiveCellViewModel>();
        private readonly ISubject<TSheetView> _activeSheetViewChanged = new Subject<TSheetView>();
        private readonly ISubject<TSheetView> _sheetViewAdded = new Subject<TSheetView>();
        /// <summary>
        /// Carries only the instance id, because by the time it fires the view model has been
        /// closed and removed.
        /// </summary>
        private readonly ISubject<Guid> _viewClosed = new Subject<Guid>();
        private readonly ISubject<TSheetView> _viewClosing = new Subject<TSheetView>();
        /// <summary>
        /// Published before the active sheet changes; a subscriber can set Cancel on the args to
        /// stop the switch in the ActiveSheetView setter.
        /// </summary>
        private readonly ISubject<CancelEventArgs<TSheetView>> _viewChanging = new Subject<CancelEventArgs<TSheetView>>();
        /// <summary>
        /// Sheet views in SortOrder order as inserted by AddSheetView; positions in this collection
        /// drive SetActiveView directions and the indices set by UpdateViewIndices.
        /// </summary>
        private readonly ObservableCollection<TSheetView> _views = new ObservableCollection<TSheetView>();
        /// <summary>
        /// Not readonly because Dispose sets it to null; after that, ActivityChanged returns null
        /// and Activate does nothing.
        /// </summary>
        private Subject<ViewActivity> _activitySubject = new Subject<ViewActivity>();

        protected FormViewModelBase(TFormsetView parent, IForm form, IFormViewManager<TFormView> formViewManager)
        {
            _activeRecordProvider = global::Sollavo.Runtime.Presentation.Layout.SheetSectionCursorProvider.Create();
            _parent = parent;
            _form = form;
            _formViewManager = formViewManager;
        }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                // Applies the value to the sheet views present at the moment of the set.
                SheetViews.ForEach(sv => sv.IsEditable = _isEditable);
            }
        }

        /// <summary>
        /// Adds a sheet view for each manager view that has no view model yet, matched on
        /// ViewInfo.Id, so a repeat call does not duplicate sheets. It then activates the first
        /// sheet, or null if there are none.
        /// </summary>
        public virtual void InitializeViewModel()
        {
            // Instantiate a view model for each view info on the form.
            foreach (var viewTmp in _formViewManager.AllViews)
            {
                var viewExists = _views.FirstOrDefault(v => v.ViewInfo.Id == viewTmp.Id) != null;
                if (!viewExists)
                {
                    AddSheetView(GetViewContextForSheet(viewTmp), viewTmp.Id);
                }
            }

            // Set the active view to the first view in the view collection.
            ActiveSheetView = SheetViews.FirstOrDefault();
        }

        /// <summary>
        /// Returns null without raising events when the subclass creates no view. Otherwise it
        /// initializes the view and inserts it before the first existing view with a greater
        /// SortOrder, so equal orders keep insertion order. For example, with orders 1, 3 and 5, a
        /// new view of order 3 lands at position 2, before 5. Indices are then renumbered and
        /// SheetViewAdded is published.
        /// </summary>
        public TSheetView AddSheetView(INavigableByUniformId viewContext, Guid viewInfoId)
        {
            var newView = CreateView(viewInfoId, viewContext, _formViewManager);
            if (newView == null)
            {
                return null;
            }

            // Initialize the new view model.
            newView.InitializeViewModel();

            var viewModelAfterNewOne = _views.FirstOrDefault(v => v.ViewInfo.SortOrder > newView.ViewInfo.SortOrder);
            if (viewModelAfterNewOne == null)
            {
                // Add at end.
                _views.Add(newView);
            }
            else
            {
                var idxOfFormViewModelAfter = _views.IndexOf(viewModelAfterNewOne);
                _views.Insert(idxOfFormViewModelAfter, newView);
            }

            UpdateViewIndices();
            _sheetViewAdded.OnNext(newView);
            return newView;
        }


        /// <summary>
        /// Unknown instance ids are ignored. The order is: publish closing while the view is still
        /// in the collection, close it internally, remove it, renumber, publish closed, and finally
        /// reactivate if the closed view was active.
        /// </summary>
        public void CloseSheetView(Guid viewInstanceId)
        {
            var viewModelToClose = _views.FirstOrDefault(v => v.ViewInstanceId.Equals(viewInstanceId));
            if (viewModelToClose != null)
            {
                // Capture this up front as the active view may be set to null as the closing event propagates a through a UI.
                var closingActiveView = _activeView != null && _activeView.ViewInstanceId == viewModelToClose.ViewInstanceId;
                _viewClosing.OnNext(viewModelToClose);
                viewModelToClose.InternalClose();
                _views.Remove(viewModelToClose);
                UpdateViewIndices();
                _viewClosed.OnNext(viewInstanceId);

                if (closingActiveView)
                {
                    // FixActiveView picks the first remaining view, or null when the form has no
                    // sheets left.
                    FixActiveView();
                }
            }
        }

        public TFormsetView FormsetView
        {
            get { return _parent; }
        }

        public IForm Form
        {
            get { return _form; }
        }

        public virtual void Close()
        {
            _parent.CloseFormView(FormKey);
        }

        public ObservableCollection<TSheetView> SheetViews
        {
            get { return _views; }
        }

        /// <summary>
        /// Reconciles view models against the manager's views. It adds a model for each listed view
        /// that CheckViewVisibility reports as available, and closes models whose view is no longer
        /// available. Models whose view info no longer appears in AllViews are not visited by this
        /// loop.
        /// </summary>
        public void RefreshSheetViews()
        {
            if (_formViewManager.AllViews != null)
            {
                foreach (var viewTmp in _formViewManager.AllViews)
                {
                    var viewModel = _views.FirstOrDefault(v => v.ViewInfo.Id == viewTmp.Id);
                    var mdViewAvailable = _formViewManager.CheckViewVisibility(viewTmp.Id);
                    if (viewModel == null && mdViewAvailable)
                    {
                        // the VM doesn't exist, but the mtdt does, add the VM
                        AddSheetView(GetViewContextForSheet(viewTmp), viewTmp.Id);
                    }
                    else if (viewModel != null && !mdViewAvailable)
                    {
                        // the mtdt no longer exists, close the associated VM
                        CloseSheetView(viewModel.ViewInstanceId);
                    }
                }
            }
            // Ensures a sheet is active whenever any remain, for example after the active one was
            // closed above.
            if (ActiveSheetView == null)
            {
                FixActiveView();
            }
        }

        public IObservable<TSheetView> SheetViewAdded
        {
            get { return _sheetViewAdded; }
        }

        public IObservable<TSheetView> SheetViewClosing
        {
            get { return _viewClosing; }
        }

        public IObservable<CancelEventArgs<TSheetView>> SheetViewChanging
        {
            get { return _viewChanging; }
        }

        public IObservable<Guid> SheetViewClosed
        {
            get { return _viewClosed; }
        }

        /// <summary>
        /// Returns null when the location has no SheetViewInstance ancestor or when no open sheet
        /// has that instance id.
        /// </summary>
        public TSheetView GetSheetViewFromViewLocation(IUniformId location)
        {
            var id = location.GetParentId(FormsetUniformIdAxis.SheetViewInstance);
            return id == null ? null : GetSheetView(id.Segment.GetValue<Guid>());
        }

        public IFormViewManager<TFormView> ViewManager
        {
            get { return _formViewManager; }
        }

        /// <summary>
        /// Moves activation by position in SheetViews relative to current, which defaults to the
        /// active sheet, without wrapping. For example, with three sheets and current at index 2,
        /// Next gives 3, which is out of range, so it returns false. It also returns false when
        /// current is not a sheet of this form.
        /// </summary>
        public bool SetActiveView(FocusNavigationDirection direction, ISimpleSheetViewModel current = null)
        {
            if (current == null)
            {
                current = ActiveSheetView;
            }

            if (current == null)
            {
                return false;
            }

            var currentIndex = SheetViews.FindIndex(x => x.ViewInstanceId == current.ViewInstanceId);
            if (currentIndex < 0)
            {
                return false;
            }

            switch (direction)
            {
                case FocusNavigationDirection.First:
                    currentIndex = 0;
                    break;

                case FocusNavigationDirection.Last:
                    currentIndex = SheetViews.Count - 1;
                    break;

                case FocusNavigationDirection.Previous:
                case FocusNavigationDirection.Left:
                    currentIndex--;
                    break;

                case FocusNavigationDirection.Next:
                case FocusNavigationDirection.Right:
                    currentIndex++;
                    break;

                default:
                    // * Don't fall back to any other plausible default because it complicates
                    // switching form views.
                    currentIndex = -1;
                    break;
            }

            if (currentIndex < 0 || currentIndex >= SheetViews.Count)
            {
                return false;
            }

            var sheetViewId = SheetViews[currentIndex].ViewInstanceId;
            return SetActiveSheetView(sheetViewId);
        }

        public TSheetView ActiveSheetView
        {
            get { return _activeView; }
            set
            {
                // Re-assigning the current view only makes it visible again; no events are raised.
                if (value == _activeView)
                {
                    if (_activeView != null && !_activeView.IsVisible)
                    {
                        _activeView.IsVisible = true;
                    }

                    return;
                }

                // If a SheetViewChanging subscriber cancels, nothing changes, including
                // visibility.
                if (OnActiveSheetViewChanging(value).Cancel)
                {
                    return;
                }

                // The outgoing sheet is hidden, but the incoming one is shown only while this form
                // is the formset's active form view.
                if (_activeView != null)
                {
                    _activeView.IsVisible = false;
                }

                _activeView = value;

                // Casting to object makes these reference comparisons, since TFormView is not
                // constrained to a class.
                if (_activeView != null && (object)FormsetView.ActiveFormView == this)
                {
                    _activeView.IsVisible = true;
                }

                _activeSheetViewChanged.OnNext(value);
                // While another form view is active, the change stays local: the formset's active
                // sheet, the property change notice and the active-cell notice are all skipped.
                // They still go out when the formset has no active form view.
                if ((object)FormsetView.ActiveFormView != null && (object)FormsetView.ActiveFormView != this)
                {
                    return;
                }

                FormsetView.ActiveSheetView = value;

                OnPropertyChanged("ActiveSheetView");
                _parent.NotifyActiveCellViewChanged();
            }
        }

        public ISheetSectionCursorProvider SheetSectionCursorProvider
        {
            get { return _activeRecordProvider; }
        }

        public IMetadata FormPresentationMetadata
        {
            get { return _formViewManager.FormPresentationMetadata; }
        }

        ISheetViewModel IFormViewModel.ActiveSheetView => _activeView;

        /// <summary>
        /// Sets the active sheet view to the one with the specified sheet view instance id.
        /// </summary>
        /// <param name="sheetViewInstanceId">The sheet view instance identifier.</param>
        public bool SetActiveSheetView(Guid sheetViewInstanceId)
        {
            var activeView = SheetViews.FirstOrDefault(fv => fv.ViewInstanceId == sheetViewInstanceId);
            if (activeView != null)
            {
                ActiveSheetView = activeView;
                // Compares the active view's Id with the requested one after the assignment, so a
                // change cancelled through SheetViewChanging can yield false.
                if (ActiveSheetView != null && ActiveSheetView.Id == activeView.Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Publishes the active sheet's active cell view and raises the ActiveCellView property
        /// change. The notice is forwarded to the parent formset only while this form is its active
        /// form view.
        /// </summary>
        public void NotifyActiveCellViewChanged()
        {
            _activeCellViewChanged.OnNext(ActiveCellView);
            OnPropertyChanged("ActiveCellView");
            if ((object)_parent.ActiveFormView == this)
            {
                _parent.NotifyActiveCellViewChanged();
            }
        }

        public IEnumerable<IUniformId> GetViewLocations(IUniformId element)
        {
            // Concatenates the locations every sheet view reports for the element, in sheet order.
            return SheetViews.SelectMany(v => v.GetViewLocations(element));
        }

        public IUniformId GetViewLocation(IUniformId element, ViewLocationHints hintFlags)
        {
            // If a cell is being targeted, resolve it to the cell's own id before drilling down.
            if (element.Segment.Axis.AxisId == GlobalNameAxisId)
            {
                // A name with no matching cell leaves the GlobalName id as it is, and it is passed
                // to the sheets unchanged.
                var cell = this.Form.GetCellByName(element.Segment.GetValue<string>());
                element = cell != null ? cell.UniformId : element;
            }

            // The first sheet in SheetViews order that returns a non-null location wins; the
            // result is null when none do.
            return SheetViews.Select(fv => fv.GetViewLocation(element, hintFlags)).WhereNotNull().FirstOrDefault();
        }

        /// <summary>
        /// A location is on this form only when the formset accepts it and the form key read from
        /// it equals this form's key.
        /// </summary>
        public bool IsLocationOnForm(IUniformId location)
        {
            if (!Parent.IsLocationOnFormset(location))
            {
                return false;
            }

            return location.GetFormFromViewLocation().Equals(Id);
        }

        /// <summary>
        /// Tries two routes in order. A location with a sheet view instance ancestor goes to that
        /// sheet, which becomes active only if it accepts the location; an unknown instance id
        /// returns false at once. Otherwise, a deep-link location activates this form in the
        /// formset and tries the sheets whose display names match the detail sheet names for the
        /// link's array.
        /// </summary>
        public bool SetActiveViewLocation(IUniformId location, bool doNotFocus= false)
        {
            if (!IsLocationOnForm(location))
            {
                return false;
            }

            _navLogger.Trace("Navigating to: {0}", location.ToCanonicalString());

            // Find the sheet view that contains the specified location and set it as the active sheet view on this form.
            var sheetLocationId = location.GetParentId(FormsetUniformIdAxis.SheetViewInstance);
            if (sheetLocationId != null)
            {
                _navLogger.Trace("Navigating to sheet: {0}", sheetLocationId.ToCanonicalString());

                var sheetView = GetSheetView(sheetLocationId.Segment.GetValue<Guid>());
                if (sheetView == null)
                {
                    _navLogger.Trace("Failed to locate view for sheet: {0}", sheetLocationId.ToCanonicalString());
                    return false;
                }

                // If the sheet rejects the location, control falls through to the deep-link check
                // instead of returning.
                if (sheetView.SetActiveViewLocation(location, doNotFocus))
                {
                    // Set the active sheet view on this form.
                    ActiveSheetView = sheetView;
                    return true;
                }
            }

            if (location.Segment.Axis == FormsetUniformIdAxis.DeepLink)
            {
                _navLogger.Trace("Attempting to follow deep link using form {0}", _form.FormKey);
                // The sheets scanned below are read from FormsetView.ActiveFormView after this
                // call, and each match is cast to TSheetView.
                FormsetView.SetActiveFormView(_form.FormKey);

                // The detail sheet name list is built an extra time only when tracing is enabled,
                // so normal navigation does not pay for it.
                if (_navLogger.IsTraceEnabled)
                {
                    _navLogger.Trace("Deep link targets array: {0}. Considering sheets: '{1}'", location.GetDeepLinkInfo().ArrayName, String.Join("','", _form.GetDetailSheetNames(location.GetDeepLinkInfo().ArrayName)));
                }

                foreach (var sheetName in _form.GetDetailSheetNames(location.GetDeepLinkInfo().ArrayName))
                {
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        foreach (var sheet in this.FormsetView.ActiveFormView.GetSheetViews().OfType<ISheetViewModel>())
                        {
                            // Only the first sheet whose display name matches is tried for each
                            // detail sheet name; if it rejects the location, the break moves on to
                            // the next name. That sheet remains active unless a later candidate
                            // succeeds.
                            if (sheet.ViewInfo.DisplayName == sheetName)
                            {
                                this.ActiveSheetView = (TSheetView)sheet;
                                if (ActiveSheetView.SetActiveViewLocation(location, doNotFocus))
                                {
                                    return true;
                                }

                                _navLogger.Trace("Discarding sheet, {0}, as deep link candidate", sheetName);
                                break;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public IObservable<TSheetView> ActiveSheetViewChanged
        {
            get { return _activeSheetViewChanged; }
        }

        public virtual bool IsInternal
        {
            get { return false; }
        }

        /// <summary>
        /// Null when no sheet is active; otherwise the active sheet's own active cell view.
        /// </summary>
        public IActiveCellViewModel ActiveCellView
        {
            get
            {
                if (ActiveSheetView == null)
                {
                    return null;
                }

                return ActiveSheetView.ActiveCellView;
            }
        }

        public IObservable<IActiveCellViewModel> ActiveCellViewChanged
        {
            get { return _activeCellViewChanged; }
        }

        #region IHasUid Members

        public IUniformId UniformId
        {
            // Built anew on each read as a FormView-axis child of the formset's id, keyed by
            // FormKey.
            get { return _parent.UniformId.CreateChildId(FormsetUniformIdAxis.FormView, Id); }
        }

        #endregion IHasUid Members

        #region INavigable Members

        public INavigableByUniformId ParentNavigator => _parent;

        public IHasUniformId GetChild(IUniformIdSegment segment)
        {
            // Lookup of children by segment is not supported at form level, and every call throws.
            throw new NotSupportedException();
        }

        #endregion INavigable Members

        #region IIdentifiable Members

        public FormKey Id => FormKey;

        #endregion IIdentifiable Members

        public IFormsetViewModel<TFormsetView, TFormView, TSheetView> Parent => _parent;

        #region Private Members

        /// <summary>
        /// Subject delivery is synchronous, so subscribers can set Cancel on the args before they
        /// are returned to the setter.
        /// </summary>
        private CancelEventArgs<TSheetView> OnActiveSheetViewChanging(TSheetView activeSheetView)
        {
            var eArgs = new CancelEventArgs<TSheetView>
            {
                Item = activeSheetView
            };
            _viewChanging.OnNext(eArgs); 
            return eArgs;
        }

        /// <summary>
        /// Opens a sheet for a new view context only when the subclass's AutoOpenView says so, and
        /// only if no sheet for the returned view info id is already open.
        /// </summary>
        public void OnViewContextAdded(INavigableByUniformId viewContext)
        {
            Guid viewInfoId;
            var shouldAutoOpen = AutoOpenView(viewContext, _formViewManager, out viewInfoId);
            if (shouldAutoOpen)
            {
                // Check if the new context is capable of loading new sheets to the form.
                // If so, add sheets for any new context.
                var viewExists = _views.FirstOrDefault(v => v.ViewInfo.Id == viewInfoId) != null;
                if (!viewExists)
                {
                    AddSheetView(viewContext, viewInfoId);
                }
            }
        }

        public void OnViewContextClosed(IUniformId viewContextId)
        {
            // If a sheet has been loaded from this view context, close it.
            foreach (var svmToClose in _views.Where(v => v.ViewContext.UniformId.IsEqualTo(viewContextId)).Select(vv => vv.ViewInstanceId).ToList())
            {
                CloseSheetView(svmToClose);
            }
        }

        /// <summary>
        /// Numbers sheets from 1 in collection order, so three sheets get 1, 2 and 3. It runs after
        /// each insert and removal.
        /// </summary>
        private void UpdateViewIndices()
        {
            foreach (var v in _views.WithIndex(1))
            {
                v.Value.SetIndex(v.Key);
            }
        }

        private void FixActiveView()
        {
            ActiveSheetView = _views.FirstOrDefault();
        }

        /// <summary>
        /// Closes each sheet through CloseSheetView, so closing and closed events fire for every
        /// one. The ids are snapshotted first because the collection shrinks during the loop.
        /// </summary>
        public virtual void InternalClose()
        {
            foreach (var svm in _views.Select(vv => vv.ViewInstanceId).ToList())
            {
                CloseSheetView(svm);
            }
        }

        public TSheetView GetSheetView(Guid viewInstanceId)
        {
            return _views.FirstOrDefault(sv => sv.ViewInstanceId == viewInstanceId);
        }

        //abstract methods
        protected abstract INavigableByUniformId GetViewContextForSheet(ISheetViewInfo view);
        public abstract FormKey FormKey { get; }
        protected abstract bool AutoOpenView(INavigableByUniformId viewContext, IFormViewManager<TFormView> formViewManager, out Guid viewId);
        protected abstract TSheetView CreateView(Guid viewInfoId, INavigableByUniformId viewContext, IFormViewManager<TFormView> formViewManager);
        protected abstract IEnumerable<INavigableByUniformId> GetAllViewContexts(IForm form);

        #endregion Private Members

        #region Implementation of IFormViewModel Members

        /// <summary>
        /// Sets the information about the currently-active form for later access.
        /// </summary>
        /// <param name="activeForm">Active form type</param>
        public void SetActiveFormInformation(FormKey activeForm)
        {
            _formViewManager.SetActiveFormInformation(activeForm);
        }

        /// <summary>
        /// Sets the information about the prior active form for later access.
        /// </summary>
        /// <param name="priorActiveForm">Prior active form type</param>
        public void SetPriorActiveInformation(FormKey priorActiveForm)
        {
            _formViewManager.SetPriorActiveInformation(priorActiveForm);
        }

        #endregion Implementation of IFormViewModel Members

        #region Implementation of IViewModelInfo

        /// <summary>
        /// Gets the sheet views.
        /// </summary>
        public IEnumerable<ISheetViewModel> GetSheetViews()
        {
            return _views.OfType<ISheetViewModel>();
        }

        /// <summary>
        /// Gets the names of all the sheet views.
        /// </summary>
        /// <param name="includeHidden">
        /// If true, hidden sheets are included.
        /// If false, only visible sheets are included.
        /// </param>
        /// <returns>An enumerable collection of sheet view names.</returns>
        public IEnumerable<string> GetSheetNames(bool includeHidden = false)
        {
            // With includeHidden set, names come from every view info the manager lists, open or
            // not; otherwise they come from the presentations of open sheet views only.
            return includeHidden
                       ? _formViewManager.AllViews.Select(x => x.SheetPresentation.Name)
                       : SheetViews.Select(x => x.Presentation.Name);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls do nothing. On the managed path it disposes
        /// every sheet view, then sends Disposing to activity subscribers before disposing the
        /// subject and clearing it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_views != null)
                {
                    _views.ForEach(v => v.Dispose());
                }

                if (_activitySubject != null)
                {
                    _activitySubject.OnNext(ViewActivity.Disposing);
                    _activitySubject.Dispose();
                    _activitySubject = null;
                }
            }

            _disposed = true;
        }

        #endregion

        #region Implementation of IActivityAware

        public IObservable<ViewActivity> ActivityChanged
        {
            // Returns null once the form view has been disposed.
            get { return _activitySubject; }
        }

        public void Activate()
        {
            // Does nothing after disposal, since the subject has been cleared.
            if (_activitySubject != null)
            {
                _activitySubject.OnNext(ViewActivity.Activated);
            }
        }

        #endregion
    }
}
