/*
 * Stores form masters as zip files under one root folder, split into latest masters, original
 * masters and patches, with patches nested by the first letter of the form name and then the form
 * name. The constructor creates the folders, builds delegate-based item providers over each one,
 * starts file watchers, and fills the patch-span cache before priming the id cache. The id cache
 * needs the spans because the latest id list also holds versions that can be reached by patching.
 * Watcher events parse a file name into an id, drop the cached latest ids and publish that id.
 * When a master or descriptor has no file, lookups fall back to CanPatchToVersion, which picks a
 * lower stored version and asks the cached spans whether a patch chain reaches the target.
 */
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using  Sollavo.Runtime.Structure.Forms.Patch;
using Sollavo.Runtime.Structure.Manifests;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Subjects;
using  System.IO;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Serves both master lookups and patch annotations from the same on-disk root; every cache
    /// below belongs to one instance.
    /// </summary>
    public class FileBasedFormMasterRepository
        : IFormMasterRepository, IFormMasterAnnotationProvider
    {
        #region Fields...

        private readonly string _repoDir;
        private readonly string _latestDir;
        private readonly string _originalDir;
        private readonly string _patchesDir;
        /// <summary>
        /// Publishes ids of masters whose files were created, changed, renamed or deleted; only
        /// HandleFileChange feeds it.
        /// </summary>
        private readonly Subject<FormMasterId> _repoUpdated = new Subject<FormMasterId>();
        private readonly StorageFormMasterIdFormatter _masterIdFormatter = new StorageFormMasterIdFormatter();
        /// <summary>
        /// Descriptor cache keyed by id; the bool is true for descriptors stored through
        /// UpdateDescriptor, and such entries are excluded from later metadata merges in
        /// GetDescriptorByIdUnchecked.
        /// </summary>
        private readonly Dictionary<FormMasterId, Tuple<IFormMasterDescriptor, bool>> _descriptors = new Dictionary<FormMasterId, Tuple<IFormMasterDescriptor, bool>>();
        private IManifestServer _manifestServer;
        /// <summary>
        /// Passed into every FileBasedFormMaster this repository creates.
        /// </summary>
        private bool _json;

        public IManifestServer ManifestServer
        {
            get => _manifestServer;
            set
            {
                _manifestServer = value;
                // Clearing the metadata cache on a manifest change makes the next descriptor
                // lookup fetch metadata again; each assignment adds one more subscription.
                _manifestServer.ManifestChanged.Subscribe(x => { _knownMetadata.Clear(); });
            }
        }
        /// <summary>
        /// Id lists keyed by folder path; file events remove only the latest-folder entry, so the
        /// original-folder list is built once and kept.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<FormMasterId>> _cachedIds = new ConcurrentDictionary<string, List<FormMasterId>>();
        /// <summary>
        /// Metadata fetched from the manifest server, cached per id so each id is requested at most
        /// once until the manifest changes.
        /// </summary>
        private readonly ConcurrentDictionary<FormMasterId, IMetadata> _knownMetadata = new ConcurrentDictionary<FormMasterId, IMetadata>();

        /// <summary>
        /// Patch spans grouped by form name; every read and write takes a lock on this dictionary
        /// because watcher callbacks run on other threads.
        /// </summary>
        private readonly Dictionary<string, List<PatchSpan>> _patchSpans = new Dictionary<string, List<PatchSpan>>();
        /// <summary>
        /// Kept as a field so the obliterate methods can pause its events while they delete patch
        /// folders.
        /// </summary>
        private FileSystemWatcher _patchWatcher;

        #endregion

        #region Ctors and Operations...

        public FileBasedFormMasterRepository(string repoDir, bool jsonPresentation = false)
        {
            _repoDir = repoDir;
            _latestDir = Path.Combine(repoDir, "Latest");
            _originalDir = Path.Combine(repoDir, "Original");
            _patchesDir = Path.Combine(repoDir, "Patches");

            _json = jsonPresentation;

            // CreateDirectory does nothing for an existing folder; it ensures the watchers and
            // file scans below start on folders that exist.
            Directory.CreateDirectory(_latestDir);
            Directory.CreateDirectory(_originalDir);
            Directory.CreateDirectory(_patchesDir);

            Masters = CreateFormMasterProvider(_latestDir);
            OriginalMasters = CreateFormMasterProvider(_originalDir);
            Patches = CreatePatchMasterProvider(_patchesDir);

            // Order matters: spans must be cached before GetIdsFromCache runs, because the latest
            // id list is extended from the spans it finds.
            SetupFileWatchers();
            CachePatchSpans();
            GetIdsFromCache(_latestDir);
        }

        private void SetupFileWatchers()
        {
            // Watches only the top level of the latest folder, where master files sit directly.
            var watcher = new FileSystemWatcher
            {
                Filter = "*{0}".FormatWith(".sfsfmz"),
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite,
                InternalBufferSize = 65536,
                Path = _latestDir,
                EnableRaisingEvents = true
            };
            // All four events take the same path; for a rename, e.Name is the new file name.
            watcher.Created += (s, e) => HandleFileChange(e.Name, false);
            watcher.Changed += (s, e) => HandleFileChange(e.Name, false);
            watcher.Renamed += (s, e) => HandleFileChange(e.Name, false);
            watcher.Deleted += (s, e) => HandleFileChange(e.Name, false);

            // Includes subdirectories because patch files sit two levels down, under the letter
            // folder and then the form folder.
            _patchWatcher = new FileSystemWatcher
            {
                Filter = "*{0}".FormatWith(".sfspmz"),
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite,
                InternalBufferSize = 65536,
                Path = _patchesDir,
                IncludeSubdirectories = true,
                EnableRaisingEvents = true
            };
            _patchWatcher.Created += (s, e) => HandleFileChange(e.Name, true);
            _patchWatcher.Changed += (s, e) => HandleFileChange(e.Name, true);
            _patchWatcher.Renamed += (s, e) => HandleFileChange(e.Name, true);
            // A deletion also rebuilds every span from the files on disk, because HandleFileChange
            // only merges the named patch into the existing spans.
            _patchWatcher.Deleted += (s, e) => { HandleFileChange(e.Name, true); CachePatchSpans(); };
        }

        private void HandleFileChange(string fileName, bool isPatch)
        {
            FormMasterId id = null;
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            if (isPatch)
            {
                // A patch announces the master at its target version, so a patch ending at version
                // 5 of a form publishes that form's version-5 id.
                if (PatchMasterId.TryParse(fileNameWithoutExtension, out var patchId))
                {
                    id = FormMasterId.Create(
                        year: patchId.Year,
                        name: patchId.Name,
                        period: patchId.Period,
                        version: patchId.ToVersion);

                    lock (_patchSpans)
                    {
                        // The empty list is only a base for MergeSpans; the merged result replaces
                        // it under the same key.
                        if (!_patchSpans.TryGetValue(patchId.Name, out var spans))
                        {
                            spans = new List<PatchSpan>();
                            _patchSpans.Add(patchId.Name, spans);
                        }
                        _patchSpans[patchId.Name] = PatchSpan.MergeSpans(spans, new[] { patchId }).ToList();
                    }
                }
            }
            else
            {
                var idParser = new StorageFormMasterIdParser();
                // A name that fails to parse leaves id null, so nothing is published and the cache
                // is kept.
                idParser.TryParse(fileNameWithoutExtension, out id);
            }

            if (id != null)
            {
                // Dropping the entry makes the next MasterIds or Descriptors read rescan the
                // latest folder and the spans.
                _cachedIds.TryRemove(_latestDir, out var removed);
                _repoUpdated.OnNext(id);
            }
        }

        /// <summary>
        /// Rebuilds the spans from scratch under the lock: every patch file found anywhere under
        /// the patches folder is parsed, turned into spans and grouped by form name.
        /// </summary>
        private void CachePatchSpans()
        {
            lock (_patchSpans)
            {
                _patchSpans.Clear();

                var patchSearch = "*{0}".FormatWith(".sfspmz");
                foreach (var patchSpan in PatchSpan.CreateSpans(GetIds(_patchesDir, PatchMasterId.Parse, patchSearch, true)))
                {
                    List<PatchSpan> spans = null;
                    if (!_patchSpans.TryGetValue(patchSpan.FormName, out spans))
                    {
                        spans = new List<PatchSpan>();
                        _patchSpans.Add(patchSpan.FormName, spans);
                    }
                    spans.Add(patchSpan);
                }
            }
        }

        /// <summary>
        /// The patch watcher is paused so folder deletions do not fire one event per file; spans
        /// are rebuilt once at the end if any patch folder was removed. A failing name is logged,
        /// makes the result false and does not stop the rest.
        /// </summary>
        public bool BatchObliterate(IEnumerable<string> masterNames)
        {
            var dataChanged = false;
            var returnVal = true;
            _patchWatcher.EnableRaisingEvents = false;
            foreach (var masterName in masterNames)
            {
                try
                {
                    DoObliterateMaster(masterName, out var patchesModified);
                    if (patchesModified)
                    {
                        dataChanged = true;
                    }
                }
                catch (Exception exception)
                {
                    Gibraltar.Agent.Log.Warning(exception, "Masters", "Failed to Obliterate", @"Could not obliterate master '{0}'".FormatWith(masterName));
                    returnVal = false;
                }
            }

            if (dataChanged)
            {
                CachePatchSpans();
            }
            _patchWatcher.EnableRaisingEvents = true;

            return returnVal;
        }

        public bool ObliterateMaster(string masterName)
        {
            var dataChanged = false;
            var returnVal = true;
            _patchWatcher.EnableRaisingEvents = false;
            try
            {
                // The out argument is written inside DoObliterateMaster before the patch folder is
                // deleted, so even if that delete throws, dataChanged is true and the spans are
                // rebuilt.
                DoObliterateMaster(masterName, out dataChanged);
            }
            catch (Exception exception)
            {
                Gibraltar.Agent.Log.Warning(exception, "Masters", "Failed to Obliterate", @"Could not obliterate master '{0}'".FormatWith(masterName));
                returnVal = false;
            }

            if (dataChanged)
            {
                CachePatchSpans();
            }
            _patchWatcher.EnableRaisingEvents = true;
            // Runs whether or not the obliteration succeeded.
            ObliteratedMasters.MarkForFullDownload(masterName);
            return returnVal;
        }

        private void DoObliterateMaster(string masterName, out bool patchesModified)
        {
            // Matches files named as the master name followed by three dot-separated segments and
            // the master extension, in both the original and latest folders.
            var searchPattern = $"{masterName}.*.*.*.sfsfmz";
            patchesModified = false;
            if (DirectoryEx.SafeExists(_originalDir))
            {
                var files = Directory.GetFiles(_originalDir, searchPattern);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }
            if (DirectoryEx.SafeExists(_latestDir))
            {
                var files = Directory.GetFiles(_latestDir, searchPattern);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
            }

            // Uses the same letter and name nesting as GetPatchFile; an empty name throws here,
            // and the callers catch this and log it as a failure.
            var patchDir = Path.Combine(_patchesDir, $"{masterName[0]}", masterName);
            if (DirectoryEx.SafeExists(patchDir))
            {
                // Set before the delete so that a partial failure still counts as a change to the
                // patches.
                patchesModified = true;
                Directory.Delete(patchDir, true);
            }
        }

        /// <summary>
        /// Returns the annotations of the patch with the highest target version in the form's patch
        /// folder, or an empty sequence for a blank name, a missing folder or no parsable file.
        /// </summary>
        public IEnumerable<FormMasterAnnotation> GetAnnotationsByName(string name)
        {
            if (name.IsNullOrWhiteSpace())
            {
                return Enumerable.Empty<FormMasterAnnotation>();
            }
            var searchPattern = $"{name}.*.sfspmz";
            var patchDir = Path.Combine(_patchesDir, name.Substring(0, 1), name);
            if (!DirectoryEx.SafeExists(patchDir))
            {
                return Enumerable.Empty<FormMasterAnnotation>();
            }

            var patchFiles = Directory.GetFiles(patchDir, searchPattern);
            // The seed has target version 0, so only patches with a positive target version can be
            // chosen; if none qualifies, the check below returns an empty sequence.
            PatchMasterId patch = PatchMasterId.Create(0, "", 0, 0, 0);
            foreach (var file in patchFiles)
            {
                if (!PatchMasterId.TryParse(Path.GetFileNameWithoutExtension(file), out var id)) { continue; }
                if (id.ToVersion > patch.ToVersion)
                {
                    patch = id;
                }
            }

            if (patch.ToVersion > 0)
            {
                // The cast holds because the Patches provider gets its items from GetPatch, which
                // builds a FileBasedPatchMaster.
                return ((FileBasedPatchMaster)Patches.GetItem(patch)).Annotations;
            }

            return Enumerable.Empty<FormMasterAnnotation>();
        }

        #endregion

        #region IFormMasterRepository Members...

        /// <summary>
        /// Includes the versions that exist only as patch targets, not just the files in the latest
        /// folder.
        /// </summary>
        public IEnumerable<FormMasterId> MasterIds => GetIdsFromCache(_latestDir);

        public IFormMasterItemProvider Masters { get; private set; }

        public IItemProvider<FormMasterId, IStoredFormMaster> OriginalMasters { get; private set; }

        public IItemProvider<PatchMasterId, IPatchMaster> Patches { get; private set; }

        public IObservable<FormMasterId> RepositoryUpdated => _repoUpdated;

        /// <summary>
        /// Rebuilt on each read from the cached ids; descriptors are made without checking that a
        /// file exists.
        /// </summary>
        public IQueryable<IFormMasterDescriptor> Descriptors => GetIdsFromCache(_latestDir).Select(id => GetDescriptorByIdUnchecked(_latestDir, id)).AsQueryable();

        /// <summary>
        /// Picks the highest version among the parsable latest files for the name, then resolves it
        /// through GetDescriptorById; if no file parses, id stays null and null is returned.
        /// </summary>
        public IFormMasterDescriptor GetDescriptorByName(string name)
        {
            var searchPattern = $"{name}.*.*.*.sfsfmz";
            var metaFiles = Directory.GetFiles(_latestDir, searchPattern);
            if (metaFiles.Length == 0)
            {
                return null;
            }

            var idParser = new StorageFormMasterIdParser();
            FormMasterId id = null;
            foreach (var file in metaFiles)
            {
                FormMasterId fileId;
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file);
                if (!idParser.TryParse(fileNameWithoutExtension, out fileId)) { continue; }

                if (id != null)
                {
                    // A comparison with a null Version is false, so an id without a version never
                    // replaces the current pick.
                    if (id.Version < fileId.Version)
                    {
                        id = fileId;
                    }
                }
                else
                {
                    id = fileId;
                }
            }
            return GetDescriptorById(id);
        }

        public IFormMasterDescriptor GetDescriptorById(FormMasterId id)
        {
            // The latest folder wins; the original folder is tried only when the latest yields no
            // descriptor.
            var descriptor = GetDescriptorById(_latestDir, id);
            if (descriptor == null)
            {
                descriptor = GetDescriptorById(_originalDir, id);
            }
            return descriptor;
        }

        private IFormMasterDescriptor GetDescriptorById(string dir, FormMasterId id)
        {
            if (id == null)
            {
                return null;
            }

            var fileName = FileName(id);

            var fileExists = File.Exists(Path.Combine(dir, fileName));
            // A missing file still counts as present when the id has a version and a patch chain
            // can reach it; an id without a version cannot be patched.
            if (!fileExists)
            {
                if (!id.Version.HasValue)
                {
                    return null;
                }
                var canPatch = CanPatchToVersion(id.Name, id.Version.Value);
                if (!canPatch)
                {
                    return null;
                }
            }
            return GetDescriptorByIdUnchecked(dir, id);
        }

        /// <summary>
        /// Does not check the file. Metadata is looked up by form name only, so every version of a
        /// form is given the same server metadata, cached separately per id.
        /// </summary>
        private IFormMasterDescriptor GetDescriptorByIdUnchecked(string dir, FormMasterId id)
        {
            IMetadata metadata = null;
            var isNew = false;
            if (!_knownMetadata.TryGetValue(id, out metadata) && ManifestServer != null)
            {
                var databaseRepo = ManifestServer.FormMasterMetadataRepository();
                if (databaseRepo != null)
                {
                    var descriptor = databaseRepo.GetDescriptorById(id.Name);
                    if (descriptor != null)
                    {
                        metadata = descriptor.Metadata;
                        isNew = true;
                        _knownMetadata[id] = metadata;
                    }
                }
            }

            Tuple<IFormMasterDescriptor, bool> tuple;
            if (!_descriptors.TryGetValue(id, out tuple))
            {
                // First request for this id: wraps the fetched metadata, or empty metadata when
                // none came back, with the flag false so later merges stay allowed.
                tuple = Tuple.Create<IFormMasterDescriptor, bool>(new FormMasterDescriptorAdaptor(id, metadata ?? new ItemProviderMetadata()), false);
                _descriptors[id] = tuple;
            }
            // we have the descriptor, but the metadata may be new, so we need to fix up any differences
            else if (isNew && metadata != null && !tuple.Item2)
            {
                // Copies each freshly fetched key into the existing descriptor's metadata,
                // overwriting any value already set for that key.
                var descriptor = tuple.Item1;
                foreach (var newValue in metadata)
                {
                    descriptor.Metadata.SetValue(newValue.Key, newValue.Value);
                }
            }

            return tuple.Item1;
        }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
            // Flag true keeps later manifest metadata from being merged into this supplied
            // descriptor.
            _descriptors[descriptor.Id] = Tuple.Create<IFormMasterDescriptor, bool>(descriptor, true);
        }

        /// <summary>
        /// Rebuilds only the patch spans; the cached id lists are left as they are.
        /// </summary>
        public void Refresh()
        {
            CachePatchSpans();
        }

        #endregion

        #region Provider/Repo helpers...

        [SuppressMessage("ReSharper", "AccessToDisposedClosure")]
        private DelegateFormMasterItemProvider CreateFormMasterProvider(string dir)
        {
            // Each delegate captures dir, so one method serves both the latest and original
            // providers.
            var provider = new DelegateFormMasterItemProvider
            {
                CountDelegate = () => CountFiles(dir, "*{0}".FormatWith(".sfsfmz")),
                DeleteDelegate = key =>
                {
                    var metaFile = Path.Combine(dir, FileName(key));
                    return DeleteFile(metaFile);
                },
                GetItemDelegate = key => GetMaster(dir, key),
                IsCreatedDelegate = key => !MasterExists(dir, key),
                GetOrCreateItemDelegate = key => GetMaster(dir, key, true),
                ItemsDelegate = () => GetIdsFromCache(dir).OrderBy(key => key.Name).Select(key => GetMaster(dir, key))
            };
            // Assigned after the initializer because it calls back into the provider being built.
            provider.GetItemAllowUpdatesDelegate = (key, allowUpdates) =>
            {
                var item = provider.GetItem(key);
                if (item is FileBasedFormMaster fileBasedFormMaster)
                {
                    fileBasedFormMaster.AllowUpdates = allowUpdates;
                }
                return item;
            };
            // Items are already ordered by name, so the sorted view reuses the same delegate.
            provider.SortedItemsDelegate = provider.ItemsDelegate;
            return provider;
        }

        private IItemProvider<PatchMasterId, IPatchMaster> CreatePatchMasterProvider(string dir)
        {
            var pmzSearch = "*{0}".FormatWith(".sfspmz");
            var provider = new DelegateItemProvider<PatchMasterId, IPatchMaster>
            {
                CountDelegate = () => CountFiles(dir, pmzSearch, true),
                DeleteDelegate = key =>
                {
                    var metaFile = GetPatchFile(key);
                    return DeleteFile(metaFile);
                },
                GetItemDelegate = key => GetPatch(key),
                IsCreatedDelegate = key => GetPatch(key) != null
            };
            provider.GetOrCreateItemDelegate = provider.GetItemDelegate;
            // Scans the whole patches tree and builds each patch from its parsed id, ordered by
            // form name.
            provider.ItemsDelegate = () => GetIds(dir, PatchMasterId.Parse, pmzSearch, true).WhereNotNull().OrderBy(key => key.Name).Select(GetPatch);
            provider.SortedItemsDelegate = provider.ItemsDelegate;
            return provider;
        }

        /// <summary>
        /// Counts matching files in dir and, when drilling, in every subfolder recursively; a
        /// letter folder A holding form folders with two and one patch files contributes 3.
        /// </summary>
        private int CountFiles(string dir, string searchPattern, bool drillIntoDir = false)
        {
            int count = 0;
            if (!DirectoryEx.SafeExists(dir))
            {
                return 0;
            }

            count = Directory.GetFiles(dir, searchPattern).Length;
            if (drillIntoDir)
            {
                foreach (var subDir in Directory.GetDirectories(dir))
                {
                    count += CountFiles(subDir, searchPattern, true);
                }
            }
            return count;
        }

        /// <summary>
        /// Returns false for a missing file so callers can tell that nothing was deleted.
        /// </summary>
        private bool DeleteFile(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            File.Delete(file);
            return true;
        }

        public string GetLatestMasterFileName(FormMasterId id) => Path.Combine(_latestDir, FileName(id));

        private bool MasterExists(string dir, FormMasterId id)
        {
            var fileName = FileName(id);
            return File.Exists(Path.Combine(dir, fileName));
        }

        public IStoredFormMaster GetLatestMaster(FormMasterId id)
        {
            return GetMaster(_latestDir, id);
        }

        public IStoredFormMaster GetOriginalMaster(FormMasterId id)
        {
            return GetMaster(_originalDir, id);
        }

        private IStoredFormMaster GetMaster(string dir, FormMasterId id, bool createIfNotExists = false)
        {
            var fileName = FileName(id);
            var storageFile = Path.Combine(dir, fileName);
            // A missing file needs id.Version here. If a patch chain reaches that version, the
            // master is returned on a path with no file yet.
            if (!File.Exists(storageFile))
            {
                var canPatch = CanPatchToVersion(id.Name, id.Version.Value);
                if (!canPatch)
                {
                    if (!createIfNotExists)
                    {
                        return null;
                    }

                    Directory.CreateDirectory(dir);
                    // Beginning and committing an empty update writes a valid, empty zip archive.
                    using (var zipFile = ZipFile.Create(storageFile))
                    {
                        zipFile.BeginUpdate();
                        zipFile.CommitUpdate();
                    }
                }
            }

            // Uses the dir-specific lookup, so a master from the original folder gets a descriptor
            // checked against the original folder.
            var descriptor = GetDescriptorById(dir, id);

            return new FileBasedFormMaster(storageFile, descriptor, this, _json);
        }

        /// <summary>
        /// An iterator, so the name and folder checks run only when the result is enumerated.
        /// </summary>
        public IEnumerable<PatchMasterId> GetPatchesByName(string formName)
        {
            if (formName.IsNullOrWhiteSpace())
            {
                yield break;
            }
            var searchPattern = $"{formName}.*.sfspmz";
            var patchDir = Path.Combine(_patchesDir, formName.Substring(0, 1), formName);
            if (!DirectoryEx.SafeExists(patchDir))
            {
                yield break;
            }

            var patchFiles = Directory.GetFiles(patchDir, searchPattern);
            foreach (var file in patchFiles)
            {
                if (!PatchMasterId.TryParse(Path.GetFileNameWithoutExtension(file), out var id)) { continue; }

                yield return id;
            }
        }

        /// <summary>
        /// Finds the newest stored version below the target, trying latest first, then original,
        /// and asks whether a span covers that jump. With versions 2 and 4 in latest and target 6,
        /// the base is 4 and span 4 to 6 is checked. With only version 7 there, original is
        /// searched instead.
        /// </summary>
        private bool CanPatchToVersion(string formName, int toVersion)
        {
            var searchPattern = $"{formName}.*.*.*.sfsfmz";
            var dir = _latestDir;
            FormMasterId id = null;
            // Ids with a null version drop out, because the comparison with toVersion is false for
            // them.
            var candidates = GetIds(dir, StorageFormMasterIdParser.Default.Parse, searchPattern).Where(x => x.Version < toVersion);
            if (!candidates.IsNullOrEmpty())
            {
                id = candidates.MaxBy(x => x.Version);
            }
            if (id == null)
            {
                dir = _originalDir;
                var originalCandidates = GetIds(dir, StorageFormMasterIdParser.Default.Parse, searchPattern).Where(x => x.Version < toVersion);
                if (!originalCandidates.IsNullOrEmpty())
                {
                    id = originalCandidates.MaxBy(x => x.Version);
                }
                if (id == null)
                {
                    return false;
                }
            }

            // The chosen base comes from an existing file, so this lookup does not need the
            // patching fallback again.
            var descriptor = GetDescriptorById(dir, id);
            if (descriptor == null)
            {
                return false;
            }

            return PatchSpanExists(formName, descriptor.Id.Version.Value, toVersion);
        }

        /// <summary>
        /// True when any cached span for the form can patch from fromVersion to toVersion; an
        /// unknown form gives false.
        /// </summary>
        private bool PatchSpanExists(string formName, int fromVersion, int toVersion)
        {
            lock (_patchSpans)
            {
                if (!_patchSpans.ContainsKey(formName))
                {
                    return false;
                }

                foreach (var span in _patchSpans[formName])
                {
                    if (span.CanPatch(fromVersion, toVersion))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public IPatchApplicator CreatePatchApplicator()
        {
            // The applicator gets all three folders so it can work with latest masters, original
            // masters and patches.
            return new FileBasedPatchApplicator(new DirectoryInfo(_latestDir), new DirectoryInfo(_originalDir), new DirectoryInfo(_patchesDir));
        }

        public IPatchMaster GetPatch(PatchMasterId id)
        {
            var file = GetPatchFile(id);
            return new FileBasedPatchMaster(file, id);
        }

        /// <summary>
        /// Builds Patches/&lt;first character of the id text&gt;/&lt;id text before the first
        /// dot&gt;/&lt;id&gt;.sfspmz, the same nesting that obliteration and the by-name patch
        /// lookups read.
        /// </summary>
        private string GetPatchFile(PatchMasterId id)
        {
            var masterName = id.ToString();
            var fileName = FileName(id);
            var dir = masterName.Substring(0, 1);
            var subDir = masterName.Split('.')[0];
            var patchDir = Path.Combine(_patchesDir, dir, subDir);
            return Path.Combine(patchDir, fileName);
        }

        /// <summary>
        /// GetOrAdd can run the factory more than once under concurrency, but only one list is
        /// stored. For the latest folder, each span whose first master id is on disk adds all its
        /// ids: with v3 on disk and a span v3 to v5, the list gains v4 and v5, and Distinct drops
        /// the repeated v3.
        /// </summary>
        private IEnumerable<FormMasterId> GetIdsFromCache(string dir)
        {
            return _cachedIds.GetOrAdd(dir, s =>
            {
                var searchPattern = "*{0}".FormatWith(".sfsfmz");
                var ids = GetIds(s, StorageFormMasterIdParser.Default.Parse, searchPattern).ToList();
                if (s != _latestDir)
                {
                    return ids;
                }

                var toAdd = new List<FormMasterId>();
                lock (_patchSpans)
                {
                    foreach (var patchSpans in _patchSpans.Values)
                    {
                        foreach (var patchSpan in patchSpans)
                        {
                            var firstId = patchSpan.MasterIds.FirstOrDefault();
                            if (firstId != null && ids.FirstOrDefault(x => firstId.Equals(x)) != null)
                            {
                                toAdd.AddRange(patchSpan.MasterIds);
                            }
                        }
                    }
                }
                return ids.Concat(toAdd).Distinct().ToList();
            });
        }

        private IEnumerable<T> GetIds<T>(string dir, Func<string, T> parser, string searchPattern, bool drillIntoDir = false)
        {
            try
            {
                var options = drillIntoDir ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                // Select is lazy, so parser exceptions are raised when the caller enumerates,
                // outside this try block.
                return Directory.EnumerateFiles(dir, searchPattern, options).Select(x => parser(Path.GetFileNameWithoutExtension(x)));
            }
            catch (Exception)
            {
                return Array.Empty<T>();
            }
        }

        /// <summary>
        /// Master files are named from the storage formatter's text plus the master extension;
        /// patch files use the patch id's own text.
        /// </summary>
        private string FileName(FormMasterId id) => _masterIdFormatter.Format(id) + ".sfsfmz";
        private string FileName(PatchMasterId id) => id?.ToString() + ".sfspmz";
        #endregion
    }
}
