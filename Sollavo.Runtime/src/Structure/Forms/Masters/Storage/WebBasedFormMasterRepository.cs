/*
 * Maps the form masters and patches stored under a repository path to item providers. It builds
 * ids from the file names that a subclass lists and reads content through a data accessor. The
 * Latest, Original and Patches folders are read separately. Patch ids are grouped into spans per
 * form name; these spans are built lazily and rebuilt by Refresh, and the latest id set is widened
 * by every id a span reaches from a stored latest master. Descriptors are cached per id, and their
 * metadata comes from the manifest server's metadata repository; that metadata cache is cleared
 * whenever the manifest changes.
 */
using Gibraltar.Agent;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using Sollavo.Core.Collections;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Patch;
using Sollavo.Runtime.Structure.Manifests;
using System.IO;

namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    /// <summary>
    /// Lookups rest on GetFiles, MasterExists and PatchExists from a subclass, while obliteration
    /// goes through DeleteMasterFormFile.
    /// </summary>
    public abstract class WebBasedFormMasterRepository : IFormMasterRepository, IFormMasterAnnotationProvider, IDisposable
    {
        protected string _repoPath;
        protected IDataAccessor _accessor;
        /// <summary>
        /// Exposed as RepositoryUpdated and completed, then disposed, in Dispose(bool).
        /// </summary>
        protected Subject<FormMasterId> _repoUpdated;

        private readonly StorageFormMasterIdFormatter _masterIdFormatter;
        private readonly StorageFormMasterIdParser _masterIdParser;
        private IManifestServer _manifestServer;
        /// <summary>
        /// Metadata fetched per id from the manifest server; cleared on ManifestChanged, so the
        /// next lookup for an id fetches it again.
        /// </summary>
        private readonly Dictionary<FormMasterId, IMetadata> _knownMetadata;
        /// <summary>
        /// The bool is true once a descriptor was stored through UpdateDescriptor; such entries
        /// never receive newly fetched metadata.
        /// </summary>
        private readonly Dictionary<FormMasterId, Tuple<IFormMasterDescriptor, bool>> _descriptors;
        /// <summary>
        /// Spans per form name, replaced on Refresh; the Lazy instance also serves as the lock
        /// object around span reads.
        /// </summary>
        protected Lazy<Dictionary<string, List<PatchSpan>>> _patchSpans;
        /// <summary>
        /// Cached result of GetMasterIds(Latest, true); Refresh sets it back to null.
        /// </summary>
        private IEnumerable<FormMasterId> _latestPlusPatches;
        private bool _isDisposed;

        protected WebBasedFormMasterRepository(string repoPath, IDataAccessor accessor)
        {
            _repoPath = repoPath;
            _accessor = accessor;

            _repoUpdated = new Subject<FormMasterId>();
            _masterIdFormatter = new StorageFormMasterIdFormatter();
            _masterIdParser = new StorageFormMasterIdParser();
            _descriptors = new Dictionary<FormMasterId, Tuple<IFormMasterDescriptor, bool>>();
            _knownMetadata = new Dictionary<FormMasterId, IMetadata>();
            // Nothing is read from storage here, because the span factory runs only on first
            // access to Value.
            _patchSpans = CreatePatchSpans();

            // Each provider delegate lists files or builds masters on every call, so the providers
            // hold no items of their own.
            OriginalMasters = CreateFormMasterProvider(MasterType.Original);
            Masters = CreateFormMasterProvider(MasterType.Latest);
            Patches = CreatePatchMasterProvider();
        }


        private Lazy<Dictionary<string, List<PatchSpan>>> CreatePatchSpans()
        {
            // ExecutionAndPublication makes the factory run once, even when several threads read
            // Value together.
            return new Lazy<Dictionary<string, List<PatchSpan>>>(() =>
            {
                // Create an optimized lookup, by name.
                var optimizedLookup = new Dictionary<string, List<PatchSpan>>();
                // Keys use the default case-sensitive comparer, so PatchSpanExists only finds a
                // form name written with the same casing as the span's FormName.
                var patchSpans = PatchSpan.CreateSpans(GetPatchIds());
                foreach (var span in patchSpans)
                {
                    if (!optimizedLookup.TryGetValue(span.FormName, out var value))
                    {
                        value = new List<PatchSpan>();
                        optimizedLookup.Add(span.FormName, value);
                    }
                    value.Add(span);
                }

                return optimizedLookup;
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        /// <summary>
        /// Picks the highest stored version below toVersion, first among latest ids (patched ids
        /// included), then among originals, and asks whether a span leads from it. With latest
        /// versions 3 and 5, a toVersion of 6 starts at 5 and a toVersion of 4 starts at 3.
        /// </summary>
        private bool CanPatchToVersion(string formName, int toVersion)
        {
            var type = MasterType.Latest;
            var originalStartId = GetMasterIds(type).Where(x => x.Name.EqualsIgnoreCase(formName) && x.Version.HasValue && x.Version.Value < toVersion).ToArray();
            var originalStartingForm = originalStartId.IsNullOrEmpty() ? null
                : originalStartId.MaxBy(x => x.Version);

            if (originalStartingForm == null)
            {
                type = MasterType.Original;
                var originalStartIdGen2 = GetMasterIds(type).Where(x => x.Name.EqualsIgnoreCase(formName) && x.Version.HasValue && x.Version.Value < toVersion).ToArray();
                originalStartingForm = originalStartIdGen2.IsNullOrEmpty() ? null
                    : originalStartIdGen2.MaxBy(x => x.Version);
                if (originalStartingForm == null)
                {
                    return false;
                }
            }

            // If the starting id exists only through patching, this lookup calls CanPatchToVersion
            // again with that lower version, walking down until a stored master is found or none
            // is left.
            var descriptor = GetDescriptorById(originalStartingForm, type);
            if (descriptor == null || !descriptor.Id.Version.HasValue)
            {
                return false;
            }

            return PatchSpanExists(formName, descriptor.Id.Version.Value, toVersion);
        }

        private bool PatchSpanExists(string formName, int fromVersion, int toVersion)
        {
            lock (_patchSpans)
            {
                if (!_patchSpans.Value.ContainsKey(formName))
                {
                    return false;
                }

                foreach (var span in _patchSpans.Value[formName])
                {
                    if (span.CanPatch(fromVersion, toVersion))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The master type is captured by every delegate. Items are ordered by name and built by
        /// GetMaster, which yields null for ids without a descriptor.
        /// </summary>
        private DelegateFormMasterItemProvider CreateFormMasterProvider(MasterType type)
        {
            var provider = new DelegateFormMasterItemProvider();

            provider.CountDelegate = () => provider.Items.Count();
            provider.DeleteDelegate = key =>
            {
                // Removes only the file for this id and type; cached spans and latest ids stay
                // until Refresh.
                var serverPath = GetServerPath(key, type);
                _accessor.Delete<UnversionedBinaryData>(serverPath);
                return true;
            };

            provider.GetItemAllowUpdatesDelegate = (key, allowUpdates) =>
            {
                // Goes through GetItemDelegate, i.e. GetMaster; AllowUpdates is only set on
                // WebBasedFormMaster results, and null passes straight through.
                var master = provider.GetItem(key);
                if (master is WebBasedFormMaster webMaster)
                {
                    webMaster.AllowUpdates = allowUpdates;
                }

                return master;
            };

            provider.GetItemDelegate = key => GetMaster(key, type);
            provider.IsCreatedDelegate = key => !MasterExists(key, type);
            provider.GetOrCreateItemDelegate = key => GetMaster(key, type);

            // For Latest this includes ids reachable only by patching, since GetMasterIds defaults
            // to includePatches.
            provider.ItemsDelegate = () => GetMasterIds(type)
                .OrderBy(key => key.Name)
                .Select(key => GetMaster(key, type));

            provider.SortedItemsDelegate = provider.ItemsDelegate;
            return provider;
        }

        private IItemProvider<PatchMasterId, IPatchMaster> CreatePatchMasterProvider()
        {
            var provider = new DelegateItemProvider<PatchMasterId, IPatchMaster>
            {
                CountDelegate = () => GetFiles(MasterType.Patches).Count(),
                DeleteDelegate = key =>
                {
                    var serverPath = GetServerPath(key);
                    _accessor.Delete<UnversionedBinaryData>(serverPath);
                    return true;
                },
                GetItemDelegate = GetPatch,
                IsCreatedDelegate = key => !PatchExists(key),
            };
            // Get-or-create is the same as get, so this provider never creates patches.
            provider.GetOrCreateItemDelegate = provider.GetItemDelegate;
            provider.ItemsDelegate = () => GetPatchIds()
                .OrderBy(key => key.Name)
                .Select(GetPatch);
            provider.SortedItemsDelegate = provider.ItemsDelegate;

            return provider;
        }

        public IManifestServer ManifestServer
        {
            get => _manifestServer;
            set
            {
                _manifestServer = value;
                // A manifest change drops all cached metadata. Descriptors already cached pick up
                // fresh values only while they were not set through UpdateDescriptor.
                _manifestServer.ManifestChanged.Subscribe(_ => _knownMetadata.Clear());
            }
        }

        /// <summary>
        /// Includes ids reachable by applying patches to stored latest masters.
        /// </summary>
        public IEnumerable<FormMasterId> MasterIds => GetMasterIds(MasterType.Latest);
        public IFormMasterItemProvider Masters { get; private set; }
        public IItemProvider<FormMasterId, IStoredFormMaster> OriginalMasters { get; private set; }
        public IItemProvider<PatchMasterId, IPatchMaster> Patches { get; private set; }

        public IObservable<FormMasterId> RepositoryUpdated => _repoUpdated;

        public IQueryable<IFormMasterDescriptor> Descriptors
        {
            get
            {
                // Empty when no metadata repository is available; otherwise returns unchecked
                // descriptors for every latest id, including patched ones.
                if (ManifestServer.FormMasterMetadataRepository() != null)
                    return MasterIds.Select(GetDescriptorByIdUnchecked).AsQueryable();
                return Enumerable.Empty<IFormMasterDescriptor>().AsQueryable();
            }
        }

        /// <summary>
        /// Takes the highest version among case-insensitive name matches. Comparing with a null
        /// version is false, so a versionless id wins only if it comes first. No match passes null
        /// on, which yields null.
        /// </summary>
        public IFormMasterDescriptor GetDescriptorByName(string name)
        {
            FormMasterId maxId = null;
            foreach (var masterId in MasterIds.Where(x => x.Name.EqualsIgnoreCase(name)))
            {
                if (maxId == null || maxId.Version < masterId.Version)
                {
                    maxId = masterId;
                }
            }
            return GetDescriptorById(maxId);
        }

        /// <summary>
        /// A Latest descriptor wins over an Original one for the same id.
        /// </summary>
        public IFormMasterDescriptor GetDescriptorById(FormMasterId id)
        {
            var latestDescriptor = GetDescriptorById(id, MasterType.Latest);
            if (latestDescriptor != null)
            {
                return latestDescriptor;
            }
            return GetDescriptorById(id, MasterType.Original);
        }

        /// <summary>
        /// A stored master returns a descriptor directly. Otherwise one is returned only for a
        /// versioned id that a patch span can reach.
        /// </summary>
        private IFormMasterDescriptor GetDescriptorById(FormMasterId id, MasterType type)
        {
            if (id == null) return null;
            if (!MasterExists(id, type))
            {
                if (!id.Version.HasValue) return null;
                // return null if form isn't patchable.
                if (!CanPatchToVersion(id.Name, id.Version.Value)) return null;
            }

            return GetDescriptorByIdUnchecked(id);
        }

        /// <summary>
        /// Existence is not checked here. Metadata is looked up by form name only, so every version
        /// of a form receives the same metadata item.
        /// </summary>
        private IFormMasterDescriptor GetDescriptorByIdUnchecked(FormMasterId id)
        {
            // Get metadata & make adaptor.
            var foundAndNew = false;
            IMetadata metadata;
            // When ManifestServer is null or the repository has no item, metadata stays null and
            // the adaptor below gets empty ItemProviderMetadata.
            if (!_knownMetadata.TryGetValue(id, out metadata) && ManifestServer != null)
            {
                var metadataRepo = ManifestServer.FormMasterMetadataRepository();
                var item = metadataRepo?.GetDescriptorById(id.Name);
                if (item != null)
                {
                    metadata = item.Metadata;
                    foundAndNew = true;
                    _knownMetadata[id] = metadata;
                }
            }

            Tuple<IFormMasterDescriptor, bool> descriptorTuple;
            // Hash descriptor for performance.
            if (!_descriptors.TryGetValue(id, out descriptorTuple))
            {
                // A new adaptor is created with whatever metadata is at hand; false marks it as
                // open to later metadata updates.
                descriptorTuple =
                    Tuple.Create<IFormMasterDescriptor, bool>(
                        new FormMasterDescriptorAdaptor(id, metadata ?? new ItemProviderMetadata()), false);
                _descriptors[id] = descriptorTuple;
            }
            else if (foundAndNew && metadata != null && !descriptorTuple.Item2)
            {
                // Update existing ones.
                var descriptor = descriptorTuple.Item1;
                // Copies freshly fetched values into the cached descriptor, but only when they
                // were fetched in this call and the descriptor was not set through
                // UpdateDescriptor.
                foreach (var metaValue in metadata)
                {
                    descriptor.Metadata.SetValue(metaValue.Key, metaValue.Value);
                }
            }

            return descriptorTuple.Item1;
        }

        public void UpdateDescriptor(IFormMasterDescriptor descriptor)
        {
            // true stops later metadata fetches from overwriting this descriptor's values.
            _descriptors[descriptor.Id] = Tuple.Create(descriptor, true);
        }

        public IPatchApplicator CreatePatchApplicator()
        {
            return new WebBasedPatchApplicator(this, _accessor);
        }

        /// <summary>
        /// The next span access re-reads patch files through GetFiles, and latest ids are
        /// recomputed; descriptor and metadata caches are kept.
        /// </summary>
        public virtual void Refresh()
        {
            lock (_patchSpans)
            {
                _patchSpans = CreatePatchSpans();
            }
            _latestPlusPatches = null;
        }

        public IEnumerable<FormMasterAnnotation> GetAnnotationsByName(string name)
        {
            if (name.IsNullOrWhiteSpace())
            {
                return Enumerable.Empty<FormMasterAnnotation>();
            }

            var ids = GetPatchIds();
            // Sentinel with ToVersion 0, so any matching patch with a larger ToVersion replaces
            // it. Among ToVersion values 2, 5 and 5, the first 5 wins.
            var patch = PatchMasterId.Create(0, "", 0, 0, 0);
            foreach (var id in ids.Where(x => x.Name.EqualsIgnoreCase(name)))
            {
                if (id.ToVersion > patch.ToVersion)
                {
                    patch = id;
                }
            }

            if (patch.ToVersion > 0)
            {
                // The cast holds because GetPatch always creates a WebBasedPatchMaster.
                var webPatch = (WebBasedPatchMaster)Patches.GetItem(patch);
                return webPatch.Annotations;
            }

            return Enumerable.Empty<FormMasterAnnotation>();
        }

        /// <summary>
        /// Refresh follows the deletion so that spans and cached latest ids drop the removed files;
        /// the result is always true.
        /// </summary>
        public bool ObliterateMaster(string name)
        {
            DeleteMasterFormFile(name);
            Refresh();
            return true;
        }

        /// <summary>
        /// Refresh runs once, after all names are deleted.
        /// </summary>
        public bool BatchObliterate(IEnumerable<string> masterNames)
        {
            foreach (var name in masterNames)
            {
                DeleteMasterFormFile(name);
            }
            Refresh();
            return true;
        }

        /// <summary>
        /// includePatches is false, so only stored files are listed. The query is deferred and runs
        /// when the caller enumerates it.
        /// </summary>
        protected IEnumerable<string> GetAssociatedServerPaths(string name)
        {
            // brute force search.
            var patchFiles = GetPatchIds()
                .Where(x => x.Name.EqualsIgnoreCase(name))
                .Select(GetServerPath);

            var originalMasterFiles = GetMasterIds(MasterType.Original, false)
                .Where(x => x.Name.EqualsIgnoreCase(name))
                .Select(x => GetServerPath(x, MasterType.Original));

            return GetMasterIds(MasterType.Latest, false)
                .Where(x => x.Name.EqualsIgnoreCase(name))
                .Select(x => GetServerPath(x, MasterType.Latest))
                .Concat(originalMasterFiles)
                .Concat(patchFiles);
        }

        public IEnumerable<PatchMasterId> GetPatchesByName(string formName)
        {
            return GetPatchIds()
                .Where(x => x.Name.EqualsIgnoreCase(formName));
        }

        /// <summary>
        /// A missing descriptor triggers Refresh and a null result.
        /// </summary>
        private WebBasedFormMaster GetMaster(FormMasterId id, MasterType type)
        {
            var serverPath = GetServerPath(id, type);
            var descriptor = GetDescriptorById(id, type);
            if (descriptor == null)
            {
                Refresh();
                return null;
            }

            return new WebBasedFormMaster(serverPath, descriptor, _accessor, this);
        }

        private IPatchMaster GetPatch(PatchMasterId id)
        {
            return new WebBasedPatchMaster(GetServerPath(id), id, _accessor);
        }

        /// <summary>
        /// Only the Latest-with-patches result is cached; every other combination lists files
        /// again.
        /// </summary>
        public IEnumerable<FormMasterId> GetMasterIds(MasterType type, bool includePatches=true)
        {
            if (_latestPlusPatches != null && type == MasterType.Latest && includePatches)
            {
                return _latestPlusPatches;
            }

            var origIds = GetFiles(type)
                .Select(ParseMasterId)
                .WhereNotNull();

            if (type != MasterType.Latest || !includePatches)
            {
                return origIds;
            }

            // The set removes duplicate stored ids and is also the lookup for span starting ids.
            var hashSet = new HashSet<FormMasterId>();
            hashSet.AddRange(origIds);
            var ids = GetIdsPostPatching(hashSet);
            // The cached value is a deferred query over the set and list. Enumerating it again
            // repeats Distinct and OrderBy but not the file listing.
            _latestPlusPatches = hashSet.Concat(ids).Distinct().OrderBy(x => x.Name);

            return _latestPlusPatches;
        }

        /// <summary>
        /// A span counts only when its first id is a stored latest id; then all of its ids are
        /// added, the first one included.
        /// </summary>
        private IEnumerable<FormMasterId> GetIdsPostPatching(HashSet<FormMasterId> masterIds)
        {
            var results = new List<FormMasterId>();

            lock (_patchSpans)
            {
                foreach (var span in _patchSpans.Value.Values.SelectMany(x => x))
                {
                    var first = span.MasterIds.FirstOrDefault();
                    if (first == null)
                    {
                        continue;
                    }

                    if (masterIds.Contains(first))
                    {
                        results.AddRange(span.MasterIds);
                    }
                }
            }

            return results;
        }

        private IEnumerable<PatchMasterId> GetPatchIds()
        {
            return GetFiles(MasterType.Patches).Select(ParsePatchId).WhereNotNull();
        }

        /// <summary>
        /// With repoPath "repo" and type Latest this gives "repo/Latest/" plus the formatted id and
        /// ".sfsfmz".
        /// </summary>
        public string GetServerPath(FormMasterId id, MasterType type)
        {
            const string serverExt = ".sfsfmz";
            var masterFile = _masterIdFormatter.Format(id);
            return "{0}/{1}/{2}{3}".FormatWith(_repoPath, type, masterFile, serverExt);
        }

        public string GetServerPath(PatchMasterId id)
        {
            const string serverExt = ".sfspmz";
            var masterFile = id.ToString();
            // Patches are grouped by the name's first character and then by name, e.g.
            // "repo/Patches/T/Tax/…sfspmz"; the name must be non-empty because its first character
            // is indexed.
            return "{0}/Patches/{1}/{2}/{3}{4}".FormatWith(_repoPath, id.Name[0],
                id.Name, masterFile, serverExt);
        }

        private FormMasterId ParseMasterId(string path)
        {
            // The extension is stripped before parsing; names that fail to parse yield null, which
            // callers remove with WhereNotNull.
            var name = Path.GetFileNameWithoutExtension(path);
            return _masterIdParser.TryParse(name, out var id) ? id : null;
        }

        private PatchMasterId ParsePatchId(string path)
        {
            var name = Path.GetFileNameWithoutExtension(path);
            return PatchMasterId.TryParse(name, out var id) ? id : null;
        }

        /// <summary>
        /// Only the first call proceeds to Dispose(bool); later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed) return;
            _isDisposed = true;
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Completion is signalled before disposing, so subscribers see the stream end.
            _repoUpdated.OnCompleted();
            _repoUpdated.Dispose();
        }


        protected abstract void DeleteMasterFormFile(string name);
        public abstract bool MasterExists(FormMasterId id, MasterType type);
        protected abstract bool PatchExists(PatchMasterId id);
        protected abstract IEnumerable<string> GetFiles(MasterType type);
    }
}
