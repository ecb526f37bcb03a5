/*
 * Runs application, form and manifest updates for each form year the repository offers, building
 * an UpdateFacilitator per year and driving it behind a WPF progress dialog. Form updates are
 * filtered through FilterFormsForSpecificUpdate, which keeps forms that are used or otherwise
 * required and collects used forms that cannot be updated. When the user continues after an
 * application update, the installer path is stored in a shared field, the main window is closed,
 * and OnApplicationClosed starts the installer. Each successful forms update is announced through
 * the UpdateComplete observable. UpdateInProgress is true while UpdateFormMasters runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using Sollavo.Brasaren.Updating;
using Sollavo.Brasaren.Updating.Server;
using Sollavo.Brasaren.Updating.Server.Storage.Csv;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Storage;
using Sollavo.Core.Data.Accessor;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Interfaces.Processors;
using Sollavo.IntelliForms.Update.Interfaces;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Runtime.Structure.Manifests.App;
using Sollavo.Runtime.Structure.Manifests.App.Storage.Csv;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using Sollavo.UI.Wpf.UI.Progress;

namespace Sollavo.IntelliForms.Update
{
    [Export(typeof(IUpdater))]
    [Export(typeof(IApplicationClosedListener))]
    public class Updater : IUpdater, IApplicationClosedListener
    {
        /// <summary>
        /// Backs UpdateComplete; UpdateFormMasters pushes one Unit into it after each run that ends
        /// with a positive result.
        /// </summary>
        private readonly Subject<Unit> _updateComplete;
        private readonly IDataAccessor _dataAccessor;
        private readonly IFileBasedMultiYearFormMasterRepository _formMasterRepository;
        private readonly IServerInfo _serverInfo;
        private readonly IManifestChangeMonitorFactory _manifestChangeMonitorFactory;
        private readonly IServerInfoPathProvider _serverInfoPathProvider;
        private readonly IUsedFormsProvider _usedFormsProvider;
        private readonly IPreferenceRepository _preferenceRepository;
        private static readonly ILog Logger = LogFactory.GetCurrentClassLogger();

        /// <summary>
        /// Installer path taken from the progress view model when the user chooses Continue; read
        /// by OnApplicationClosed once the application shuts down.
        /// </summary>
        private string _pendingApplicationUpdate;

        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once RedundantNameQualifier
        [ImportingConstructor]
        public Updater(
            IDataAccessor dataAccessor,
            IFileBasedMultiYearFormMasterRepository formMasterRepository,
            IServerInfo serverInfo,
            IManifestChangeMonitorFactory manifestChangeMonitorFactory,
            IServerInfoPathProvider serverInfoPathProvider,
            IUsedFormsProvider usedFormsProvider,
            IPreferenceRepository preferenceRepository)
        {
            _dataAccessor = dataAccessor;
            _formMasterRepository = formMasterRepository;
            _serverInfo = serverInfo;
            _manifestChangeMonitorFactory = manifestChangeMonitorFactory;
            _serverInfoPathProvider = serverInfoPathProvider;
            _usedFormsProvider = usedFormsProvider;
            _preferenceRepository = preferenceRepository;
            _updateComplete = new Subject<Unit>();

            var assembly = Assembly.GetEntryAssembly();
            var currentVersion = (assembly == null)
                                     ? "0.0.0.0"
                                     : assembly.GetName().Version.ToString();
            var lastProgramVersion = preferenceRepository.GetValue<string>(UpdateMetadataKeys.LastApplicationVersionKey);
            // The first start of a new version, or any start where the stored version differs,
            // resets the last-successful-update time to now and records the running version, so
            // this runs at most once per version change.
            if (lastProgramVersion != currentVersion)
            {
                preferenceRepository.SetValue(UpdateMetadataKeys.LastSuccesfulUpdateKey, DateTime.Now);
                preferenceRepository.SetValue(UpdateMetadataKeys.LastApplicationVersionKey, currentVersion);
            }
        }

        /// <summary>
        ///     Gets a <see cref="IObservable{Unit}" /> that emits every time the forms are updated.
        /// </summary>
        public IObservable<Unit> UpdateComplete
        {
            get
            {
                return _updateComplete;
            }
        }

        /// <summary>
        /// Set just before UpdateFormMasters reads the used forms and cleared in its finally block,
        /// so it also covers the early return when nothing needs updating.
        /// </summary>
        public bool UpdateInProgress { get; private set; }

        public Task<bool> UpdateFormMastersAsync(
            IEnumerable<FormMasterId> formMasterIds,
            bool showDialogIfNoUpdateNeeded = false,
            bool closeIfCompletedSuccessfully = true)
        {
            // Passes through to UpdateFormMasters, which creates its own progress dialog because
            // no view model or close action is given.
            return UpdateFormMasters(formMasterIds, showDialogIfNoUpdateNeeded, closeIfCompletedSuccessfully);
        }

        public async Task<bool> CheckForFormsUpdatesAsync()
        {
            // Used forms are read once here and shared by every year's filter; if they cannot be
            // read, the list is empty.
            var usedForms = await GetUsedForms();
            // Years without an "FRMFT" app record in their manifest server are skipped, so they
            // create no facilitator.
            var updaters = _formMasterRepository.AvailableYears
                .Select(year => new { Year = year, ManifestInfo = _formMasterRepository.GetManifestServer(year).AppRecord("FRMFT", true) })
                .Where(p => p.ManifestInfo != null)
                .Select(m => {
                    var updateFacilitator = CreateUpdateFacilitator(m.Year);
                    updateFacilitator.FilterFormsForUpdate += (s, e) =>
                       FilterFormsForSpecificUpdate(e, null, usedForms);
                    return new { m.ManifestInfo, Updater = updateFacilitator };
                })
                .Memoize();
            // Each year's check runs on the thread pool in parallel; the result is true when at
            // least one year has a form needing an update.
            var result = await Task.WhenAll(updaters.Select(
                u => Task.Run(() => u.Updater.FormsNeedingUpdate(u.ManifestInfo).Any())));
            updaters.ForEach(u => u.Updater.Dispose());
            return result.Any(r => r);
        }

        public async Task<bool> CheckForFormsAndManifestsUpdatesAsync()
        {
            // Runs synchronously on the calling thread before the forms check, so the forms check
            // sees any manifests it downloaded.
            CheckAndUpdateManifests();
            return await CheckForFormsUpdatesAsync();
        }

        public Task<bool> CheckForApplicationUpdatesAsync()
        {
            return Task.Run(() =>
            {
                var updater = CreateProgramUpdater(ApplicationConstants.ProductYear);
                // Only the availability flag is returned; the out value is discarded.
                return updater.IsProgramUpdateAvailable(out _, CancellationToken.None);
            });
        }

        public Task<bool> UpdateFormsAsync()
        {
            // Always shows the dialog, even when nothing needs updating, and leaves it open after
            // success so the user sees the result.
            return UpdateFormMasters(showDialogIfNoUpdateNeeded: true, closeIfCompletedSuccessfully: false);
        }

        /// <summary>
        /// Starts an application update.
        /// The actual installer runs after the application is closed.
        /// </summary>
        public Task UpdateApplicationAsync()
        {
            // The dialog is modal, and AutomaticUpdate is started before ShowDialog and not
            // awaited; the returned task completes only after the dialog has closed.
            var progressViewModel = new MultiYearUpdateProgressViewModel(UpdateTypes.Application);
            var dialog = new ProgressDialog<UpdateEventArgs>(progressViewModel)
            {
                Owner = Application.Current.GetCurrentActiveWindow(),
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            RegisterProgressDialogEvents(progressViewModel, dialog);

            var appUpdateFacilitator = CreateUpdateFacilitator(ApplicationConstants.ProductYear);
            appUpdateFacilitator.AutomaticUpdate(progressViewModel.EventProgress, CancellationToken.None, UpdateTypes.Application);

            dialog.ShowDialog();

            return Task.FromResult(0);
        }

        /// <summary>
        /// The two flags live in this closure and are shared by the three handlers, so each dialog
        /// gets its own pair.
        /// </summary>
        private void RegisterProgressDialogEvents(MultiYearUpdateProgressViewModel progressViewModel,
            StandardDialog dialog)
        {
            bool continueClicked = false;
            bool cancelClicked = false;

            // Only acts after Continue was clicked: the view model's ProductUpdatePath is saved
            // for OnApplicationClosed and the main window is closed, which leads to application
            // shutdown.
            progressViewModel.DialogClosedEvent += (sender, args) =>
            {
                if (!continueClicked)
                    return;

                if (!(sender is UpdateProgressViewModel vm))
                    return;

                _pendingApplicationUpdate = vm.ProductUpdatePath;
                Application.Current.MainWindow.Close();
            };

            dialog.Closing += (sender, args) =>
            {
                // Once everything is complete, a previous Cancel click no longer counts.
                if (progressViewModel.OverallComplete)
                {
                    cancelClicked = false;
                }

                if (!continueClicked && !cancelClicked)
                {
                    args.Cancel = false;
                }
            };

            // The primary button changes its text over the update; any text containing "Cancel"
            // marks a cancel, and exactly "_Continue" (underscore being the WPF access-key marker)
            // marks a continue. Other texts leave both flags unchanged.
            dialog.PrimaryButtons.First().Click += (sender, args) =>
            {
                if (sender is ButtonBase primaryButton && primaryButton.Content is string content)
                {
                    if (content.Contains("Cancel"))
                    {
                        cancelClicked = true;
                        continueClicked = false;
                    }
                    else if (content == "_Continue")
                    {
                        cancelClicked = false;
                        continueClicked = true;
                    }
                }
            };
        }

        public async Task AutomaticUpdateAsync()
        {
            var updateTypes = UpdateTypes.None;
            // Startup application updates need UpdateProgramOnStartUp on and DisableProgramUpdates
            // off; form updates need only UpdateFormsOnStartUp.
            if (_preferenceRepository.GetValue<bool>(UpdateMetadataKeys.UpdateProgramOnStartUp) &&
                !_preferenceRepository.GetValue<bool>(UpdateMetadataKeys.DisableProgramUpdates)) updateTypes |= UpdateTypes.Application;
            if (_preferenceRepository.GetValue<bool>(UpdateMetadataKeys.UpdateFormsOnStartUp)) updateTypes |= UpdateTypes.Forms;

            if (updateTypes != UpdateTypes.None)
            {
                if (updateTypes.HasFlag(UpdateTypes.Application))
                {
                    // With an application update, one dialog and view model serve both stages;
                    // with forms only, UpdateFormsAsync shows its own dialog instead.
                    var progressViewModel = new MultiYearUpdateProgressViewModel(updateTypes);
                    var dialog = new ProgressDialog<UpdateEventArgs>(progressViewModel)
                    {
                        Owner = Application.Current.GetCurrentActiveWindow(),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };

                    RegisterProgressDialogEvents(progressViewModel, dialog);

                    // The wrapper holds back the application stage's UpdateComplete event, so the
                    // shared dialog is not marked complete while forms still have to be updated.
                    var progressWrap = new ProgressUpdateWrap(progressViewModel.EventProgress);
                    var appUpdateFacilitator = CreateUpdateFacilitator(ApplicationConstants.ProductYear);
                    // The continuation runs on the UI synchronization context, because it either
                    // starts another dialog-bound update or releases the held completion event.
                    appUpdateFacilitator.AutomaticUpdate(progressWrap, CancellationToken.None, UpdateTypes.Application).ContinueWith(task =>
                    {
                        if (updateTypes.HasFlag(UpdateTypes.Forms))
                            // ReSharper disable once AsyncVoidLambda
                            UpdateFormMasters(showDialogIfNoUpdateNeeded: true, closeIfCompletedSuccessfully: false, progressViewModel: progressViewModel, closeDialog: dialog.Close);
                        else
                            progressWrap.ReportPendingComplete();
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    dialog.ShowDialog();
                }
                else
                {
                    await UpdateFormsAsync();
                }
            }
        }

        /// <summary>
        /// Years are handled in repository order; the question is asked only at the first year that
        /// has manual files, and answering anything but Yes returns at once, so no year is
        /// processed.
        /// </summary>
        public Task ProcessManualUpdatesAsync()
        {
            var showUnprocessedFiles = false;
            var manualUpdateSuccess = true;
            var unprocessedFiles = Enumerable.Empty<string>();
            foreach (var year in _formMasterRepository.AvailableYears)
            {
                var updateFacilitator = CreateUpdateFacilitator(year);
                if (!updateFacilitator.CheckForManualUpdates(out var manualFiles))
                    continue;

                if (!showUnprocessedFiles)
                {
                    var userConfirmed = SimpleMessage.ShowDialog(null, "Manual Update Detected",
                        "Files exist in the manual update directory.  Would you like to bypass the normal update process and apply those files instead?",
                        SollavoDialogIcons.Question, MessageBoxButton.YesNo);

                    if (userConfirmed != MessageBoxResult.Yes)
                        return Task.FromResult(0);

                    showUnprocessedFiles = true;
                }

                // After processing, the year is checked again; any files still present count as
                // unprocessed for that year.
                updateFacilitator.ProcessManualUpdates(manualFiles);

                // Case: We need to determine if we processed all the manual updates
                var manualUpdateComplete = !updateFacilitator.CheckForManualUpdates(
                    out manualFiles);
                // A single year with leftover files turns the summary into the warning listing
                // those files.
                manualUpdateSuccess &= manualUpdateComplete;
                if (!manualUpdateComplete)
                    unprocessedFiles = unprocessedFiles.Concat(manualFiles.Select(x => $"  {Path.GetFileName(x)}"));
            }

            // A summary is shown only if at least one year had manual files and the user agreed to
            // process them.
            if (showUnprocessedFiles)
            {
                if (manualUpdateSuccess)
                {
                    SimpleMessage.ShowDialog(null, "Manual Update Complete",
                        "All manual updates have been processed", SollavoDialogIcons.Information, MessageBoxButton.OK);
                }
                else
                {
                    var files = string.Join(Environment.NewLine, unprocessedFiles);
                    SimpleMessage.ShowDialog(null, "Unprocessed Files",
                        $"Failed to process the following files:\r\n{files}", SollavoDialogIcons.Warning, MessageBoxButton.OK);
                }
            }
            return Task.FromResult(0);
        }

        private static bool AllowChangesInManifest()
        {
            // True only when the AllowChangesInManifest app setting exists and equals "true" in
            // any letter case.
            return ConfigurationManager.AppSettings.AllKeys.Contains("AllowChangesInManifest") &&
                   ConfigurationManager.AppSettings.Get("AllowChangesInManifest").EqualsIgnoreCase("true");
        }

        public static bool IgnoreValidations(int year)
        {
            // Years before 2016, or any year when AllowChangesInManifest is on, get a forms
            // manifest validator that accepts every manifest (see CreateUpdateFacilitator).
            return year < 2016 || AllowChangesInManifest();
        }

        /// <summary>
        /// Only IOException is caught and logged; the forms are then treated as an empty list, and
        /// other exceptions propagate to the caller.
        /// </summary>
        private async Task<IEnumerable<FormMasterId>> GetUsedForms()
        {
            try
            {
                return (await _usedFormsProvider.GetUsedFormsAsync()).Memoize();
            }
            catch (IOException ex)
            {
                Logger.WarnException("Could not read used forms", ex);
                return Enumerable.Empty<FormMasterId>();
            }
        }

        /// <summary>
        /// Returns true when no update was needed and no dialog was required, otherwise the result
        /// worked out by the completion handler. Passing both progressViewModel and closeDialog
        /// makes the caller's dialog host the run; otherwise a dialog of its own is used.
        /// </summary>
        private async Task<bool> UpdateFormMasters(IEnumerable<FormMasterId> formMasterIds = null,
            bool showDialogIfNoUpdateNeeded = false,
            bool closeIfCompletedSuccessfully = true,
            UpdateProgressViewModel progressViewModel = null,
            Action closeDialog = null)
        {
            IDictionary<int, IEnumerable<FormMasterId>> formsPerYear;
            int[] years;
            if (formMasterIds != null)
            {
                // With explicit IDs, only the years that appear among them are updated, and each
                // year is filtered to its own IDs; e.g. IDs from 2019 and 2021 give years {2019,
                // 2021}.
                var cachedFormMasterIds = formMasterIds.Memoize();
                formsPerYear = cachedFormMasterIds
                    .GroupBy(i => i.Year)
                    .ToDictionary(g => g.Key, g => g.AsEnumerable());
                years = formsPerYear.Keys.ToArray();
            }
            else
            {
                formsPerYear = null;
                years = _formMasterRepository.AvailableYears.ToArray();
            }

            // The own dialog is created lazily, on first access in ShowDialog or closeDialog,
            // because the early return below may make it unnecessary.
            Lazy<ProgressDialog<UpdateEventArgs>> ownDialog = null;
            // If only one of the two is supplied, both are replaced, so a caller's view model is
            // not used without its close action.
            if (progressViewModel == null || closeDialog == null)
            {
                progressViewModel = new MultiYearUpdateProgressViewModel(UpdateTypes.Forms);
                ownDialog = new Lazy<ProgressDialog<UpdateEventArgs>>(() =>
                {
                    var dialog = new ProgressDialog<UpdateEventArgs>(progressViewModel)
                    {
                        Owner = Application.Current.GetCurrentActiveWindow(),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    return dialog;
                });
                closeDialog = () => ownDialog.Value.Close();
            }

            var updateResult = false;
            // The handler is attached before any update starts, so it sees the completion event
            // raised during the run.
            progressViewModel.UpdateCompletedEvent += (sender, args) =>
            {
                if (args == null)
                    return;

                // A run counts as successful if it completed without errors, or completed with
                // errors while some forms were unavailable; CompletedWithErrors with no
                // unavailable forms gives false.
                updateResult = progressViewModel.OverallStatus == OperationStatus.CompletedSuccessfully ||
                               (progressViewModel.OverallStatus == OperationStatus.CompletedWithErrors &&
                                progressViewModel.UnavailableForms.Any());

                // The dialog closes itself only when the caller asked for it, everything
                // succeeded, and the view model does not allow the dialog-closed action.
                if (closeIfCompletedSuccessfully && progressViewModel.OverallStatus == OperationStatus.CompletedSuccessfully && !progressViewModel.CanExecuteDialogClosedEvent)
                    // all good, just close it
                    closeDialog();
            };

            UpdateInProgress = true;
            var usedForms = await GetUsedForms();

            // ReSharper disable once ExpressionIsAlwaysNull
            var facilitators = years
                .Select(year =>
                {
                    // Without explicit IDs, every year is filtered against the used forms.
                    var formIds = (formsPerYear == null) ? usedForms : formsPerYear[year];
                    var updateFacilitator = CreateUpdateFacilitator(year);
                    updateFacilitator.FilterFormsForUpdate += (sender, args) =>
                    {
                        FilterFormsForSpecificUpdate(args, progressViewModel, formIds);
                    };
                    return new { Year = year, Facilitator = updateFacilitator };
                })
                .Memoize();
            try
            {
                // The pre-check uses each year's "FRMFT" record; if no year has a form needing an
                // update, the method returns true and the own dialog is never created.
                if (!showDialogIfNoUpdateNeeded)
                {
                    // we don't want to unnecessarily show the dialog, so we'll check to see if any facilitator
                    // has forms needing updating.
                    var result = await Task.WhenAll(facilitators.Select(f =>
                    {
                        var manifestInfo = _formMasterRepository.GetManifestServer(f.Year).AppRecord("FRMFT", true);
                        return Task.Run(() => f.Facilitator.FormsNeedingUpdate(manifestInfo).Any());
                    }));
                    if (result.All(r => !r))
                        return true;
                }

                // The filter adds to UnavailableForms during the run, so forms left from an
                // earlier run are cleared first.
                progressViewModel.UnavailableForms.Clear();
                var updateTasks = facilitators.Select(f => f.Facilitator.AutomaticUpdate(
                    progressViewModel.EventProgress, progressViewModel.Token,
                    UpdateTypes.Forms)).ToArray();

                // ShowDialog blocks until the dialog closes, so updateResult is read only after
                // the completion handler has run. With an outer dialog the update tasks are
                // awaited instead.
                ownDialog?.Value.ShowDialog();
                if (ownDialog == null)
                    await Task.WhenAll(updateTasks);

                // Subscribers are notified only on a positive result.
                if (updateResult)
                    _updateComplete.OnNext(Unit.Default);

                return updateResult;
            }
            finally
            {
                // Runs on every exit, including the early return and exceptions, so the flag is
                // reset and every facilitator disposed.
                UpdateInProgress = false;
                facilitators.ForEach(f => f.Facilitator.Dispose());
            }
        }

        private IProgramUpdater CreateProgramUpdater(int year)
        {
            // Installers for a year are expected under <root>\\Assets\\<year>\\Program.
            var installerRoot = Path.Combine(_formMasterRepository.RootDirectory, "Assets");
            IServerInfo serverInfo;
            // The server info file is opened read-only with FileShare.ReadWrite, so it can be read
            // while another process has it open for writing.
            using (var reader = new StreamReader(new FileStream(new FileInfo(_serverInfoPathProvider.Path).FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                serverInfo = new ServerInfoAdapter(new CsvServerInfoRepository(reader));
            return new FileBasedProgramUpdater(serverInfo,
                                               year.ToString(CultureInfo.InvariantCulture),
                                               Path.Combine(installerRoot, year.ToString(), "Program"),
                                               "Sollavo");
        }

        /// <summary>
        /// Each facilitator handles one year: update logs go to
        /// &lt;root&gt;\\UpdateLogs\\&lt;year&gt;, downloads to &lt;root&gt;\\Assets, and it
        /// carries its own program updater and manifest change monitor; CD updates are turned off.
        /// </summary>
        private UpdateFacilitator CreateUpdateFacilitator(int year)
        {
            var updateLogManager = new FileBasedUpdateLogManager(Path.Combine(_formMasterRepository.RootDirectory, "UpdateLogs", year.ToString()));
            var updateFilesRoot = Path.Combine(_formMasterRepository.RootDirectory, "Assets");
            var formUpdateFacilitator = new UpdateFacilitator(
                year.ToString(CultureInfo.InvariantCulture), // appId
                "IF.mft", //appManifestFileName
                updateFilesRoot, // local directory where files are downloaded
                _serverInfoPathProvider.Path, // local path of the server info file
                _dataAccessor,  // handles downloaded files
                _manifestChangeMonitorFactory.GetChangeMonitor(year),
                CreateProgramUpdater(year),
                updateLogManager)
            {
                CdUpdateDisabled = true
            };

            // See IgnoreValidations for which years bypass manifest validation.
            if (IgnoreValidations(year))
                formUpdateFacilitator.FormsManifestValidator = new AlwaysValidManifestValidator();

            return formUpdateFacilitator;
        }

        /// <summary>
        /// Downloads the app manifest for a year and makes sure the matching full forms manifest is
        /// present; returns null when any download is not Complete, and otherwise the parsed app
        /// manifest.
        /// </summary>
        private CsvAppManifestRepository UpdateManifest(int year)
        {
            var productYearString = year.ToString(CultureInfo.InvariantCulture);
            var appUpdater = new AppManifestUpdater(_serverInfo,
                productYearString,
                "IF.mft",
                _dataAccessor,
                _manifestChangeMonitorFactory.GetChangeMonitor(year));

            byte[] bytes;
            do
            {
                // The download is repeated while every returned byte is zero; any result other
                // than Complete ends the method with null.
                var updateResult = appUpdater.GetLatest(CancellationToken.None, out bytes);

                if (updateResult != UpdateResult.Complete)
                    return null;

            } while (bytes.Sum(b => b) == 0);

            var repository = CsvAppManifestRepository.FromBytes(bytes);

            var workingManifestFormsRecord = repository.GetRecord("FRMFT", productYearString);

            var manifestPath = GetFullManifestPath(workingManifestFormsRecord, year);
            var currentCachedManifest = _dataAccessor.Load<UnversionedBinaryData>(manifestPath);

            // When the app manifest is no newer and the cached full forms manifest loads, nothing
            // more is downloaded or committed.
            if (!appUpdater.IsNewerManifestAvailable(workingManifestFormsRecord) && currentCachedManifest != null)
                return repository;

            //We don't actually have to get the server here, but we need the local path to be right for validation.
            //If we started with secure or dual server forms manifests, we can support that.
            var formsManifestUpdater = new FormsManifestUpdater(_serverInfo,
                productYearString,
                $"Assets\\{year}\\Manifests",
                _dataAccessor);
            var formResult = formsManifestUpdater.GetLatest(workingManifestFormsRecord, CancellationToken.None);

            if (formResult != UpdateResult.Complete)
                return null;

            // The new app manifest is committed only after its forms manifest was fetched, so a
            // failed forms download leaves the app manifest uncommitted.
            appUpdater.CommitRecord(bytes);
            return repository;
        }

        /// <summary>
        /// The product year's manifest is updated first; if that fails, no other year is looked at.
        /// </summary>
        private void CheckAndUpdateManifests()
        {
            var yearsToUpdate = new List<int>();
            var workingAppRepository = UpdateManifest(ApplicationConstants.ProductYear);
            if (workingAppRepository == null)
                return;

            // Earlier years, from FirstFormYear up to but not including ProductYear, are only
            // updated when their stored full manifest file is missing; their UpdateManifest
            // results are not checked.
            for (var year = ApplicationConstants.FirstFormYear; year < ApplicationConstants.ProductYear; year++)
            {
                var yearManifestInfo = workingAppRepository.GetRecord("FRMFT", year.ToString());
                if (yearManifestInfo == null)
                {
                    Logger.Warn($"Missing form year {year} from manifest.");
                    continue;
                }
                var fullManifestPath = GetFullManifestPath(yearManifestInfo, year);
                if (!_dataAccessor.List(fullManifestPath).Any())
                {
                    yearsToUpdate.Add(year);
                }
            }

            if (!yearsToUpdate.Any())
                return;

            foreach (var year in yearsToUpdate)
            {
                UpdateManifest(year);
            }
        }

        /// <summary>
        /// Builds the relative path of a full forms manifest from the record's server file name and
        /// its version padded to five digits, e.g. name "forms", version 42, year 2020 gives
        /// "Assets\\2020\\Manifests\\forms.full.00042". A null record gives an empty string.
        /// </summary>
        private string GetFullManifestPath(IStoredItemDescriptor workingManifestFormsRecord, int year)
        {
            if (workingManifestFormsRecord == null)
                return "";
            var version = workingManifestFormsRecord.Metadata[AppManifestMetadata.Version].AsInt32;
            var fileName = workingManifestFormsRecord.Metadata[AppManifestMetadata.ServerFileName].AsString +
                ".full." +
                version.ToString("00000");
            return $"Assets\\{year}\\Manifests\\{fileName}";
        }

        /// <summary>
        ///     Filters out forms not in the used forms.
        ///     Forms not in Form Master repository (not available in system) are also filtered (leave überforms).
        /// </summary>
        /// <param name="e">Filter args.</param>
        /// <param name="progressVm">View model that use collection of unavailable forms for notifications.</param>
        /// <param name="forms">Used forms.</param>
        static void FilterFormsForSpecificUpdate(FilterFormsForUpdateEventArgs e, UpdateProgressViewModel progressVm,
            IEnumerable<FormMasterId> forms)
        {
            // Forms kept for the update go into e.Filtered; used forms that cannot be updated are
            // collected and handed to the view model at the end, if one is given.
            var unavailableForm = new List<IStoredItemDescriptor>();
            var cachedUsedForms = forms.Memoize();
            // Holds the sets of forms already kept; later forms with the same set are kept too, so
            // the outcome depends on the order of e.Forms.
            var exceptions = new HashSet<string>();
            foreach (var form in e.Forms)
            {
                // A form counts as used when some used-form ID has the same name and the same year
                // as the form's metadata.
                var isUsed = cachedUsedForms.Any(f => f.Name == form.Id.AsString
                                               && f.Year == form.Metadata.GetValue(
                                                               FormMasterMetadata
                                                                   .Year)
                                                               .AsInt32);
                // True for every form except the four IDs "B", "WRKMISC", "WRKSHT" and "WRKTXT",
                // which are never reported as unavailable.
                var isNotUsedExceptionForm = form.Id.ToString() != "B" && form.Id.ToString() != "WRKMISC" &&
                                             form.Id.ToString() != "WRKSHT" && form.Id.ToString() != "WRKTXT";
                var originalVer = form.Metadata.GetValue(FormMasterMetadata.OriginalVer);
                var jurisdiction = form.Metadata.GetValue(FormMasterMetadata.Jurisdiction);
                var formtype = form.Metadata.GetValue(FormMasterMetadata.FormType);
                var formGroup = form.Metadata.GetValue(FormMasterMetadata.FormGroup);
                var version = form.Metadata.GetValue(FormMasterMetadata.FormVer);
                var set = form.Metadata.GetValue(FormMasterMetadata.Set).AsString;

                var hasFullFormMetadata = originalVer != null && jurisdiction != null && formtype != null && formGroup != null &&
                            version != null;
                // A full form needs all five metadata values present and OriginalVer of at least
                // 1; any other form goes to the branch below.
                var isFullForm = hasFullFormMetadata && originalVer.AsInt32 >= 1;

                // überforms don't have syW2 and/or syFRM available for them
                if (!isFullForm)
                {
                    // Non-full forms are never updated; a used one outside the four excepted IDs
                    // is reported as unavailable.
                    if (isUsed && isNotUsedExceptionForm)
                        unavailableForm.Add(form);
                }
                else if (!(!isUsed && formGroup.AsString != "h" && version.AsInt32 <= 0) || exceptions.Contains(set))
                {
                    if (!string.IsNullOrWhiteSpace(set)) exceptions.Add(set);
                    e.Filtered.Add(form);
                }
            }
            progressVm?.UnavailableForms.AddRange(unavailableForm);
        }

        /// <summary>
        /// Launches the stored installer through the shell once the application has closed; a
        /// launch failure is logged and not rethrown, so shutdown goes on.
        /// </summary>
        public Task OnApplicationClosed()
        {
            // once the application closes we'll want to start the downloaded installer
            if (_pendingApplicationUpdate.IsNullOrWhiteSpace())
                return Task.FromResult(0);
            try
            {
                Process.Start(new ProcessStartInfo(_pendingApplicationUpdate) { UseShellExecute = true });
            }
            catch (Exception e)
            {
                Logger.WarnException("While starting downloaded application update", e);
            }

            return Task.FromResult(0);
        }

        #region Nested classes

        /// <summary>
        /// Forwards every report to the wrapped progress except UpdateComplete, which is held until
        /// ReportPendingComplete; if several arrive, the last one is kept.
        /// </summary>
        private class ProgressUpdateWrap : IProgressWithEvent<UpdateEventArgs>
        {
            private readonly IProgressWithEvent<UpdateEventArgs> _inner;
            private UpdateEventArgs _pendingComplete;

            public ProgressUpdateWrap(IProgressWithEvent<UpdateEventArgs> inner)
            {
                _inner = inner;
                _inner.ProgressChanged += InnerOnProgressChanged;
            }

            private void InnerOnProgressChanged(object sender,
                EventArgs<UpdateEventArgs> eventArgs)
            {
                ProgressChanged?.Invoke(sender, eventArgs);
            }

            public void Report(UpdateEventArgs value)
            {
                if (value.Event == UpdateEvent.UpdateComplete)
                    _pendingComplete = value;
                else
                    _inner.Report(value);
            }

            public void ReportPendingComplete()
            {
                // Does nothing when no UpdateComplete was reported.
                if (_pendingComplete != null)
                    _inner.Report(_pendingComplete);
            }

            public event EventHandler<EventArgs<UpdateEventArgs>> ProgressChanged;

            /// <summary>
            /// Only unhooks from the inner progress; the inner object itself is not disposed.
            /// </summary>
            public void Dispose()
            {
                _inner.ProgressChanged -= InnerOnProgressChanged;
            }
        }

        #endregion
    }
}
