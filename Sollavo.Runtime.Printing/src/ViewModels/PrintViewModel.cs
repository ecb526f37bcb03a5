/*
 * Drives a print dialog with one tab per copy type, built from the enum's copy types plus any
 * extra provider tabs, and turns the user's choices into print jobs handed out through the Print
 * event. Each tab starts with a placeholder tree that a single background thread replaces with the
 * real printable-item tree, working through a shared queue guarded by a lock, with the selected
 * tab moved to the front. A 500 ms dispatcher timer animates the placeholder text until every tab
 * is loaded. One cancellation source is shared by the loader, RequestCancel and Dispose. Settings
 * come from a saved-copy repository, then a print-packet repository, then preference defaults.
 */
using DelegateCommandObject = Prism.Commands.DelegateCommand<object>;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Core.Preferences;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Printing.Messages;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Preferences;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Printing.Storage;

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// Combines copy-tab view models with printable-item trees and adds the loading, job-building,
    /// preference and packet dialogs on top of the base package view model.
    /// </summary>
    public class PrintViewModel : BasePackageViewModel<CopyItemViewModel, PrintableItemViewModel>, IPrintViewModel
    {
        #region Constructors
        /// <summary>
        /// Order matters: the fields, commands, lock, queue, timer and dispatcher must all be set
        /// before LoadCopyItems runs, because it reads the device list and preferences and starts
        /// the loader thread. The dispatcher captured here is used later for all UI-bound work, so
        /// the object must be built on the UI thread.
        /// </summary>
        public PrintViewModel(IEnumerable<IPrintDevice> printers,
            IPrintDevice defaultPrinter,
            Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> documentPaginatorSourceProvider,
            Func<IPrintJob, FixedDocumentSequence> preparePreview,
            IPrintContext printContext,
            Func<IPrintCopyRepository> printCopyRepositoryProvider,
            IPrintCopyRepository printPacketsCopyRepository,
            PrintPreferencesItem preferences,
            PreferenceRepository preferenceRepository,
            IPrintUiConfiguration configuration,
            Func<string, IEnumerable<PrintableItemViewModel>> printableItemsProvider = null,
            IEnumerable<ICopyItemProvider> additionalTabs = null)
        {
            Configuration = configuration;
            _preparePreview = preparePreview;
            _printContext = printContext;
            _documentPaginatorSourceProvider = documentPaginatorSourceProvider;

            // A null printer list is kept as null rather than turned into an empty collection.
            _printDevices = printers != null ? new ObservableCollection<IPrintDevice>(printers) : null;
            DefaultDevice = defaultPrinter;
            // Falls back to a provider that yields nothing, so the loader always gets a sequence
            // and each tab ends up with an empty tree.
            _printableItemsProvider = printableItemsProvider ?? (c => Enumerable.Empty<PrintableItemViewModel>());

            // The provider is called once here for the working repository and kept so
            // RestoreValues can ask for a fresh one later.
            _printCopyRepository = printCopyRepositoryProvider();
            _originalPrintCopyRepositoryProvider = printCopyRepositoryProvider;
            _printPacketsCopyRepository = printPacketsCopyRepository;

            _preferences = preferences;
            _preferenceRepository = preferenceRepository;

            ShowPrintPreferences = new DelegateCommandObject(_ => ShowPrintPreferencesDialog());
            ShowPrintTemplates = new DelegateCommandObject(_ => ShowPrintPackets());
            RestoreCommand = new DelegateCommandObject(_ => RestoreValues());
            ShowCyclingReport = new DelegateCommandObject(_ => ExecuteShowCyclingReport(), _ => CanExecuteShowCyclingReport());

            _syncCopies = new object();
            _copiesToLoad = new List<CopyItemViewModel>();
            // Half-second tick that animates the loading placeholder; it is only started together
            // with the loader thread.
            _loadTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 500) };
            _loadTimer.Tick += LoadTimerTick;
            _mainDispacher = Dispatcher.CurrentDispatcher;
            _additionalTabs = additionalTabs ?? Enumerable.Empty<ICopyItemProvider>();
            // Every copy type except Front becomes a tab, and Preparer only when the configuration
            // shows its tab; tabs are keyed by the enum descriptions.
            var copies = Enum.GetValues(typeof(PrintCopyTypes))
                .OfType<PrintCopyTypes>()
                .Where(copyType => copyType != PrintCopyTypes.Front
                    && (copyType != PrintCopyTypes.Preparer || configuration.ShowPreparerTab))
                .Select(copyType => copyType.ToDescription())
                .ToList();
            LoadCopyItems(copies, _additionalTabs);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Any change to a copy's selection or output targets can change whether printing is
        /// possible, so SomeCopiesToPrint is re-evaluated.
        /// </summary>
        private void CopyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("SomeItemsChecked")
                || e.PropertyName.Equals("IsChecked")
                || e.PropertyName.Equals("PrintToDevice")
                || e.PropertyName.Equals("PrintToPdf")
                || e.PropertyName.Equals("UploadToClientPortal")
                || e.PropertyName.Equals("PrintToPaperlessPlus"))
            {
                NotifyPropertyChanged("SomeCopiesToPrint");
            }

            // Checking a copy also makes it the selected tab, which through UpdateSelectedCopy
            // queues its tree to load first.
            if (e.PropertyName.Equals("IsChecked"))
            {
                var copyItem = sender as CopyItemViewModel;
                if (copyItem != null && copyItem.IsChecked)
                {
                    SelectedCopyItem = copyItem;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread and takes the same lock as the loader queue so the tab collection
        /// cannot be torn down mid-iteration by Dispose.
        /// </summary>
        private void LoadTimerTick(object sender, EventArgs e)
        {
            lock (_syncCopies)
            {
                if (_copyItems == null)
                {
                    return;
                }

                // Only an unloaded tab whose first node still starts with a loading or cancelling
                // message is animated, so a real tree is never renamed.
                _copyItems.Where(c => !c.IsLoaded).ForEach(c =>
                {
                    var loadingItem = c.CopyItems.FirstOrDefault();
                    if (loadingItem != null && _messages.Any(m => loadingItem.Name.StartsWith(m)))
                    {
                        // Dots cycle one to three and then back to none: "Loading..." has 3 dots
                        // and becomes "Loading", then "Loading.", "Loading.." and so on. After
                        // cancellation the prefix switches to "Cancelling" but keeps the same dot
                        // count.
                        var dotCount = loadingItem.Name.Count(t => t == '.');
                        loadingItem.Name = _messages[HasNotBeenCancelled ? 0 : 1] + new string('.', dotCount >= 3 ? 0 : dotCount + 1);
                    }
                });

                // The timer stops itself once every tab is loaded; a tab that never loads keeps it
                // ticking.
                if (_copyItems.All(c => c.IsLoaded))
                {
                    _loadTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Handlers fill in the event args; the view model reads the results back after raising
        /// each event synchronously.
        /// </summary>
        public event EventHandler<ShowPrintPacketsEventArgs> ShowPrintPacketsDialog;
        public event EventHandler<CancelEventArgs<PrintPreferencesItem>> ShowPrintingPreferencesDialog;
        public event EventHandler<ClientPortalSettingsEventArgs> RequestClientPortalSettings;
        public event EventHandler<EventArgs<IEnumerable<IPrintJob>>> Print;
        #endregion

        #region Private Fields
        /// <summary>
        /// Index 0 is shown while loading and index 1 after cancellation; LoadTimerTick depends on
        /// this order.
        /// </summary>
        private readonly List<string> _messages = new List<string> { "Loading", "Cancelling" };
        /// <summary>
        /// Single-use source: once cancelled it stays cancelled, so any loader thread started
        /// afterwards receives an already-cancelled token and exits at once.
        /// </summary>
        readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        #endregion

        #region Properties
        /// <summary>
        /// True only when at least one considered tab is checked and every checked tab has items
        /// checked. For example, tab A checked with items and tab B checked with none gives false,
        /// even though A could print.
        /// </summary>
        public bool SomeCopiesToPrint
        {
            get
            {
                var anyCopies = GetTabsToConsider().ToList();
                return anyCopies.Any(c => c.IsChecked) && anyCopies.Where(c => c.IsChecked).All(c => c.SomeItemsChecked);
            }
        }

        /// <summary>
        /// Setting the return name also rebuilds the dialog title, using a generic title when the
        /// name is null or empty.
        /// </summary>
        public string ReturnName
        {
            get
            {
                return _returnName;
            }
            set
            {
                _returnName = value;
                DialogTitle = string.IsNullOrEmpty(_returnName) ? "Print Return" : $"Print Return for {_returnName}";
                NotifyPropertyChanged("ReturnName");
            }
        }

        public string PackageName { get; set; }

        /// <summary>
        /// Raises a change only when the title actually differs.
        /// </summary>
        public string DialogTitle
        {
            get { return _dialogTitle; }
            set
            {
                if (_dialogTitle == value)
                {
                    return;
                }

                _dialogTitle = value;
                NotifyPropertyChanged("DialogTitle");
            }
        }

        public string MainHelpTopic
        {
            get
            {
                return _mainHelpTopic;
            }
            set
            {
                _mainHelpTopic = value;
                NotifyPropertyChanged("MainHelpTopic");
            }
        }

        public bool AutomaticallyCloseDialogOnPrint
        {
            get { return Preferences.AutomaticallyCloseDialogOnPrint; }
        }

        /// <summary>
        /// Reads and writes straight through to the shared preferences object rather than a local
        /// copy.
        /// </summary>
        public bool RememberSelectionPacket
        {
            get
            {
                return Preferences.RememberSelectionPacket;
            }
            set
            {
                if (value == Preferences.RememberSelectionPacket)
                {
                    return;
                }

                Preferences.RememberSelectionPacket = value;
                NotifyPropertyChanged("RememberSelectionPacket");
            }
        }

        public DelegateCommandObject ShowPrintPreferences { get; private set; }
        public DelegateCommandObject ShowPrintTemplates { get; private set; }
        public DelegateCommandObject RestoreCommand { get; private set; }
        public DelegateCommandObject ShowCyclingReport { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Builds jobs for the selected tab alone, without requiring it to be checked. It goes
        /// through CreatePrintJobs, so a portal upload can still prompt for settings and abort.
        /// Nothing is raised when there is no selection or the job list is null.
        /// </summary>
        public void StartPrintPreviewDocument()
        {
            if (SelectedCopyItem == null)
            {
                return;
            }
            var copies = CreatePrintJobs(new List<CopyItemViewModel> { SelectedCopyItem });
            if (copies != null)
            {
                Print.RaiseEvent(this, new EventArgs<IEnumerable<IPrintJob>>(copies));
            }
        }

        /// <summary>
        /// The first extra tab that claims control of printing decides which tabs count. A null
        /// answer from it falls back to all tabs, and with no such provider all tabs count.
        /// </summary>
        private IEnumerable<CopyItemViewModel> GetTabsToConsider()
        {
            var copyItemProvider = _additionalTabs.FirstOrDefault(t => t.ControlsPrintingSelection());
            if (copyItemProvider != null)
            {
                return copyItemProvider.ConsiderForPrinting(SelectedCopyItem, _copyItems) ?? CopyItems;
            }
            else
            {
                return CopyItems;
            }
        }

        /// <summary>
        /// Only tabs that are both checked and have some items checked are turned into jobs;
        /// nothing is raised when CreatePrintJobs returns null.
        /// </summary>
        public void StartPrinting()
        {
            // filter those tabs to only ones selected and with an item selected
            var copies = CreatePrintJobs(GetTabsToConsider().Where(c => c.IsChecked && c.SomeItemsChecked).ToList());
            if (copies != null)
            {
                Print.RaiseEvent(this, new EventArgs<IEnumerable<IPrintJob>>(copies));
            }
        }

        /// <summary>
        /// Matches on the copy's display name and uses the first match; an unknown name or an empty
        /// tab list gives null. The watermark is worked out for the tab's own selected device.
        /// </summary>
        public IDocumentPaginator GetDocumentPaginatorSource(string copyName, bool ignoreDuplexPrintOption)
        {
            var copy = CopyItems != null ? CopyItems.FirstOrDefault(c => c.CopyName == copyName) : null;
            if (copy == null)
            {
                return null;
            }
            return _documentPaginatorSourceProvider(GetPrintableItems(copy, copy.CopyItem.GetCustomWatermark(copy.SelectedDevice)), copy.SelectedDevice, ignoreDuplexPrintOption);
        }

        /// <summary>
        /// Looks exactly two group levels deep: top-level tree items that are groups, then their
        /// child groups, reporting whether any of those children is pending approval.
        /// </summary>
        public bool ShowUnapprovedWarning
        {
            get { return CopyItems.SelectMany(x => x.CopyItems).Select(x => x.Item).OfType<PrintableItemGroup>().SelectMany(x => x.Items).OfType<PrintableItemGroup>().Any(x => x.ApprovalPending); }
        }

        /// <summary>
        /// Builds a paginator for the selected tab with the duplex option ignored, then applies
        /// settings and initializes it in that order before wrapping it in a job without a device.
        /// The preview delegate turns that job into the document shown; a missing selection gives
        /// null.
        /// </summary>
        public FixedDocumentSequence GetPreviewDocument()
        {
            if (SelectedCopyItem == null)
            {
                return null;
            }

            var documentPaginator = _documentPaginatorSourceProvider(GetPrintableItems(SelectedCopyItem, SelectedCopyItem.CopyItem.GetCustomWatermark(SelectedCopyItem.SelectedDevice)), SelectedCopyItem.SelectedDevice, true);
            var settings = GetPrintSettings(SelectedCopyItem);
            documentPaginator.UpdateSettings(SelectedCopyItem.SelectedDevice, settings);
            documentPaginator.InitializePaginator(SelectedCopyItem.SelectedDevice, settings);
            var printJob = new PrintJob
            {
                CopyName = SelectedCopyItem.CopyName,
                PrintContext = _printContext,
                PrintedReturn = _printContext.Formset,
                DocumentPaginator = documentPaginator
            };
            return _preparePreview(printJob);
        }
        #endregion

        /// <summary>
        /// Keeps the internal virtual PDF printer out of every tab's device choices, so it can only
        /// be reached through the PDF job paths.
        /// </summary>
        protected override IEnumerable<IPrintDevice> FilterPrintDevices(IEnumerable<IPrintDevice> devices, string copyName)
        {
            return base.FilterPrintDevices(devices, copyName).Where(device => !device.IsVirtualPdfInternalPrinter());
        }

        #region Private Methods
        /// <summary>
        /// Synchronized so two Dispose calls cannot both see no disposing thread and start two
        /// teardowns. The actual work runs on a new thread so waiting for the loader in
        /// RequestCancel does not block the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Dispose(bool disposing)
        {
            if (_disposingThread != null)
            {
                return;
            }

            // Teardown order: stop the timer, cancel and wait for the loader thread, and only then
            // dispose the token source and drop the queue, so the loader never sees a disposed
            // token or a cleared list while it is still running.
            _disposingThread = new Thread(() =>
            {
                if (disposing && !_disposed)
                {
                    _documentPaginatorSourceProvider = null;
                    _printableItemsProvider = null;
                    _preparePreview = null;
                    _loadTimer.Tick -= LoadTimerTick;
                    _loadTimer.Stop();
                    _loadTimer = null;
                    RequestCancel().Wait();
                    _cancellationTokenSource.Dispose();
                    _originalPrintCopyRepositoryProvider = null;
                    _loadCopiesThread = null;
                    _copiesToLoad.Clear();
                    _copiesToLoad = null;
                    _selectedCopyItem = null;
                    if (_copyItems != null)
                    {
                        // Copy view models are unhooked and disposed on the UI thread that created
                        // them. The null check is repeated inside because the collection may
                        // already have been cleared by the time the dispatcher runs the delegate.
                        _mainDispacher.Invoke(() =>
                        {
                            if (_copyItems == null)
                            {
                                return;
                            }
                            _copyItems.ForEach(c =>
                            {
                                c.PropertyChanged -= CopyItemPropertyChanged;
                                c.Dispose();
                            });
                            _copyItems.Clear();
                            _copyItems = null;
                        });
                    }
                    _printContext = null;
                    _mainHelpTopic = null;
                    _returnName = null;
                    _dialogTitle = null;
                    // The dispatcher is dropped last because RequestCancel and the copy cleanup
                    // above still need it.
                    _mainDispacher = null;
                }
                base.Dispose(disposing);
                // Cleared after base disposal so a later Dispose call can start a new teardown;
                // the _disposed check then skips the field cleanup.
                _disposingThread = null;
            });
            _disposingThread.Start();
        }

        /// <summary>
        /// A missing token source counts as cancelled, so this gives false in that case as well as
        /// after a cancel request.
        /// </summary>
        public bool HasNotBeenCancelled
        {
            get
            {
                return !(_cancellationTokenSource?.IsCancellationRequested ?? true);
            }
        }

        /// <summary>
        /// With RememberSelectionPacket on, a fresh repository from the original provider is used,
        /// otherwise the packet repository. With neither available, every tab resets to preference
        /// defaults.
        /// </summary>
        private void RestoreValues()
        {
            var printCopyRepository = RememberSelectionPacket ? _originalPrintCopyRepositoryProvider() : _printPacketsCopyRepository;
            if (printCopyRepository == null)
            {
                foreach (var copy in CopyItems)
                {
                    copy.LoadPrintPreferencesTreeSettings(true, true);
                }
                return;
            }
            foreach (var copy in CopyItems)
            {
                var printPacketVm = printCopyRepository.GetPrintCopy(copy.CopyName);
                // A packet counts only when it has tree items; an empty packet also falls back to
                // the preference defaults.
                if (printPacketVm != null && printPacketVm.PrintableTreeItems.Any())
                {
                    copy.LoadPrintPacketsTreeSettings(printPacketVm, true);
                }
                else
                {
                    copy.LoadPrintPreferencesTreeSettings(true, true);
                }
            }
        }

        /// <summary>
        /// The handler is expected to fill in Item and clear Cancel. The three simple preferences
        /// are always copied back, but the six content flags only when one of them differs. The
        /// changed flag then tells each tab whether its tree contents must be reloaded or only its
        /// output settings.
        /// </summary>
        private void ShowPrintPreferencesDialog()
        {
            var changed = false;
            var showPrintingPreferencesEvent = new CancelEventArgs<PrintPreferencesItem>(null);
            ShowPrintingPreferencesDialog.RaiseEvent(this, showPrintingPreferencesEvent);

            if (showPrintingPreferencesEvent.Cancel == false)
            {
                RememberSelectionPacket = showPrintingPreferencesEvent.Item.RememberSelectionPacket;
                Preferences.PrintSeparatorPagePerCopy = showPrintingPreferencesEvent.Item.PrintSeparatorPagePerCopy;
                Preferences.AutomaticallyCloseDialogOnPrint = showPrintingPreferencesEvent.Item.AutomaticallyCloseDialogOnPrint;
                if (showPrintingPreferencesEvent.Item.PrintClientLetterForCopies != Preferences.PrintClientLetterForCopies
                    || showPrintingPreferencesEvent.Item.PrintWorksheetsForCopies != Preferences.PrintWorksheetsForCopies
                    || showPrintingPreferencesEvent.Item.PrintStatementsForCopies != Preferences.PrintStatementsForCopies
                    || showPrintingPreferencesEvent.Item.PrintFederalAttachmentsForCopies != Preferences.PrintFederalAttachmentsForCopies
                    || showPrintingPreferencesEvent.Item.PrintCoverSheetsForCopies != Preferences.PrintCoverSheetsForCopies
                    || showPrintingPreferencesEvent.Item.PrintVoucherLetterForCopies != Preferences.PrintVoucherLetterForCopies)
                {
                    Preferences.PrintClientLetterForCopies = showPrintingPreferencesEvent.Item.PrintClientLetterForCopies;
                    Preferences.PrintWorksheetsForCopies = showPrintingPreferencesEvent.Item.PrintWorksheetsForCopies;
                    Preferences.PrintStatementsForCopies = showPrintingPreferencesEvent.Item.PrintStatementsForCopies;
                    Preferences.PrintFederalAttachmentsForCopies = showPrintingPreferencesEvent.Item.PrintFederalAttachmentsForCopies;
                    Preferences.PrintCoverSheetsForCopies = showPrintingPreferencesEvent.Item.PrintCoverSheetsForCopies;
                    Preferences.PrintVoucherLetterForCopies = showPrintingPreferencesEvent.Item.PrintVoucherLetterForCopies;
                    changed = true;
                }
                foreach (var copy in CopyItems)
                {
                    copy.LoadPrintPreferencesSettings(showPrintingPreferencesEvent.Item.PrintWatermarkOnClientCopy,
                        showPrintingPreferencesEvent.Item.ShouldPrintCopyByDefault(copy.CopyName), changed);
                }
                // Preferences may change whether the cycling report is available, so the property
                // and the command state are refreshed together.
                NotifyPropertyChanged("IsCyclingReportAvailable");
                ShowCyclingReport.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The handler returns the changed packet repositories keyed by package name. Nothing
        /// changes when this dialog has no package name or no non-null entry for it.
        /// </summary>
        private void ShowPrintPackets()
        {
            var showPrintingPacketsEvent = new ShowPrintPacketsEventArgs();
            ShowPrintPacketsDialog.RaiseEvent(this, showPrintingPacketsEvent);
            if (string.IsNullOrWhiteSpace(PackageName)
                || !showPrintingPacketsEvent.ChangedSettings.ContainsKey(PackageName)
                || showPrintingPacketsEvent.ChangedSettings[PackageName] == null)
            {
                return;
            }
            // The new packet repository replaces the old one, so it is also what later loads,
            // GetCopyItem and RestoreValues read.
            _printPacketsCopyRepository = showPrintingPacketsEvent.ChangedSettings[PackageName];

            foreach (var copy in CopyItems)
            {
                var printPacket = _printPacketsCopyRepository.GetPrintCopy(copy.CopyName);
                if (printPacket != null)
                {
                    // The print-to flags are recomputed from the packet's device and the
                    // preference default for that copy before the tab takes on the packet.
                    printPacket.UpdatePrintToFlags(printPacket.PrintingDeviceName, Preferences.ShouldPrintCopyByDefault(printPacket.Name));
                    copy.LoadPrintPacketsSettings(printPacket);
                }
            }
        }

        /// <summary>
        /// Switching away from a tab drops it from the load queue when it is still unloaded and
        /// unchecked, so tabs that were only glanced at stop costing load time. The new selection,
        /// if unloaded and not queued, is put at the front and the loader is started.
        /// </summary>
        protected override void UpdateSelectedCopy(CopyItemViewModel copy)
        {
            lock (_syncCopies)
            {
                if (_selectedCopyItem != null && !_selectedCopyItem.IsLoaded && !_selectedCopyItem.IsChecked && _copiesToLoad.Contains(_selectedCopyItem))
                {
                    _copiesToLoad.Remove(_selectedCopyItem);
                }
            }
            _selectedCopyItem = copy;
            NotifyPropertyChanged("SelectedCopyItem");

            // When an extra tab controls the print selection, the result depends on the selected
            // tab, so it is re-evaluated on every selection change.
            if (_additionalTabs.Any(t => t.ControlsPrintingSelection()))
            {
                NotifyPropertyChanged("SomeCopiesToPrint");
            }
            // The queue is checked outside the lock here; only the insert is locked.
            if (_selectedCopyItem != null && !_selectedCopyItem.IsLoaded && !_copiesToLoad.Contains(_selectedCopyItem))
            {
                lock (_syncCopies)
                {
                    _copiesToLoad.Insert(0, _selectedCopyItem);
                }
                StartLoadCopiesThread();
            }
        }

        /// <summary>
        /// Only one loader runs at a time; a thread that is still alive will pick up newly queued
        /// tabs itself.
        /// </summary>
        private void StartLoadCopiesThread()
        {
            if (_loadCopiesThread != null && IsThreadRunning(_loadCopiesThread))
            {
                return;
            }

            // The GUID suffix gives each loader thread a unique name.
            _loadCopiesThread = new Thread(LoadCopiesTask)
            {
                Name = "LoadCopiesTask.LoadCopiesTask.Pvmslcthread" + Guid.NewGuid().ToString("N")
            };

            // The shared token is passed as the thread argument, and the placeholder animation
            // starts with it.
            _loadCopiesThread.Start(_cancellationTokenSource.Token);
            _loadTimer.Start();
        }

        /// <summary>
        /// A thread counts as running whenever neither the Unstarted nor the Stopped flag is set,
        /// so a thread that is blocked or sleeping still counts.
        /// </summary>
        private static bool IsThreadRunning(Thread thread)
        {
            return (thread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped)) == 0;
        }

        /// <summary>
        /// Loader loop: take the head of the queue under the lock and build its tree off the UI
        /// thread. It then attaches the tree on the UI thread and only afterwards removes the
        /// entry. Because the entry stays queued while it loads, the head can be replaced by a
        /// newly selected tab between passes.
        /// </summary>
        private void LoadCopiesTask(object parameter)
        {
            CancellationToken cancellationToken;
            // Any argument other than a cancellation token ends the thread without loading
            // anything.
            if (parameter is CancellationToken)
            {
                cancellationToken = (CancellationToken)parameter;
            }
            else
            {
                return;
            }
            if (_copiesToLoad == null)
            {
                return;
            }

            while (_copiesToLoad.Count != 0)
            {
                // Checked once per tab, so a cancel request takes effect after the tab currently
                // loading is finished.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                CopyItemViewModel copyItemVm;
                IPrintCopyItem printPacketVm;
                lock (_syncCopies)
                {
                    copyItemVm = _copiesToLoad.FirstOrDefault();
                    if (copyItemVm == null)
                    {
                        return;
                    }
                }

                // The real tree gets a new root group holding whatever the printable-items
                // provider returns for this copy name.
                var rootPrintableItemVm = new PrintableItemViewModel(new PrintableItemGroup("Root", true, false),
                    _printableItemsProvider(copyItemVm.CopyItem.Name).ToList());

                printPacketVm = _printPacketsCopyRepository?.GetPrintCopy(copyItemVm.CopyItem.Name);
                // The synchronization is told to stop as soon as the loader reference is cleared
                // or its state is anything other than exactly Running.
                copyItemVm.SynchronizeCopyItems(rootPrintableItemVm, printPacketVm, evCancel => evCancel.Cancel = _loadCopiesThread == null || _loadCopiesThread.ThreadState != ThreadState.Running);
                rootPrintableItemVm.Children.ForEach(c => c.IsExpanded = true);

                _mainDispacher?.Invoke(new Action(() =>
                {
                    // The Filing copy is forced to duplex when any item in its tree requires
                    // duplex; this is set before the items are loaded into the tab.
                    if (copyItemVm.CopyName.Equals(PrintCopyTypes.Filing.ToDescription()) && rootPrintableItemVm.HasDuplexRequired())
                    {
                        copyItemVm.ForceDuplexPrinting = true;
                    }
                    copyItemVm.LoadCopyItems(rootPrintableItemVm);
                    copyItemVm.IsLoaded = true;
                }));
                lock (_syncCopies)
                {
                    _copiesToLoad.Remove(copyItemVm);
                }
            }
            // Raised only when the queue empties normally; returning on cancellation or an empty
            // head skips it.
            NotifyPropertyChanged("ShowUnapprovedWarning");
        }

        /// <summary>
        /// Builds every tab with a "Loading..." placeholder under a root, hooks property changes,
        /// then queues the tabs to load. Checked tabs are queued, with the first checked tab or
        /// else the first tab at the front. That same tab becomes the selection.
        /// </summary>
        private void LoadCopyItems(IEnumerable<string> copies, IEnumerable<ICopyItemProvider> copyItemProviders)
        {
            _copyItems = new ObservableCollection<CopyItemViewModel>();
            // The default device is matched against the known devices by display name, so a
            // default outside the list leaves tabs with no device and an empty device name.
            var defaultDevice = DefaultDevice != null ? _printDevices.FirstOrDefault(p => p.DisplayName == DefaultDevice.DisplayName) : null;
            var defaultDeviceName = defaultDevice != null ? defaultDevice.DisplayName : string.Empty;
            var isClientPortalFeatureOn = Preferences.IsClientPortalFeatureOn;
            var clientPortalDisabledMessage = Preferences.ClientPortalDisabledMessage;
            copies.ForEach(copyName =>
            {
                // Duplex and watermark are offered only when both the UI configuration and the
                // per-copy preference allow them.
                var duplexSupported = Configuration.DuplexSupported && Preferences.IsDuplexingSupported(copyName);
                var watermarkSupported = Configuration.WatermarkSupported && Preferences.IsWatermarkSupported(copyName);
                var printCopyItem = GetCopyItem(copyName, defaultDevice, Preferences.ShouldPrintCopyByDefault(copyName), false, false, Preferences.GetDefaultWatermark(copyName), false);
                printCopyItem.IsDuplex = duplexSupported && Preferences.ShoudPrintDuplexForCopy(copyName);
                var loadingItems = new PrintableItemViewModel(new PrintableItemGroup("Loading..."), Enumerable.Empty<PrintableItemViewModel>());
                var rootViewModel = new PrintableItemViewModel(new PrintableItemGroup("Root"), new List<PrintableItemViewModel> { loadingItems });
                var copyViewModel = new CopyItemViewModel(printCopyItem, GetCopyHeader(copyName), duplexSupported, duplexSupported,
                    watermarkSupported, FilterPrintDevices(_printDevices, copyName), defaultDeviceName, rootViewModel, isClientPortalFeatureOn, clientPortalDisabledMessage);
                copyViewModel.PropertyChanged += CopyItemPropertyChanged;
                _copyItems.Add(copyViewModel);
            });
            foreach (var copyItemProvider in copyItemProviders)
            {
                // Extra tabs get their settings the same way as built-in ones, but build their own
                // view model; a null result means the tab is not shown.
                var printCopyItem = GetCopyItem(copyItemProvider.CopyName, defaultDevice, Preferences.ShouldPrintCopyByDefault(copyItemProvider.CopyName), false, false, Preferences.GetDefaultWatermark(copyItemProvider.CopyName), false);
                var copyViewModel = copyItemProvider.Resolve(_printContext, printCopyItem, FilterPrintDevices(_printDevices, copyItemProvider.CopyName), defaultDeviceName);
                if (copyViewModel != null)
                {
                    copyViewModel.PropertyChanged += CopyItemPropertyChanged;
                    _copyItems.Add(copyViewModel);
                }
            }

            // With no tabs nothing is queued, no loader starts and no tab is selected.
            if (_copyItems.Count == 0)
            {
                return;
            }

            _copiesToLoad = new List<CopyItemViewModel>(_copyItems.Where(copy => copy.IsChecked && !copy.IsLoaded));
            var firstCopyItem = _copyItems.FirstOrDefault(c => c.IsChecked) ??
                                _copyItems.FirstOrDefault();

            if (firstCopyItem != null && !_copiesToLoad.Contains(firstCopyItem))
            {
                _copiesToLoad.Insert(0, firstCopyItem);
            }

            StartLoadCopiesThread();
            SelectedCopyItem = firstCopyItem;
            NotifyPropertyChanged("SomeCopiesToPrint");
        }

        /// <summary>
        /// Settings are resolved in order: saved settings for the copy, then a copy of the packet
        /// template, then defaults. Only newly built items are saved, and the repository's returned
        /// instance is kept. HasSavedSettings ends up true only for items that were already stored.
        /// </summary>
        private IPrintCopyItem GetCopyItem(string copyName, IPrintDevice defaultDevice, bool shouldPrintCopy, bool defaultIsDuplex, bool defaultIsStaple, string defaultTextWatermark, bool defaultUploadToPortal)
        {
            var printCopyItem = PrintCopyRepository.GetPrintCopy(copyName);
            if (printCopyItem == null)
            {
                if (_printPacketsCopyRepository != null)
                {
                    var templateItem = _printPacketsCopyRepository.GetPrintCopy(copyName);
                    if (templateItem != null)
                    {
                        printCopyItem = new PrintCopyItem(copyName)
                        {
                            IsDuplex = templateItem.IsDuplex,
                            IsStaple = templateItem.IsStaple,
                            IsWatermark = templateItem.IsWatermark,
                            TextWatermark = templateItem.TextWatermark,
                            PrintToDevice = templateItem.PrintToDevice,
                            PrintToPdf = templateItem.PrintToPdf,
                            UploadToClientPortal = templateItem.UploadToClientPortal,
                            Copies = templateItem.Copies,
                            QueueName = templateItem.QueueName,
                            PrintingDeviceName = templateItem.PrintingDeviceName,
                            HasSavedSettings = false
                        };
                    }
                }
                if (printCopyItem == null)
                {
                    // Defaults are one copy on the default device, or empty names when there is
                    // none. The watermark flag is on only when non-blank watermark text is given.
                    printCopyItem = new PrintCopyItem(copyName)
                    {
                        IsDuplex = defaultIsDuplex,
                        IsStaple = defaultIsStaple,
                        IsWatermark = !string.IsNullOrWhiteSpace(defaultTextWatermark),
                        TextWatermark = defaultTextWatermark,
                        UploadToClientPortal = defaultUploadToPortal,
                        Copies = 1,
                        QueueName = defaultDevice != null ? defaultDevice.UNCName : string.Empty,
                        PrintingDeviceName = defaultDevice != null ? defaultDevice.DisplayName : string.Empty,
                        HasSavedSettings = false
                    };
                }
                // A template may carry no device name, so the default device's name, or an empty
                // string, is filled in before the flags are computed.
                if (printCopyItem.PrintingDeviceName == null)
                {
                    printCopyItem.PrintingDeviceName = defaultDevice != null ? defaultDevice.DisplayName : string.Empty;
                }

                printCopyItem.UpdatePrintToFlags(printCopyItem.PrintingDeviceName, shouldPrintCopy);
                printCopyItem = PrintCopyRepository.Save(printCopyItem);
            }
            else
            {
                printCopyItem.HasSavedSettings = true;
            }
            return printCopyItem;
        }


        /// <summary>
        /// Returns null, and nothing is printed, when there are no copies or when any copy uploads
        /// to the client portal and the settings request is cancelled or gives no settings. One
        /// portal check covers the whole batch.
        /// </summary>
        private IEnumerable<IPrintJob> CreatePrintJobs(ICollection<CopyItemViewModel> copies)
        {
            if (!copies.Any())
            {
                return null;
            }

            if (copies.Any(c => c.UploadToClientPortal))
            {
                var requestClientPortalSettingsEvent = new ClientPortalSettingsEventArgs();
                RequestClientPortalSettings.RaiseEvent(this, requestClientPortalSettingsEvent);
                if (requestClientPortalSettingsEvent.Cancel || !requestClientPortalSettingsEvent.HasSettingsAvailable)
                {
                    return null;
                }
            }

            var jobList = new List<IPrintJob>();
            foreach (var copyItemVm in copies)
            {
                // A portal upload produces a PDF job instead of the plain PDF job. When PDF output
                // was not also requested, the file goes to the temp folder and is deleted after
                // upload; otherwise the folder stays empty and the file is kept.
                if (copyItemVm.UploadToClientPortal)
                {
                    var folderPath = string.Empty;
                    var removePdfFile = false;
                    if (!copyItemVm.PrintToPdf)
                    {
                        folderPath = Path.GetTempPath();
                        removePdfFile = true;
                    }

                    // get the virtual printer to print to for a .pdf file from an existing device.
                    var userLastPdfDevice = _printDevices.FirstOrDefault(d => d.IsBRASARENPdfPrinter());

                    // Without a matching PDF printer the upload is silently left out while the
                    // device job below can still be added.
                    if (userLastPdfDevice != null)
                    {
                        var pdfPrintJob = CreateJob(copyItemVm, userLastPdfDevice, true);
                        pdfPrintJob.SetUploadToClientPortalJobType();
                        pdfPrintJob.FolderPath = folderPath;
                        pdfPrintJob.SetDeleteDocumentAfterUpload(removePdfFile);

                        jobList.Add(pdfPrintJob);
                    }
                }
                else
                {
                    // A plain PDF job looks its printer up in the PrintDevices property, while the
                    // upload path above uses the stored device list.
                    if (copyItemVm.PrintToPdf)
                    {
                        var pdfDevice = PrintDevices.FirstOrDefault(device => device.IsBRASARENPdfPrinter());
                        if (pdfDevice != null)
                        {
                            jobList.Add(CreateJob(copyItemVm, pdfDevice, true));
                        }
                    }
                }

                // Independently of the PDF paths, a device job is added when device printing is on
                // and a device is chosen. For example, upload plus device printing on one copy
                // gives two jobs.
                if (copyItemVm.PrintToDevice && copyItemVm.SelectedDevice != null)
                {
                    jobList.Add(CreateJob(copyItemVm, copyItemVm.SelectedDevice, false));
                }
            }
            return jobList;
        }

        /// <summary>
        /// PDF jobs pass true to ignore the duplex option when building the paginator. The
        /// watermark is worked out for the target device, so the PDF and device jobs of one copy
        /// can differ.
        /// </summary>
        private IPrintJob CreateJob(CopyItemViewModel copyItemVm, IPrintDevice printCopyToDevice, bool ignorePrintDuplexOption)
        {
            return new PrintJob
            {
                CopyName = copyItemVm.CopyItem.Name,
                PrintDevice = printCopyToDevice,
                DocumentPaginator = _documentPaginatorSourceProvider(GetPrintableItems(copyItemVm, copyItemVm.CopyItem.GetCustomWatermark(printCopyToDevice)), printCopyToDevice, ignorePrintDuplexOption),
                Settings = GetPrintSettings(copyItemVm),
                PrintContext = _printContext,
                PrintedReturn = _printContext.Formset
            };
        }

        private IEnumerable<IPrintableItemBase> GetPrintableItems(CopyItemViewModel copyItem, Sollavo.Runtime.Presentation.Layout.LayedOutTextWatermark customWatermark)
        {
            var items = new List<IPrintableItemBase>();

            // The separator page, named after the copy, is put before the copy's own items, and
            // each item is then given the watermark. The context's organizer decides the final
            // arrangement.
            if (Preferences.PrintSeparatorPagePerCopy)
            {
                items.Add(new PrintSeparatorPage(copyItem.CopyName, "", FormAgencyLevel.National));
            }

            return _printContext.PrintableItemOrganizer.Organize(items.Concat(copyItem.GetItemsToBePrinted()).Select(p => p.SetCustomWatermark(customWatermark)));
        }

        /// <summary>
        /// Duplex is requested only when the box is checked and the option is enabled for this
        /// copy.
        /// </summary>
        private static IPrintSettings GetPrintSettings(CopyItemViewModel copyItemVm)
        {
            return new PrinterSettings
            {
                NumberOfCopies = copyItemVm.Copies,
                PrintDuplex = copyItemVm.IsDuplexChecked && copyItemVm.IsDuplexEnable
            };
        }

        /// <summary>
        /// Read from the preference repository on every access, so callers must raise its change
        /// notification themselves after preferences change.
        /// </summary>
        public bool IsCyclingReportAvailable
        {
            get { return PrintDevModePreferences.ShouldCreateCyclingReport(_preferenceRepository); }
        }

        private void ExecuteShowCyclingReport()
        {
            if (_printContext.Logger == null)
            {
                return;
            }

            // The logger is flushed first so the opened report includes the latest entries; the
            // file is then opened through the shell only if it exists.
            _printContext.Logger.Flush();

            var cyclingReportPath = PrintDevModePreferences.GetCyclingReportFilePath(_preferenceRepository);
            if (File.Exists(cyclingReportPath))
            {
                System.Diagnostics.Process.Start(Path.GetFullPath(cyclingReportPath));
            }
        }

        /// <summary>
        /// Enabled when the report is switched on and either the file already exists or a logger is
        /// present to write it.
        /// </summary>
        private bool CanExecuteShowCyclingReport()
        {
            var cyclingReportPath = PrintDevModePreferences.GetCyclingReportFilePath(_preferenceRepository);

            return IsCyclingReportAvailable &&
                   (File.Exists(cyclingReportPath) || _printContext.Logger != null);
        }

        /// <summary>
        /// The cancel runs synchronously on the UI thread so the timer sees the new state on its
        /// next tick. The print context is cancelled too. The returned task finishes once the
        /// loader thread has exited, or at once when there is none.
        /// </summary>
        public Task RequestCancel()
        {
            _mainDispacher.Invoke(() =>
            {
                _cancellationTokenSource?.Cancel();
            });
            NotifyPropertyChanged("HasNotBeenCancelled");

            _printContext.RequestCancel();

            return Task.Run(() =>
            {
                _loadCopiesThread?.Join();
            });
        }
        public IPrintUiConfiguration Configuration { get; }
        #endregion

        #region Private Variables
        private Thread _disposingThread;
        private string _mainHelpTopic;
        private string _returnName;
        private string _dialogTitle;
        private Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> _documentPaginatorSourceProvider;
        private Func<string, IEnumerable<PrintableItemViewModel>> _printableItemsProvider;
        private Func<IPrintCopyRepository> _originalPrintCopyRepositoryProvider;
        private Func<IPrintJob, FixedDocumentSequence> _preparePreview;
        private IPrintContext _printContext;
        private DispatcherTimer _loadTimer;
        private Thread _loadCopiesThread;
        private Dispatcher _mainDispacher;
        private readonly object _syncCopies;
        private List<CopyItemViewModel> _copiesToLoad;

        private IPrintCopyRepository _printPacketsCopyRepository;
        private readonly PreferenceRepository _preferenceRepository;
        private readonly IEnumerable<ICopyItemProvider> _additionalTabs;
        #endregion
    }
}
