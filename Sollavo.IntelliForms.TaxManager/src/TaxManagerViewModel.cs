using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Infrastructure;
using Sollavo.Infrastructure.UI;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Forms.Processors;
using Sollavo.IntelliForms.Forms.Storage;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.TaxManager.Processors;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Controls.Datagrid;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.Windows;
using Sollavo.Taxes.Structure.Forms.Masters;
using Unity;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// One open client's forms for one tax year: the host of the plugins exported under the
    /// "TaxManager" contract. It opens stored and new forms into its formset, saves them to the
    /// client's folder (through the forms saving processors), auto-saves, and closes the client.
    /// TaxManagerViewFactory resolves it with the year, the formset view model and the saving
    /// processors and listeners as parameter overrides; TaxManagerOpener keeps track of it.
    /// </summary>
    public class TaxManagerViewModel : BaseManagerViewModel, IOpenedClientInfo
    {
        public const string TaxManagerPluginContract = "TaxManager";

        private readonly IUnityContainer _container;
        private readonly IIfFormsetViewModel _formsetViewModel;
        private readonly IEnumerable<IFormsSavingProcessor> _formsSavingProcessors;
        private readonly IEnumerable<IClientSavedListener> _clientSavedListeners;
        private readonly IRepositoryResolver _repositoryResolver;
        private readonly IMultiYearFormMasterRepository _formMasterRepository;
        private readonly IFormPropertyResolver<TaxFormDescriptor> _formPropertyResolver;
        private readonly IPreferenceRepository _preferences;

        /// <summary>
        /// The stored file of each form that was opened from or saved to the client's folder.
        /// Forms of the formset that are not here are new.
        /// </summary>
        private readonly Dictionary<FormKey, IAsyncStoredForm> _storedForms = new Dictionary<FormKey, IAsyncStoredForm>();

        /// <summary>
        /// Stored files of deleted forms; they are removed from the folder by the next save.
        /// </summary>
        private readonly List<IAsyncStoredForm> _deletedStoredForms = new List<IAsyncStoredForm>();

        private readonly ObservableCollection<IIfFormViewModel> _forms = new ObservableCollection<IIfFormViewModel>();
        private readonly Subject<ITopLevelManagerViewModel> _closed = new Subject<ITopLevelManagerViewModel>();
        private readonly Subject<IDataGridCellModel> _recordNumberChanged = new Subject<IDataGridCellModel>();
        private readonly Subject<bool> _detailItemsRefreshRequested = new Subject<bool>();
        private readonly CompositeDisposable _subscriptions = new CompositeDisposable();
        private readonly CompositeDisposable _lock = new CompositeDisposable();

        private string _clientName;
        private string _pendingClientName;
        private bool _uiReady = true;
        private bool _isClosed;
        private int _minutesSinceSave;

        public TaxManagerViewModel(
            IUnityContainer container,
            int year,
            IIfFormsetViewModel formsetViewModel,
            IEnumerable<IFormsSavingProcessor> formsSavingProcessors,
            IEnumerable<IClientSavedListener> clientSavedListeners,
            IRepositoryResolver repositoryResolver,
            IMultiYearFormMasterRepository formMasterRepository,
            IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver,
            IPreferenceRepository preferences)
            : this(year, formsetViewModel, formsSavingProcessors, clientSavedListeners,
                repositoryResolver, formMasterRepository, formPropertyResolver, preferences, container.CreateChildContainer())
        {
        }

        /// <summary>
        /// The plugins resolve this view model, its view and IOpenedClientInfo through the host, so
        /// each client gets a child container that holds them.
        /// </summary>
        private TaxManagerViewModel(
            int year,
            IIfFormsetViewModel formsetViewModel,
            IEnumerable<IFormsSavingProcessor> formsSavingProcessors,
            IEnumerable<IClientSavedListener> clientSavedListeners,
            IRepositoryResolver repositoryResolver,
            IMultiYearFormMasterRepository formMasterRepository,
            IFormPropertyResolver<TaxFormDescriptor> formPropertyResolver,
            IPreferenceRepository preferences,
            IUnityContainer childContainer)
            : base(childContainer)
        {
            _container = childContainer;
            Year = year;
            _formsetViewModel = formsetViewModel;
            _formsSavingProcessors = formsSavingProcessors ?? Enumerable.Empty<IFormsSavingProcessor>();
            _clientSavedListeners = clientSavedListeners ?? Enumerable.Empty<IClientSavedListener>();
            _repositoryResolver = repositoryResolver;
            _formMasterRepository = formMasterRepository;
            _formPropertyResolver = formPropertyResolver;
            _preferences = preferences;
            UniqueId = Guid.NewGuid();

            _container.RegisterInstance(this);
            _container.RegisterInstance<IOpenedClientInfo>(this);
            _container.RegisterInstance<IIfFormsetViewModelWrapper>(this);

            Plugins = new ObservableCollection<IPlugin>();

            // The form tabs follow the formset's form views, ordered as the forms are ordered.
            Forms = CollectionViewSource.GetDefaultView(_forms);
            Forms.SortDescriptions.Add(new SortDescription("DisplayOrder", ListSortDirection.Ascending));
            foreach (var formView in _formsetViewModel.FormViews)
                _forms.Add(formView);
            _subscriptions.Add(_formsetViewModel.FormViewOpened.Subscribe(f =>
            {
                if (!_forms.Contains(f)) _forms.Add(f);
            }));
            _subscriptions.Add(_formsetViewModel.FormViewClosed.Subscribe(key =>
            {
                foreach (var formView in _forms.Where(f => f.FormKey == key).ToList())
                    _forms.Remove(formView);
            }));
            _subscriptions.Add(_formsetViewModel.ActiveFormViewChanged.Subscribe(f =>
            {
                OnPropertyChanged("SelectedItem");
                JumpToCommand.RaiseCanExecuteChanged();
            }));
            _subscriptions.Add(_formsetViewModel.ActiveCellViewChanged.Subscribe(c => JumpToCommand.RaiseCanExecuteChanged()));

            SaveClientCommand = new DelegateCommand<string>(SaveClientExecute);
            CloseClientCommand = new DelegateCommand<string>(CloseClientExecute);
            JumpToCommand = new DelegateCommand<string>(JumpToExecute,
                s => _formsetViewModel.ActiveSheetView != null && _formsetViewModel.ActiveSheetView.ActiveCellView != null);

            StartAutoSave();
            UpdateTitle();
        }

        #region Plugins

        /// <summary>
        /// Every plugin exported under the "TaxManager" contract; MEF fills the collection when it
        /// satisfies this view model's imports, and AttachView initializes them.
        /// </summary>
        [ImportMany(TaxManagerPluginContract, typeof(IPlugin))]
        public ObservableCollection<IPlugin> Plugins { get; private set; }

        /// <summary>
        /// Called by the view once it is built: the view joins the container under its own type
        /// (TaxManagerView), so plugins can resolve it, and the plugins are initialized with this
        /// view model as their host.
        /// </summary>
        internal void AttachView(ITopLevelManager view)
        {
            _container.RegisterInstance(view.GetType(), view);
            InitializePlugins(this, Plugins);
        }

        #endregion

        #region ITopLevelManagerViewModel

        public override string HelpKeyword => "TaxManager";

        public override bool CanClose => true;

        public override ICommand CloseCommand => CloseClientCommand;

        public override bool IsMenuVisible => true;

        public override bool IsToolbarVisible => true;

        public override string ContractName => TaxManagerPluginContract;

        public override string AutomationId => TaxManagerPluginContract;

        #endregion

        #region Client

        public Guid UniqueId { get; private set; }

        public int Year { get; private set; }

        /// <summary>
        /// The client's folder name; empty until a new client is saved for the first time.
        /// </summary>
        public string ClientName
        {
            get { return _clientName; }
            set
            {
                _clientName = value;
                OnPropertyChanged("ClientName");
                OnPropertyChanged("IsClientSaved");
                UpdateTitle();
            }
        }

        /// <summary>
        /// A suggested name for a client that has none yet (from an applied profile); the first
        /// save offers it.
        /// </summary>
        public string PendingClientName
        {
            get { return _pendingClientName; }
            private set
            {
                _pendingClientName = value;
                OnPropertyChanged("PendingClientName");
                UpdateTitle();
            }
        }

        /// <summary>
        /// Keeps the name as the suggestion for the first save; a client that already has a name
        /// keeps it and false is returned.
        /// </summary>
        public bool TrySetPendingClientName(string name)
        {
            if (IsClientSaved || string.IsNullOrWhiteSpace(name)) return false;
            PendingClientName = name.Trim();
            return true;
        }

        /// <summary>
        /// True once the client has a folder, that is once it has a name.
        /// </summary>
        public bool IsClientSaved => !string.IsNullOrEmpty(ClientName);

        public IIfFormsetViewModel FormsetViewModel => _formsetViewModel;

        public IFormset Formset => _formsetViewModel.Formset;

        /// <summary>
        /// False while a save that may close the client is running; the view disables input then.
        /// </summary>
        public bool UiReady
        {
            get { return _uiReady; }
            set
            {
                _uiReady = value;
                OnPropertyChanged("UiReady");
            }
        }

        /// <summary>
        /// The preferences; a detail sheet keeps its override dialog choice there.
        /// </summary>
        internal IPreferenceRepository Preferences => _preferences;

        /// <summary>
        /// The zoom the sheets start at: the Default Forms Zoom Level preference, in percent.
        /// </summary>
        internal double DefaultZoom => (_preferences != null ? _preferences.GetValue(TaxManagerMetadataKeys.DefaultFormsZoomLevelKey) : 100) / 100d;

        private void UpdateTitle()
        {
            var name = IsClientSaved ? ClientName : (string.IsNullOrEmpty(PendingClientName) ? "Untitled" : PendingClientName);
            Title = $"{name} ({Year})";
        }

        /// <summary>
        /// The opening processors' disposables (the client's year lock); released when the client
        /// closes.
        /// </summary>
        public void SetLock(IDisposable clientLock)
        {
            _lock.Add(clientLock);
        }

        #endregion

        #region Forms

        /// <summary>
        /// The form tabs.
        /// </summary>
        public ICollectionView Forms { get; private set; }

        /// <summary>
        /// The selected form tab: the formset's active form view.
        /// </summary>
        public object SelectedItem
        {
            get { return _formsetViewModel.ActiveFormView; }
            set
            {
                if (value is IIfFormViewModel formView && !ReferenceEquals(formView, _formsetViewModel.ActiveFormView))
                {
                    _formsetViewModel.ActiveFormView = formView;
                }

                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// The keys of the forms that are stored in the client's folder.
        /// </summary>
        public IEnumerable<FormKey> SavedForms => _storedForms.Keys.ToList();

        /// <summary>
        /// The keys of the forms of the formset that were never saved.
        /// </summary>
        public IEnumerable<FormKey> NewForms => Formset.Forms.Select(f => f.FormKey).Where(k => !_storedForms.ContainsKey(k)).ToList();

        /// <summary>
        /// Fires with each form view the formset closes.
        /// </summary>
        public IObservable<FormKey> FormClosed => _formsetViewModel.FormViewClosed;

        /// <summary>
        /// Fires when the record shown by a detail sheet changes.
        /// </summary>
        public IObservable<IDataGridCellModel> RecordNumberChanged => _recordNumberChanged;

        internal void OnRecordNumberChanged(IDataGridCellModel model)
        {
            _recordNumberChanged.OnNext(model);
        }

        /// <summary>
        /// Asks the view to reload the rows of the detail sheet shown.
        /// </summary>
        public void RefreshDetailItems()
        {
            _detailItemsRefreshRequested.OnNext(true);
        }

        internal IObservable<bool> DetailItemsRefreshRequested => _detailItemsRefreshRequested;

        /// <summary>
        /// Adds a new form for each descriptor (its add id: the online-only placeholder for forms
        /// that are not filed on paper) and gives the forms added.
        /// </summary>
        public Task<IForm[]> OpenNewFormsAsync(params FormManifestDescriptor[] descriptors)
        {
            var forms = new List<IForm>();
            foreach (var descriptor in descriptors)
            {
                var form = Formset.AddForm(descriptor.ToAddId);
                if (form != null) forms.Add(form);
            }

            return Task.FromResult(forms.ToArray());
        }

        /// <summary>
        /// Loads each stored form into the formset, remembering its file so saving writes it back,
        /// and gives the forms loaded. A form whose key is already open is not loaded twice.
        /// </summary>
        public async Task<IForm[]> OpenFormsAsync(params IAsyncStoredForm[] storedForms)
        {
            var forms = new List<IForm>();
            foreach (var storedForm in storedForms)
            {
                if (_storedForms.Values.Any(s => s.Id == storedForm.Id)) continue;

                var descriptor = await storedForm.LoadDescriptorAsync();
                var formData = await storedForm.LoadDataAsync(Formset.Data);
                var form = Formset.AddForm(descriptor.GetValue(FormDescriptor.FormMasterKey), formData);
                if (form == null) continue;

                _storedForms[form.FormKey] = storedForm;
                form.ClearModified();
                forms.Add(form);
            }

            return forms.ToArray();
        }

        /// <summary>
        /// Takes the form out of the formset; a stored form's file is removed by the next save.
        /// </summary>
        public void DeleteForm(FormKey formKey)
        {
            var form = Formset.Forms.FirstOrDefault(f => f.FormKey == formKey);
            if (form == null) throw new InvalidOperationException($"The form {formKey} is not open.");

            if (_storedForms.TryGetValue(formKey, out var storedForm))
            {
                _storedForms.Remove(formKey);
                _deletedStoredForms.Add(storedForm);
            }

            Formset.RemoveForm(form);
        }

        /// <summary>
        /// True when a saved form was changed or deleted; with includeNewForms, also when there
        /// are forms never saved.
        /// </summary>
        public bool HasChanges(bool includeNewForms)
        {
            if (_deletedStoredForms.Any()) return true;
            if (Formset.Forms.Any(f => _storedForms.ContainsKey(f.FormKey) && f.Modified)) return true;
            return includeNewForms && NewForms.Any();
        }

        #endregion

        #region Save

        public DelegateCommand<string> SaveClientCommand { get; private set; }

        private async void SaveClientExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Save Client", "Tax Manager"))
            {
                try
                {
                    await SaveClientAsync();
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Saves the client: a client without a name is asked for one (the pending name is
        /// offered), its folder is created and its year locked; deleted forms' files are removed,
        /// new forms get a file, and the changed and new forms are written through the forms
        /// saving processors, which ask before saving forms marked complete. When the user chooses
        /// not to save those and close, the client closes unsaved. Cancelling throws
        /// <see cref="OperationCanceledException"/>. Gives false when nothing was saved.
        /// </summary>
        public async Task<bool> SaveClientAsync()
        {
            (_formsetViewModel.ActiveSheetView as SheetViewModel)?.CommitEdit();

            var isNewClient = !IsClientSaved;
            var clientName = ClientName;
            if (isNewClient)
            {
                clientName = InputDialog.ShowDialog(WindowExtensions.GetCurrentActiveWindow(Application.Current),
                    new InputDialogViewModel("Save Client", "Client name:", PendingClientName ?? string.Empty), "_Save");
                if (string.IsNullOrWhiteSpace(clientName)) throw new TaskCanceledException("Saving was canceled");
                clientName = clientName.Trim();
            }

            var clientRepository = await _repositoryResolver.ClientRepository.FirstAsync();
            var formRepository = (await clientRepository.Items.GetOrCreateItemAsync(clientName)).Item2;

            if (isNewClient)
            {
                var yearLock = formRepository.TryAcquireLock(Year.ToString(), "Open");
                if (yearLock.IsSuccess) SetLock(yearLock.Value);
                ClientName = clientName;
                PendingClientName = null;
            }

            foreach (var deleted in _deletedStoredForms.ToList())
            {
                await formRepository.Items.DeleteAsync(deleted.Id);
                _deletedStoredForms.Remove(deleted);
            }

            var uncompleted = new List<KeyValuePair<FormKey, IAsyncStoredForm>>();
            var completed = new List<KeyValuePair<FormKey, IAsyncStoredForm>>();
            foreach (var form in Formset.Forms.ToList())
            {
                if (!_storedForms.TryGetValue(form.FormKey, out var storedForm))
                {
                    storedForm = (await formRepository.Items.GetOrCreateItemAsync(Guid.NewGuid().ToString("N"))).Item2;
                    await FormsSavingProcessor.WriteNewFormAsync(storedForm, form.MasterId, form.Data);
                    _storedForms[form.FormKey] = storedForm;
                    uncompleted.Add(new KeyValuePair<FormKey, IAsyncStoredForm>(form.FormKey, storedForm));
                    continue;
                }

                if (!form.Modified) continue;

                var descriptor = await storedForm.LoadDescriptorAsync();
                var pair = new KeyValuePair<FormKey, IAsyncStoredForm>(form.FormKey, storedForm);
                if (descriptor.GetValue(FormDescriptor.IsCompleteKey)) completed.Add(pair);
                else uncompleted.Add(pair);
            }

            var saveCompleted = true;
            foreach (var processor in _formsSavingProcessors)
            {
                await processor.SaveUncompletedFormsAsync(Formset, uncompleted);
                if (completed.Any())
                    saveCompleted &= await processor.TrySaveCompletedFormsAsync(Formset, completed);
            }

            foreach (var pair in uncompleted.Concat(saveCompleted ? completed : Enumerable.Empty<KeyValuePair<FormKey, IAsyncStoredForm>>()))
            {
                Formset.Forms.FirstOrDefault(f => f.FormKey == pair.Key)?.ClearModified();
            }

            _minutesSinceSave = 0;
            foreach (var listener in _clientSavedListeners)
            {
                listener.OnClientSaved(ClientName);
            }

            if (!saveCompleted)
            {
                // Don't Save and Close: the complete forms stay as they were and the client closes.
                await CloseAsync(true, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves a saved client with changes each time the auto-save delay of the preferences has
        /// passed; the preference is read each minute, so a change applies at once.
        /// </summary>
        private void StartAutoSave()
        {
            if (_preferences == null) return;

            _subscriptions.Add(Observable.Interval(TimeSpan.FromMinutes(1))
                .ObserveOnDispatcher()
                .Subscribe(async _ =>
                {
                    var settings = _preferences.GetValue(InfrastructureMetadataKeys.AutoSaveFormsKey);
                    _minutesSinceSave++;
                    if (settings == null || !settings.IsEnabled || _minutesSinceSave < settings.DelayInMinutes) return;
                    if (_isClosed || !UiReady || !IsClientSaved || !HasChanges(true)) return;

                    try
                    {
                        await SaveClientAsync();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }));
        }

        #endregion

        #region Close

        public DelegateCommand<string> CloseClientCommand { get; private set; }

        /// <summary>
        /// Fires once, with this view model, when the client closes.
        /// </summary>
        public IObservable<ITopLevelManagerViewModel> Closed => _closed;

        private async void CloseClientExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Close Client", "Tax Manager"))
            {
                try
                {
                    await CloseAsync(false, true, source);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Closes the client. Without skipPrompt a client with changes asks whether to save them
        /// (Cancel throws <see cref="OperationCanceledException"/>); with skipPrompt, save decides.
        /// saveNewClients lets a skipped prompt also save a client never saved (it asks for a
        /// name); otherwise such a client closes unsaved.
        /// </summary>
        public async Task CloseAsync(bool skipPrompt = false, bool save = false, string source = null, bool saveNewClients = false)
        {
            if (_isClosed) return;

            var mustSave = false;
            if (!skipPrompt)
            {
                if (HasChanges(true))
                {
                    var result = SimpleMessageBox.Show($"Do you want to save the changes made to {Title}?", "Close Client",
                        SimpleMessageBoxButtons.YesNoCancel, SimpleMessageBoxIcon.Question);
                    if (result == SimpleMessageBoxResult.Cancel) throw new TaskCanceledException("Closing was canceled");
                    mustSave = result == SimpleMessageBoxResult.Yes;
                }
            }
            else
            {
                mustSave = save && HasChanges(true) && (IsClientSaved || saveNewClients);
            }

            if (mustSave)
            {
                // Saving may already close the client (Don't Save and Close).
                await SaveClientAsync();
                if (_isClosed) return;
            }

            _isClosed = true;
            _closed.OnNext(this);
            _closed.OnCompleted();
        }

        #endregion

        #region Jump To

        public DelegateCommand<string> JumpToCommand { get; private set; }

        /// <summary>
        /// Jumps from the active cell to the cell its Jump To link names; several targets are
        /// offered in the Jump To dialog.
        /// </summary>
        private void JumpToExecute(string source)
        {
            using (new MenuUsageMetric($"{source ?? "Unspecified"} - Jump To", "Tax Manager"))
            {
                var jumpTo = new JumpToTaxViewModel(_formMasterRepository, _formPropertyResolver, this);
                jumpTo.ChooseDirectNavigationTarget += OnChooseDirectNavigationTarget;
                jumpTo.JumpFromCurrentCell(source);
            }
        }

        private static void OnChooseDirectNavigationTarget(object sender, ChooseDirectNavigationTargetEventArgs e)
        {
            var viewModel = new JumpToViewModel { AvailableTargets = e.AvailableTargets, Type = e.DirectNavigationType };
            var dialog = new JumpToDialog(viewModel) { Owner = WindowExtensions.GetCurrentActiveWindow(Application.Current) };
            if (dialog.ShowDialog() == true)
            {
                e.SelectedTarget = viewModel.SelectedTarget;
            }
        }

        #endregion

        public override void Dispose()
        {
            _subscriptions.Dispose();
            _lock.Dispose();
            _recordNumberChanged.OnCompleted();
            _detailItemsRefreshRequested.OnCompleted();
            Formset.Close();
            _formsetViewModel.Dispose();
            base.Dispose();
            _container.Dispose();
        }
    }
}
