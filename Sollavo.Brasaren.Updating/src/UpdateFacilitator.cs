/*
 * Drives one year's update for the app named by _appId, which is also parsed as the year.
 * AutomaticUpdate runs RunUpdate on a worker. That run may check for a new program and download
 * it. It then fetches the app manifest and reads its forms record, fetching the forms manifest
 * when it is newer or absent. From that manifest it picks the forms whose latest revision beats
 * the highest local master, downloads them and moves each one into the Latest or Patches folder.
 * Every stage is reported through an IProgress, and _stepEnd holds the event that closes the
 * current stage so a thrown exception can be reported against it. Per-file outcomes go to the
 * update log manager, which is cleared when the forms update starts and saved as it goes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Sollavo.Brasaren.Updating.Server;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Storage;
using Sollavo.Runtime;
using Sollavo.Runtime.Download;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage.Csv;
using Sollavo.Runtime.Structure.Manifests;
using Sollavo.Runtime.Structure.Manifests.App;
using Sollavo.Runtime.Structure.Manifests.App.Storage.Csv;

using SollavoLog=Gibraltar.Agent.Log;

namespace Sollavo.Brasaren.Updating
{
    /// <summary>
    /// Runs one year's update: the program check and download through the program updater, then
    /// the app and forms manifests, the form masters the manifest lists newer than the local ones,
    /// and their processing into the year's masters folder. Each stage is reported as an
    /// <see cref="UpdateEventArgs"/> and each form is written to the day's update log.
    /// </summary>
    public class UpdateFacilitator : IDisposable
    {
        /// <summary>
        /// The app id doubles as the year: FormsNeedingUpdate and ProcessUpdateFile parse it with
        /// int.Parse, which throws for any non-numeric id.
        /// </summary>
        private readonly string _appId;
        private readonly string _appManifestFileName;
        private readonly string _root;
        private readonly string _serverInfoPath;
        private readonly IDataAccessor _accessor;
        private readonly IManifestChangeMonitor _manifestMonitor;
        private readonly IProgramUpdater _programUpdater;
        private readonly IUpdateLogManager _updateLogManager;
        /// <summary>
        /// Lazy, so the server list file is read only when a forms update first needs it, and then
        /// only once per facilitator; the program step does not use it.
        /// </summary>
        private readonly Lazy<IServerInfo> _serverInfo;
        // The event that ends the step under way; an exception out of the step reports it failed.
        private UpdateEvent _stepEnd;

        public UpdateFacilitator(string appId, string appManifestFileName, string root, string serverInfoPath,
                                 IDataAccessor accessor, IManifestChangeMonitor manifestMonitor,
                                 IProgramUpdater programUpdater, IUpdateLogManager updateLogManager)
        {
            _appId = appId;
            _appManifestFileName = appManifestFileName;
            _root = root;
            _serverInfoPath = serverInfoPath;
            _accessor = accessor;
            _manifestMonitor = manifestMonitor;
            _programUpdater = programUpdater;
            _updateLogManager = updateLogManager;
            _serverInfo = new Lazy<IServerInfo>(() => ServerInfoAdapter.FromFile(_serverInfoPath));
            // A default validator; callers can replace it through the property before an update
            // runs.
            FormsManifestValidator = new FormsManifestValidator();
        }

        /// <summary>
        /// No update is read from a CD when set.
        /// </summary>
        public bool CdUpdateDisabled { get; set; }

        /// <summary>
        /// Checks the downloaded forms manifest before its forms are used.
        /// </summary>
        public IFormsManifestValidator FormsManifestValidator { get; set; }

        /// <summary>
        /// Raised with the forms of the manifest; the handlers put the forms to update in
        /// <see cref="FilterFormsForUpdateEventArgs.Filtered"/>. With no handler every form is kept.
        /// </summary>
        public event EventHandler<FilterFormsForUpdateEventArgs> FilterFormsForUpdate;

        /// <summary>
        /// The year's masters: Latest, Original and Patches, as the file-based master repository
        /// reads them.
        /// </summary>
        public string MastersPath => Path.Combine(_root, _appId, "Masters");

        /// <summary>
        /// DownloadPath, ManualUpdatePath and ProgramPath sit beside Masters under root/appId.
        /// </summary>
        public string DownloadPath => Path.Combine(_root, _appId, "Downloads");

        public string ManualUpdatePath => Path.Combine(_root, _appId, "ManualUpdates");

        public string ProgramPath => Path.Combine(_root, _appId, "Program");

        /// <summary>
        /// Where the app manifest updater and the manifest server keep the year's manifests.
        /// </summary>
        private string ManifestsPath => $"Assets/{_appId}/Manifests";

        #region Forms needing update

        /// <summary>
        /// The forms of the stored forms manifest named by the app record that are kept by the
        /// filter and whose latest revision is newer than the local master.
        /// </summary>
        public IEnumerable<UpdateFormMasterId> FormsNeedingUpdate(IStoredItemDescriptor manifestInfo)
        {
            // Null covers three cases: no record, no stored manifest, or a failed validation. Each
            // of them yields no forms.
            var descriptors = LoadFormsManifest(manifestInfo);
            if (descriptors == null)
            {
                return Enumerable.Empty<UpdateFormMasterId>();
            }

            var args = new FilterFormsForUpdateEventArgs(descriptors);
            // Copied to a local once, so the null check and the call see the same handler list
            // even if handlers change in between.
            var handler = FilterFormsForUpdate;
            if (handler == null)
            {
                // Without handlers every descriptor is kept. With handlers, only what they add to
                // Filtered is considered, so a handler that adds nothing leads to no updates.
                args.Filtered.AddRange(descriptors);
            }
            else
            {
                handler(this, args);
            }

            var year = int.Parse(_appId);
            var result = new List<UpdateFormMasterId>();
            // Distinct drops a descriptor that handlers added more than once.
            foreach (var descriptor in args.Filtered.Distinct())
            {
                // the manifest leaves empty cells unset, and GetValue throws for an unset key
                var metadata = descriptor.Metadata;
                if (!metadata.HasValue(FormMasterMetadata.MasterName) || !metadata.HasValue(FormMasterMetadata.LatestRev))
                {
                    continue;
                }

                var name = metadata.GetValue(FormMasterMetadata.MasterName);
                var latestRev = metadata.GetValue(FormMasterMetadata.LatestRev);
                // Revisions of zero or less are skipped.
                if (latestRev.AsInt32 <= 0)
                {
                    continue;
                }

                // Period is optional; an empty cell becomes null in the id.
                var period = metadata.HasValue(FormMasterMetadata.Period) ? metadata.GetValue(FormMasterMetadata.Period).AsInt32 : (int?)null;
                var localVersion = LocalVersion(name.AsString);
                // Example: local version 3 with latest revision 5 passes and yields an id for
                // revision 5 with CurrentVersion 3; local 5 with latest 5 is skipped.
                if (localVersion >= latestRev.AsInt32)
                {
                    continue;
                }

                var id = FormMasterId.Create(year, name.AsString, period, latestRev.AsInt32);
                // The third argument is true only when no local master exists, because
                // LocalVersion returns 0 in that case.
                result.Add(new UpdateFormMasterId(id, false, localVersion == 0) { CurrentVersion = localVersion });
            }
            return result;
        }

        private List<IStoredItemDescriptor> LoadFormsManifest(IStoredItemDescriptor manifestInfo)
        {
            if (manifestInfo == null)
            {
                return null;
            }

            var fileName = FormsManifestFileName(manifestInfo);
            var data = _accessor.Load<UnversionedBinaryData>(Path.Combine(ManifestsPath, fileName));
            if (data == null || data.Bytes == null)
            {
                return null;
            }

            if (!FormsManifestValidator.IsValid(manifestInfo, data))
            {
                SollavoLog.Warning("MastersUpdate", "Invalid forms manifest", "The forms manifest {0} failed validation.", fileName);
                return null;
            }

            // The repository opens a new MemoryStream over the bytes when asked. ToList reads
            // every row before the using block disposes the repository.
            using (var repository = new CsvFormMasterMetadataRepository(() => new MemoryStream(data.Bytes)))
            {
                return repository.Descriptors.ToList();
            }
        }

        /// <summary>
        /// The name under which the forms manifest of the app record is stored in the manifests folder.
        /// </summary>
        private static string FormsManifestFileName(IStoredItemDescriptor manifestInfo)
        {
            // Example: server file name "forms" and version 42 give "forms.full.00042", with the
            // version padded to five digits.
            return manifestInfo.Metadata[AppManifestMetadata.ServerFileName].AsString + ".full."
                   + manifestInfo.Metadata[AppManifestMetadata.Version].AsInt32.ToString("00000");
        }

        /// <summary>
        /// The highest version of the master in the Latest folder, 0 when there is none.
        /// </summary>
        private int LocalVersion(string masterName)
        {
            var latest = Path.Combine(MastersPath, "Latest");
            // No Latest folder means no local master, so any positive revision counts as newer.
            if (!Directory.Exists(latest))
            {
                return 0;
            }

            var version = 0;
            // The wildcard can match more than this master's files, so each name is parsed and its
            // master name compared exactly.
            foreach (var file in Directory.GetFiles(latest, $"{masterName}.*.*.*{RuntimeConstants.MasterFileExtension}"))
            {
                if (StorageFormMasterIdParser.Default.TryParse(Path.GetFileNameWithoutExtension(file), out var id)
                    && id.Name == masterName && id.Version.GetValueOrDefault() > version)
                {
                    // A file with no parsed version counts as 0. The result is the highest version
                    // found, so files at versions 2 and 4 give 4.
                    version = id.Version.GetValueOrDefault();
                }
            }
            return version;
        }

        #endregion

        #region Automatic update

        /// <summary>
        /// Runs the update of the given kinds on a worker; the task ends after the last event
        /// (UpdateCompleted, or UpdateCancelled when the token was cancelled).
        /// </summary>
        public Task AutomaticUpdate(IProgress<UpdateEventArgs> progress, CancellationToken cancellationToken, UpdateTypes updateTypes)
        {
            // Exceptions from the steps are caught inside RunUpdate, so a failed step still ends
            // with the final event instead of a faulted task.
            return Task.Run(() => RunUpdate(progress, cancellationToken, updateTypes));
        }

        private void RunUpdate(IProgress<UpdateEventArgs> progress, CancellationToken cancellationToken, UpdateTypes updateTypes)
        {
            // Reported before the try, so a listener sees the start even when the first step
            // fails.
            Report(progress, UpdateEvent.UpdateStarted, new UpdateItem(_appId));
            try
            {
                // Each step is skipped when cancellation was requested before it begins. A request
                // made during a step is left to the callees that receive the token.
                if (updateTypes.HasFlag(UpdateTypes.Program) && !cancellationToken.IsCancellationRequested)
                {
                    // An exception here also skips the forms step, because both steps share one
                    // try.
                    UpdateProgram(progress, cancellationToken);
                }
                if (updateTypes.HasFlag(UpdateTypes.Forms) && !cancellationToken.IsCancellationRequested)
                {
                    UpdateForms(progress, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                SollavoLog.Warning("MastersUpdate", "Update failed", "The {0} update failed: {1}", _appId, ex.Message);
                // Writes the error text into the log entry keyed "Update" and saves the log.
                var entry = _updateLogManager["Update"];
                entry.Name = _appId;
                entry.Info = ex.Message;
                _updateLogManager.MergeOrAdd();
                // _stepEnd holds the end event of the step that threw, so a listener waiting for
                // that event gets a Failed result instead of no event.
                Report(progress, _stepEnd, new UpdateItem(_appId, UpdateResult.Failed));
            }
            // Sent after the try, also when a step threw. A token cancelled at any point before
            // this turns it into UpdateCancelled, even if every step finished.
            Report(progress, cancellationToken.IsCancellationRequested ? UpdateEvent.UpdateCancelled : UpdateEvent.UpdateCompleted, new UpdateItem(_appId));
        }

        private void UpdateProgram(IProgress<UpdateEventArgs> progress, CancellationToken cancellationToken)
        {
            // Set before the first report, so a throw from the availability check ends this stage
            // as failed.
            _stepEnd = UpdateEvent.CollectingProgramInfoSuccess;
            Report(progress, UpdateEvent.CollectingProgramInfo, new UpdateItem("Program"));
            var available = _programUpdater.IsProgramUpdateAvailable(out var updateParams, cancellationToken);
            // The stage ends with Success, or with SuccessWithProgramUpdateAvailable when a newer
            // program exists.
            Report(progress, UpdateEvent.CollectingProgramInfoSuccess,
                   new UpdateItem("Program", available ? UpdateResult.SuccessWithProgramUpdateAvailable : UpdateResult.Success));
            if (!available)
            {
                return;
            }

            // From here on, a failure closes the download stage instead.
            _stepEnd = UpdateEvent.CompletedDownloadingProgramUpdate;
            Report(progress, UpdateEvent.StartDownloadingProgramUpdate, new UpdateItem(updateParams.UpdateFileName));
            var downloaded = _programUpdater.GetProgram(updateParams, cancellationToken, out var updateName);
            // A rooted name from the updater is used as given; a bare name is placed under
            // ProgramPath.
            var updatePath = Path.IsPathRooted(updateName) ? updateName : Path.Combine(ProgramPath, updateName);
            Report(progress, UpdateEvent.CompletedDownloadingProgramUpdate,
                   new UpdateItem(updatePath, downloaded ? UpdateResult.Success : UpdateResult.Failed));
        }

        private void UpdateForms(IProgress<UpdateEventArgs> progress, CancellationToken cancellationToken)
        {
            _stepEnd = UpdateEvent.ConnectManifestSuccess;
            // The log is made ready and emptied first, so this run's entries start from a clean
            // log.
            _updateLogManager.ReadyToLog = true;
            _updateLogManager.Clear();

            // the app manifest names the forms manifest
            Report(progress, UpdateEvent.ConnectManifest, new UpdateItem(_appManifestFileName));
            // Reading _serverInfo.Value here loads the server list on first use.
            var appUpdater = new AppManifestUpdater(_serverInfo.Value, _appId, _appManifestFileName, _accessor, _manifestMonitor);
            var connectResult = appUpdater.GetLatest(cancellationToken, out var appManifestBytes);
            Report(progress, UpdateEvent.ConnectManifestSuccess, new UpdateItem(_appManifestFileName, connectResult));
            // Any result other than Success stops the forms update once the failure is logged.
            if (connectResult != UpdateResult.Success)
            {
                LogFailure(_appManifestFileName, connectResult);
                return;
            }

            _stepEnd = UpdateEvent.CollectingInfoSuccess;
            Report(progress, UpdateEvent.CollectingInfo, new UpdateItem(_appId));
            IStoredItemDescriptor formsRecord;
            // The forms record is read, and the repository disposed, before any further fetching.
            using (var repository = CsvAppManifestRepository.FromBytes(appManifestBytes))
            {
                formsRecord = repository.GetRecord(AppManifestRecords.Forms, _appId);
            }
            // When no forms record exists for this app id, the stage ends as NotFound.
            if (formsRecord == null)
            {
                Report(progress, UpdateEvent.CollectingInfoSuccess, new UpdateItem(_appId, UpdateResult.NotFound));
                LogFailure(_appManifestFileName, UpdateResult.NotFound);
                return;
            }

            // Checks whether the forms manifest named by the record is already in the manifests
            // folder.
            var formsManifestStored = _accessor.Load<UnversionedBinaryData>(Path.Combine(ManifestsPath, FormsManifestFileName(formsRecord))) != null;
            // The forms manifest is fetched when the app manifest announces a newer one or when
            // the local copy is missing.
            if (appUpdater.IsNewerManifestAvailable(formsRecord) || !formsManifestStored)
            {
                var manifestResult = new FormsManifestUpdater(_serverInfo.Value, _appId, ManifestsPath, _accessor).GetLatest(formsRecord, cancellationToken);
                if (manifestResult != UpdateResult.Success)
                {
                    Report(progress, UpdateEvent.CollectingInfoSuccess, new UpdateItem(_appId, manifestResult));
                    LogFailure(formsRecord.Metadata[AppManifestMetadata.ServerFileName].AsString, manifestResult);
                    return;
                }
                // The new app manifest is committed only after the forms manifest was fetched; a
                // failed fetch returns above, before the commit.
                appUpdater.CommitRecord(appManifestBytes);
            }

            // choosing the forms, which reads the manifest's cells, still collects the information
            var forms = FormsNeedingUpdate(formsRecord).ToList();
            Report(progress, UpdateEvent.CollectingInfoSuccess, new UpdateItem(_appId, UpdateResult.Success));
            Report(progress, UpdateEvent.UpdateItemsChosen, new UpdateItem(_appId) { Count = forms.Count });
            // With nothing to update the method returns here; UpdateItemsChosen has already told
            // the listener the count of 0.
            if (forms.Count == 0)
            {
                return;
            }

            // download
            _stepEnd = UpdateEvent.DownloadSourceCompleted;
            Report(progress, UpdateEvent.DownloadItemStarted, new UpdateItem(_appId));
            // A concurrent queue, because the download callback may run on whichever thread
            // FormsUpdater reports from.
            var downloaded = new ConcurrentQueue<DownloadItem>();
            var downloadProgress = new DirectProgress<DownloadEventArgs>(e =>
            {
                // Only per-item download events are handled; other download events are ignored.
                if (e.Event != DownloadEvent.DownloadItem || e.Item == null)
                {
                    return;
                }
                var result = UpdateItem.FromDownloadResult(e.Item.Result);
                var entry = LogEntry(e.Item.Name);
                // Stores "Success", or the name of the result otherwise, for example NotFound.
                entry.Downloaded = result == UpdateResult.Success ? "Success" : result.ToString();
                entry.TimeCompleted = DateTime.Now;
                if (result == UpdateResult.Success)
                {
                    // Only successful downloads are queued, so only they reach processing.
                    downloaded.Enqueue(e.Item);
                }
                Report(progress, UpdateEvent.DownloadItemCompleted, new UpdateItem(e.Item.Name, result));
            });
            new FormsUpdater(_serverInfo.Value, _appId, DownloadPath)
                .GetForms(formsRecord, forms, cancellationToken, new BlockingCollection<string>(), downloadProgress);
            Report(progress, UpdateEvent.DownloadSourceCompleted, new UpdateItem(_appId));

            // processing
            _stepEnd = UpdateEvent.ProcessingSourceCompleted;
            Report(progress, UpdateEvent.ProcessItemStarted, new UpdateItem(_appId));
            foreach (var item in downloaded)
            {
                // A failed move is reported as SuccessWithErrors for the item, while its log entry
                // records Failed.
                var processed = ProcessUpdateFile(item.LocalItem);
                LogEntry(item.Name).Processed = processed ? "Success" : "Failed";
                Report(progress, UpdateEvent.ProcessItemCompleted,
                       new UpdateItem(item.Name, processed ? UpdateResult.Success : UpdateResult.SuccessWithErrors));
            }
            Report(progress, UpdateEvent.ProcessingSourceCompleted, new UpdateItem(_appId));

            // Saves the log with every entry written during download and processing.
            _updateLogManager.MergeOrAdd();
        }

        private UpdateLogEntry LogEntry(string fileName)
        {
            // Locked because download callbacks and this thread may reach the log at the same
            // time. The lock makes the check and the creation of an entry one step.
            lock (_updateLogManager)
            {
                var isNew = !_updateLogManager.HasItem(fileName);
                // HasItem is read before the indexer, so the fields below are filled only for a
                // name the log did not already hold.
                var entry = _updateLogManager[fileName];
                if (isNew)
                {
                    entry.UpdateId = Guid.NewGuid();
                    entry.Name = fileName;
                    var info = UpdateFileInfo.GetUpdateFileInfo(fileName);
                    // A name that UpdateFileInfo cannot parse keeps the file name as the form name
                    // and gets an empty version.
                    entry.FormName = info == null ? fileName : info.MasterName;
                    entry.FormVersion = info == null ? "" : info.Version.ToString();
                }
                return entry;
            }
        }

        private void LogFailure(string name, UpdateResult result)
        {
            SollavoLog.Warning("MastersUpdate", "Update not available", "{0} could not be fetched: {1}", name, result);
            // The failure is written under the given name and saved at once, because the run stops
            // after it.
            var entry = LogEntry(name);
            entry.Downloaded = result.ToString();
            entry.Info = "The update server could not be reached or did not have the file.";
            _updateLogManager.MergeOrAdd();
        }

        private static void Report(IProgress<UpdateEventArgs> progress, UpdateEvent updateEvent, UpdateItem item)
        {
            // A null progress is allowed; nothing is reported then.
            progress?.Report(new UpdateEventArgs(updateEvent, item));
        }

        #endregion

        #region Processing

        /// <summary>
        /// Moves a downloaded master into Latest, or a patch into Patches/&lt;letter&gt;/&lt;name&gt;,
        /// under the names the file-based master repository reads.
        /// </summary>
        private bool ProcessUpdateFile(string file)
        {
            var info = UpdateFileInfo.GetUpdateFileInfo(file);
            // A name that does not parse, or a file that is gone, yields false without touching
            // the masters.
            if (info == null || !File.Exists(file))
            {
                return false;
            }

            try
            {
                var year = int.Parse(_appId);
                string target;
                if (info.UpdateFileType == UpdateFileType.Form)
                {
                    // A full master goes to Latest, with no period, under the name that
                    // StorageFormMasterIdFormatter gives its id.
                    var id = FormMasterId.Create(year, info.MasterName, null, info.Version);
                    target = Path.Combine(MastersPath, "Latest", StorageFormMasterIdFormatter.Default.Format(id) + RuntimeConstants.MasterFileExtension);
                }
                else
                {
                    // Patches go under the first letter and then the master name. For master "T1",
                    // year Y and a patch from 3 to 4, the file is Patches/T/T1/T1.Y.0.3.4 with the
                    // patch extension. An empty name makes Substring throw, and the catch turns
                    // that into false.
                    target = Path.Combine(MastersPath, "Patches", info.MasterName.Substring(0, 1), info.MasterName,
                                          $"{info.MasterName}.{year}.0.{info.PatchFromVersion}.{info.PatchToVersion}{RuntimeConstants.PatchFileExtension}");
                }

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                // File.Move throws when the target exists, so an existing copy is deleted first
                // and the new file takes its place.
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(file, target);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure reports false, and the source file stays where it was.
                SollavoLog.Warning("MastersUpdate", "Update not processed", "{0} could not be processed: {1}", file, ex.Message);
                return false;
            }
        }

        #endregion

        #region Manual updates

        /// <summary>
        /// Update files waiting in the manual update folder.
        /// </summary>
        public bool CheckForManualUpdates(out IEnumerable<string> manualFiles)
        {
            // Only files whose names UpdateFileInfo parses count; a missing folder gives an empty
            // list and false.
            manualFiles = Directory.Exists(ManualUpdatePath)
                ? Directory.GetFiles(ManualUpdatePath).Where(f => UpdateFileInfo.GetUpdateFileInfo(f) != null).ToList()
                : new List<string>();
            return manualFiles.Any();
        }

        /// <summary>
        /// Processes the manual update files as downloaded ones; files that fail stay in place.
        /// </summary>
        public void ProcessManualUpdates(IEnumerable<string> manualFiles)
        {
            // Each file gets its own outcome, and a failure does not stop the others.
            foreach (var file in manualFiles)
            {
                var processed = ProcessUpdateFile(file);
                // Keyed by the bare file name, while processing used the full path.
                var entry = LogEntry(Path.GetFileName(file));
                entry.Downloaded = "Manual";
                entry.Processed = processed ? "Success" : "Failed";
            }
            // The log is saved once, after all the files.
            _updateLogManager.MergeOrAdd();
        }

        #endregion

        public void Dispose()
        {
            // Disposing empties the log manager and does nothing else.
            _updateLogManager.Clear();
        }

        /// <summary>
        /// Reports on the calling thread, so downloads are seen in order before the call returns.
        /// </summary>
        private class DirectProgress<T> : IProgress<T>
        {
            private readonly Action<T> _report;

            public DirectProgress(Action<T> report)
            {
                _report = report;
            }

            public void Report(T value)
            {
                // Calls the action directly, whereas Progress<T> would post to a captured
                // synchronization context.
                _report(value);
            }
        }
    }
}
