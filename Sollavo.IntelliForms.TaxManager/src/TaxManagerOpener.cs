/*
 * Opens tax forms into per-client, per-year tax manager views and closes those views again,
 * exported through MEF under its own type and three interfaces. OpenAsync turns form master ids,
 * stored forms or form descriptors into tuples of stored form, descriptor and form master id,
 * groups them by year, and hands each group to OpenFormsAsync. OpenFormsAsync enforces the
 * open-client limit, runs the opening processors, reuses or creates a view, opens the forms,
 * registers the view with the top-level region manager and runs the opened processors. Every view
 * it creates is tracked in _openedViews with a subscription to its Closed stream, which runs
 * formset-closed processors and disposes the view. CloseAllClients closes each tracked model and
 * asks once how to save when two or more have unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Infrastructure;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.TaxManager.Properties;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Microsoft.Xaml.Behaviors;

namespace Sollavo.IntelliForms.TaxManager
{
    [Export]
    [Export(typeof(IItemOpener))]
    [Export(typeof(IApplicationClosingListener))]
    [ExportMetadata("order", 1)]
    [Export(typeof(ITaxManagerViewResolver))]
    public class TaxManagerOpener : IItemOpener, IApplicationClosingListener, ITaxManagerViewResolver
    {
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        private readonly Lazy<ITopLevelRegionManager> _topLevelRegionManager;
        private readonly Lazy<ITaxManagerViewFactory> _taxManagerViewFactory;
        private readonly IEnumerable<Lazy<IClientOpenedProcessor>> _clientOpenedProcessors;
        private readonly IEnumerable<Lazy<IClientOpeningProcessor>> _clientOpeningProcessors;
        private readonly IEnumerable<Lazy<IFormsOpeningProcessor>> _openFormProcessors;
        private readonly IEnumerable<Lazy<IFormsOpenedProcessor, IDictionary<string, object>>> _formsOpenedProcessors;
        private readonly IEnumerable<Lazy<IFormsetClosedProcessor>> _formsetClosedProcessors;
        private readonly IMultiYearFormMasterRepository _formMasterRepository;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly ISafePathExecuter _safePathExecuter;
        /// <summary>
        /// Registry of views created here, each mapped to its subscription on the view model's
        /// Closed stream. Lookups by unique id, by client name and year, and by model all scan
        /// these keys in turn.
        /// </summary>
        private readonly Dictionary<TaxManagerView, IDisposable> _openedViews = new Dictionary<TaxManagerView, IDisposable>();

        [ImportingConstructor]
        public TaxManagerOpener(
                Lazy<ITopLevelRegionManager> topLevelRegionManager,
                Lazy<ITaxManagerViewFactory> taxManagerViewFactory,
                [ImportMany] IEnumerable<Lazy<IFormsOpeningProcessor>> openFormProcessors,
                [ImportMany] IEnumerable<Lazy<IFormsOpenedProcessor, IDictionary<string, object>>> formsOpenedProcessors,
                [ImportMany] IEnumerable<Lazy<IFormsetClosedProcessor>> formsetClosedProcessors,
                [ImportMany] IEnumerable<Lazy<IClientOpenedProcessor>> clientOpenedProcessors,
                [ImportMany] IEnumerable<Lazy<IClientOpeningProcessor>> clientOpeningProcessors,
                IMultiYearFormMasterRepository formMasterRepository,
                IRepositoryResolver repositoryResolver,
                ISafePathExecuter safePathExecuter)
        {
            _topLevelRegionManager = topLevelRegionManager;
            _taxManagerViewFactory = taxManagerViewFactory;
            _clientOpenedProcessors = clientOpenedProcessors;
            _clientOpeningProcessors = clientOpeningProcessors;
            _openFormProcessors = openFormProcessors;
            // Sorted once, ascending by the "order" metadata, with 0 as the fallback value.
            // Processors with orders 2, none and 1 therefore run as none, 1, 2. ToArray fixes that
            // order for every later open.
            _formsOpenedProcessors = formsOpenedProcessors.OrderBy(lazy => lazy.Metadata.GetValue("order", 0d)).ToArray();
            _formMasterRepository = formMasterRepository;
            _repositoryResolver = repositoryResolver;
            _safePathExecuter = safePathExecuter;
            _formsetClosedProcessors = formsetClosedProcessors;
        }

        private TaxManagerView GetTaxManagerViewById(Guid uniqueId)
        {
            // Returns null when no tracked view has this unique id.
            TaxManagerView view = _openedViews.Keys.FirstOrDefault(v => v.ViewModel.UniqueId == uniqueId);

            return view;
        }

        private TaxManagerView GetTaxManagerView(string clientName, int year)
        {
            // A null or empty client name never matches, so a view without a name can only be
            // found by its unique id.
            if (!String.IsNullOrEmpty(clientName))
            {
                // The name comparison ignores case, so "ACME" and "acme" for the same year resolve
                // to the same view.
                TaxManagerView view =
                        _openedViews.Keys.FirstOrDefault(
                            v => String.Equals(v.ViewModel.ClientName, clientName, StringComparison.OrdinalIgnoreCase) && v.ViewModel.Year == year);
                if (view != null) return view;
            }

            return null;
        }

        /// <summary>
        /// Returns the tracked view for this client and year, or creates one through the factory. A
        /// new view is registered in _openedViews before the client-opened processors run. Passing
        /// a null name always creates a new view, because GetTaxManagerView never matches an empty
        /// name.
        /// </summary>
        private async Task<TaxManagerView> GetOrCreateTaxManagerViewAsync(string clientName, int year)
        {
            TaxManagerView existing = GetTaxManagerView(clientName, year);
            if (existing != null) return existing;

            TaxManagerView newTaxManagerView = _taxManagerViewFactory.Value.CreateView(year);
            if (!String.IsNullOrEmpty(clientName)) newTaxManagerView.ViewModel.ClientName = clientName;

            // Collects the disposables returned by the client-opened processors below. The Closed
            // handler captures it, so they are released when the view closes.
            var openedDisposable = new CompositeDisposable();
            _openedViews.Add(newTaxManagerView, newTaxManagerView.ViewModel.Closed.Select(m => m as TaxManagerViewModel).Subscribe(model =>
            {
                // Finds the entry by reference to the closing model rather than by the view
                // captured in this closure.
                var closingView = _openedViews.FirstOrDefault(p => ReferenceEquals(p.Key.ViewModel, model));
                foreach (Lazy<IFormsetClosedProcessor> formsetClosedProcessor in _formsetClosedProcessors)
                {
                    // Each formset-closed processor is isolated, so one failure is logged and the
                    // remaining processors and the cleanup still run.
                    try
                    {
                        formsetClosedProcessor.Value.OnFormsetClosed(model.FormsetViewModel);
                    }
                    catch (Exception ex)
                    {
                        Logger.ErrorException("Error when closing the formset", ex);
                    }
                }

                // Disposal happens only when both the registry removal and the region manager
                // removal succeed. It releases the processor disposables, the view, this very
                // subscription and the model.
                if (_openedViews.Remove(closingView.Key))
                {
                    if (_topLevelRegionManager.Value.RemoveManager(closingView.Key))
                    {
                        _topLevelRegionManager.Value.SelectDefaultManager();
                        openedDisposable.Dispose();
                        closingView.Key.Dispose();
                        closingView.Value.Dispose();
                        model.Dispose();
                    }
                }
            }));

            // Processors run one after another, each awaited, and each contributes one disposable
            // to openedDisposable.
            foreach (Lazy<IClientOpenedProcessor> clientOpenedProcessor in _clientOpenedProcessors)
            {
                openedDisposable.Add(await clientOpenedProcessor.Value.ProcessAsync(newTaxManagerView.ViewModel.FormsetViewModel));
            }

            return newTaxManagerView;
        }

        #region IItemOpener Members

        /// <summary>
        /// Gets a value indicating whether this instance can open the specified elements.
        /// </summary>
        /// <param name="items">The elements.</param>
        /// <returns>
        /// true if this instance can open the specified elements; otherwise, false.
        /// </returns>
        public bool CanOpen<T>(IEnumerable<T> items)
        {
            // Decides from the type argument alone and never inspects the items. A T of
            // List<FormMasterId> passes the second test, because List<FormMasterId> is assignable
            // to IEnumerable<FormMasterId>.
            return typeof(FormMasterId).IsAssignableFrom(typeof(T))
                    || typeof(IEnumerable<FormMasterId>).IsAssignableFrom(typeof(T))
                    || typeof(IAsyncStoredForm).IsAssignableFrom(typeof(T))
                    || typeof(IEnumerable<IAsyncStoredForm>).IsAssignableFrom(typeof(T))
                    || typeof(IFormDescriptor).IsAssignableFrom(typeof(T))
                    || typeof(IEnumerable<IFormDescriptor>).IsAssignableFrom(typeof(T));
        }

        public async Task<TResult[]> OpenAsync<T, TResult>(IEnumerable<T> items, IProgress<TResult> progress, CancellationToken cancellationToken,
                params object[] parameters) where TResult : class
        {
            // The whole open runs inside the safe-path executer. Only its Result is inspected
            // afterwards, at the end of this method.
            Result<TResult[]> result = await _safePathExecuter.DoAsync(
                    async context =>
                    {
                        // The first parameter is read either as a client name or as a view's
                        // unique id. A single object cannot be both, so at most one of the two is
                        // set. The parameters array itself must not be null.
                        string clientName = parameters.Length >= 1 ? parameters[0] as string : null;
                        Guid? uniqueId = parameters.Length >= 1 && parameters[0] is Guid ? (Guid?)parameters[0] : null;

                        FormMasterId[] formMasterIds = null;
                        IAsyncStoredForm[] storedForms = null;
                        Type type = typeof(T);
                        // The first matching branch wins. A type that is assignable to several of
                        // these contracts is treated as the earliest one listed.
                        if (typeof(FormMasterId).IsAssignableFrom(type)) formMasterIds = items.OfType<FormMasterId>().ToArray();
                        else if (typeof(IEnumerable<FormMasterId>).IsAssignableFrom(type))
                                formMasterIds = items.OfType<IEnumerable<FormMasterId>>().SelectMany(s => s).ToArray();
                        else if (typeof(IAsyncStoredForm).IsAssignableFrom(type)) storedForms = items.OfType<IAsyncStoredForm>().ToArray();
                        else if (typeof(IEnumerable<IAsyncStoredForm>).IsAssignableFrom(type))
                                storedForms = items.OfType<IEnumerable<IAsyncStoredForm>>().SelectMany(s => s).ToArray();
                        else if (typeof(IFormDescriptor).IsAssignableFrom(type))
                        {
                            IFormDescriptor[] descriptors = items.OfType<IFormDescriptor>().ToArray();
                            // Descriptors are resolved to stored forms through the client's form
                            // repository. Forms that are already open are not returned and get
                            // focused instead.
                            storedForms = await HandleFormDescriptorsAsync(descriptors, clientName, context);
                        }
                        else if (typeof(IEnumerable<IFormDescriptor>).IsAssignableFrom(type))
                        {
                            IFormDescriptor[] descriptors = items.OfType<IEnumerable<IFormDescriptor>>().SelectMany(s => s).ToArray();
                            storedForms = await HandleFormDescriptorsAsync(descriptors, clientName, context);
                        }
                        else
                        {
                            // OpenException passes through the Result check below unchanged, so
                            // the caller sees this message.
                            throw new OpenException("Cannot open item of type " + type.Name, "Error");
                        }

                        // An empty input, or descriptors that were all already open, returns an
                        // empty array without touching any view.
                        if (formMasterIds.IsNullOrEmpty() && storedForms.IsNullOrEmpty())
                        {
                            return new TResult[]{};
                        }

                        IEnumerable<Tuple<IAsyncStoredForm, IFormDescriptor, FormMasterId>> formsToOpen;
                        // The process above must have made sure these are stored forms
                        formsToOpen = storedForms != null
                                ? await Task.WhenAll(
                                        storedForms.Select(
                                                async s =>
                                                {
                                                    IFormDescriptor formDescriptor = await s.LoadDescriptorAsync();
                                                    return Tuple.Create(s, formDescriptor, formDescriptor.GetValue(FormDescriptor.FormMasterKey));
                                                }))
                                : formMasterIds.Select(s => Tuple.Create<IAsyncStoredForm, IFormDescriptor, FormMasterId>(null, null, s));

                        var results = new List<TResult>();
                        // One OpenFormsAsync call per distinct year, awaited in sequence. Forms
                        // spanning two years yield a two-element result, one view per year.
                        foreach (IGrouping<int, Tuple<IAsyncStoredForm, IFormDescriptor, FormMasterId>> formsByYear in formsToOpen.GroupBy(t => t.Item3.Year))
                        {
                            results.Add(
                                    await OpenFormsAsync(formsByYear.Key, clientName, uniqueId, formsByYear.ToArray(), cancellationToken, progress));
                        }

                        return results.ToArray();
                    }, false);

            // Any failure other than OpenException or cancellation reaches the caller as a plain
            // OperationCanceledException.
            if (result.IsSuccess) return result.Value;
            if (result.Exception is OpenException || result.Exception is OperationCanceledException) throw result.Exception;
            throw new OperationCanceledException();
        }

        /// <summary>
        /// Returns null at the first missing step: no repository, no manifest server for the form's
        /// year, or no metadata repository. Otherwise it looks the descriptor up by the form's
        /// name.
        /// </summary>
        private IStoredItemDescriptor GetDescriptor(FormMasterId form)
        {
            if (_formMasterRepository == null) return null;

            IManifestServer manifestServer = _formMasterRepository.GetManifestServer(form.Year);
            if (manifestServer == null) return null;

            var formMasterMetadataRepository = manifestServer.FormMasterMetadataRepository();
            return formMasterMetadataRepository?.GetDescriptorById(form.Name);
        }

        private async Task<IAsyncStoredForm[]> HandleFormDescriptorsAsync(IEnumerable<IFormDescriptor> descriptors, string clientName,
                ISafeExecuterContext context)
        {
            // FirstAsync awaits the first client repository published by the resolver.
            IClientRepository clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
            IFormRepository formRepository = await clientRepository.Items.GetItemAsync(clientName);
            if (!clientRepository.IsConnected || formRepository == null || !formRepository.IsConnected) context.JumpToError();
            var list = new List<IAsyncStoredForm>();

            var newlyOpened = new List<Tuple<TaxManagerView, IIfFormViewModel>>();
            foreach (IFormDescriptor descriptor in descriptors)
            {
                // Starts false for each descriptor. A descriptor without a form master id is
                // always fetched from the repository.
                bool alreadyOpen = false;
                var formMasterId = descriptor.GetValue(FormDescriptor.FormMasterKey);
                if (formMasterId != null)
                {
                    TaxManagerView openedView = GetTaxManagerView(clientName, formMasterId.Year);
                    if (openedView != null)
                    {
                        FormKey formKey = descriptor.GetValue(FormDescriptor.FormKeyKey);
                        // The key combines the name from the form master id with the table name
                        // and instance id from the descriptor's own FormKey. An open form matches
                        // only when all three are equal.
                        var key = new FormKey(formMasterId.Name, formKey.OriginalTableName, formKey.InstanceId);
                        foreach (IIfFormViewModel formVm in openedView.ViewModel.Forms.OfType<IIfFormViewModel>().Where(formVm => formVm.FormKey == key))
                        {
                            // Records the open view and form that matched. The break stops after
                            // the first matching form.
                            newlyOpened.Add(Tuple.Create(openedView, formVm));
                            alreadyOpen = true;
                            break;
                        }
                    }
                }

                if (alreadyOpen) continue;

                IAsyncStoredForm storedForm = await formRepository.Items.GetItemAsync(descriptor.Id);
                list.Add(storedForm);
            }

            // Only the last match is focused. Its view becomes the selected manager, and the form
            // itself is selected only when nothing new needs to be loaded.
            if (newlyOpened.Any())
            {
                Tuple<TaxManagerView, IIfFormViewModel> model = newlyOpened.Last();
                if (list.IsEmpty()) model.Item1.ViewModel.SelectedItem = model.Item2;
                _topLevelRegionManager.Value.SelectedManager = model.Item1;
            }

            return list.ToArray();
        }

        private async Task<TResult> OpenFormsAsync<TResult>(int year, string clientName, Guid? uniqueId,
                Tuple<IAsyncStoredForm, IFormDescriptor, FormMasterId>[] toOpen, CancellationToken cancellationToken, IProgress<TResult> progress)
                where TResult : class
        {
            // At or above the limit, the open is refused only when it targets no existing view,
            // either by unique id or by client name and year. For example, with a limit of 5 and 5
            // clients open, reopening an open client proceeds, while a new client throws.
            if (_openedViews.Count >= Properties.Settings.Default.MaxOpenClientsCount)
            {
                if ((!uniqueId.HasValue || GetTaxManagerViewById(uniqueId.Value) == null) && (clientName == null || GetTaxManagerView(clientName, year) == null))
                {
                    throw new OpenException(
                            $"You have reached the maximum open clients limit of {Properties.Settings.Default.MaxOpenClientsCount}.\n\nYou will need to close a client before performing this action.",
                            "Maximum Clients Allowed");
                }
            }

            // Checked before any processor runs or any view is created.
            cancellationToken.ThrowIfCancellationRequested();

            // Holds the disposables from the client-opening processors. On success they are passed
            // to the view's SetLock, and on any exception they are disposed before rethrowing.
            var toDispose = new CompositeDisposable();
            try
            {
                // The final flag records whether the tuple carries a stored form. The metadata
                // descriptor may be null; see GetDescriptor.
                var allFormMasterIdsToAdd = toOpen.Select(
                        f => new FormManifestDescriptor(f.Item3, GetDescriptor(f.Item3), f.Item2, f.Item1 != null)).ToArray();

                // Formset stays null when no view exists yet, and the opening processors below
                // receive that null.
                TaxManagerView openedView = uniqueId.HasValue ? GetTaxManagerViewById(uniqueId.Value) : GetTaxManagerView(clientName, year);
                IFormset formset = openedView?.ViewModel.Formset;
                // Client-opening processors run only when the client and year have no view yet.
                if (openedView == null)
                {
                    foreach (Lazy<IClientOpeningProcessor> clientOpeningProcessor in _clientOpeningProcessors)
                    {
                        toDispose.Add(await clientOpeningProcessor.Value.ProcessAsync(clientName, year));
                    }
                }

                // Each processor receives the previous processor's list and may replace it.
                // Cancellation is checked after each one.
                foreach (Lazy<IFormsOpeningProcessor> formProcessor in _openFormProcessors)
                {
                    allFormMasterIdsToAdd = await formProcessor.Value.ProcessAsync(allFormMasterIdsToAdd, clientName, formset);
                    cancellationToken.ThrowIfCancellationRequested();
                }

                // An unknown unique id leads to a new view with no client name. That view can
                // later be found only by its unique id.
                TaxManagerView view = uniqueId.HasValue
                        ? GetTaxManagerViewById(uniqueId.Value) ?? await GetOrCreateTaxManagerViewAsync(null, year)
                        : await GetOrCreateTaxManagerViewAsync(clientName, year);

                IForm[] openedForms;
                // With no stored forms, the processed descriptors are opened as new forms.
                // Otherwise only stored forms whose name and year survive in the processed list
                // are opened, so a processor can drop a stored form by removing its descriptor.
                if (toOpen.Select(t => t.Item1).WhereNotNull().IsEmpty())
                {
                    openedForms = await view.ViewModel.OpenNewFormsAsync(allFormMasterIdsToAdd.ToArray());
                }
                else
                {
                    IAsyncStoredForm[] storedFormsToOpen = toOpen.Where(t => allFormMasterIdsToAdd.Any(f => f.Id.Name == t.Item3.Name && f.Id.Year == t.Item3.Year))
                            .Select(t => t.Item1).WhereNotNull().ToArray();
                    openedForms = await view.ViewModel.OpenFormsAsync(storedFormsToOpen);
                }

                _topLevelRegionManager.Value.AddManager(view);
                _topLevelRegionManager.Value.SelectedManager = view;

                // The view is reported to progress before the opened processors run. The cast
                // yields null when TResult is not a view type.
                progress?.Report(view as TResult);

                // Opened processors run in the metadata order fixed in the constructor, each
                // awaited before the next.
                foreach (Lazy<IFormsOpenedProcessor, IDictionary<string, object>> formsOpenedProcessor in _formsOpenedProcessors)
                {
                    await formsOpenedProcessor.Value.ProcessAsync(view.ViewModel.FormsetViewModel, openedForms);
                }

                if (toDispose.Any()) view.ViewModel.SetLock(toDispose);

                return view as TResult;
            }
            catch (Exception)
            {
                toDispose.Dispose();
                throw;
            }
        }

        public async Task CloseAllClients(string source)
        {
            // Snapshot taken up front, because each close removes its entry from _openedViews
            // through the Closed handler.
            var models = _openedViews.Select(v => v.Key.ViewModel).ToArray();
            // With fewer than two changed clients, no dialog is shown. Each model is closed with
            // the same arguments as the Choose branch.
            if (models.Count(v => v.HasChanges(true)) < 2)
            {
                foreach (TaxManagerViewModel model in models)
                    await model.CloseAsync(false, true, source);

                return;
            }

            Window window = WindowExtensions.GetCurrentActiveWindow(Application.Current);
            var result = SimpleMessage.ShowDialog(window, "Save All Open Clients",
                    "Changes have been made to two or more open clients which have not been saved.\n\n" +
                            "Would you like to save all open clients, save no clients or choose which clients to save?", SollavoDialogIcons.Question,
                    new Button{ Content = "_Save All", Tag = SaveType.SaveAll},
                    new Button{ Content = "Save _None", Tag = SaveType.SaveNone},
                    new Button{ Content = "C_hoose", Tag = SaveType.Choose},
                    new Button{ Content = "_Cancel", Tag = SaveType.Cancel});

            // Closing the dialog without a button yields null, which is treated as Cancel.
            SaveType res = result == null ? SaveType.Cancel : (SaveType) result.Tag;
            switch (res)
            {
                case SaveType.SaveAll:
                    foreach (TaxManagerViewModel model in models)
                        await model.CloseAsync(true, true, source, true);
                    break;
                case SaveType.SaveNone:
                    foreach (TaxManagerViewModel model in models)
                        await model.CloseAsync(true, false, source);
                    break;
                case SaveType.Choose:
                    foreach (TaxManagerViewModel model in models)
                        await model.CloseAsync(false, true, source);
                    break;
                default:
                    // Cancel stops before any model is closed and surfaces to the caller as a
                    // TaskCanceledException.
                    throw new TaskCanceledException("Saving was canceled");
            }
        }

        /// <summary>
        /// Values carried in the dialog buttons' Tag, read back when the dialog returns.
        /// </summary>
        private enum SaveType
        {
            SaveAll,
            SaveNone,
            Choose,
            Cancel
        }

        #endregion

        #region IApplicationClosingListener Members

        public Task OnApplicationClosing()
        {
            // A canceled save dialog propagates as a TaskCanceledException from this task.
            return CloseAllClients("ApplicationExit");
        }

        #endregion

        #region ITaxManagerViewResolver Members

        public TaxManagerView Resolve(TaxManagerViewModel model)
        {
            // Matches by reference to the model. Returns null once the view has been removed on
            // close.
            return _openedViews.Keys.FirstOrDefault(v => ReferenceEquals(v.ViewModel, model));
        }

        #endregion
    }
}
