/*
 * Lists form master files through a web data accessor and caches the listing for each master type,
 * so existence checks avoid repeated remote listings. The cache is guarded by a lock on the
 * dictionary and is emptied by Refresh. Refresh also runs whenever the change monitor reports a
 * master deleted or updated, and the changed id is then republished on the repository's update
 * stream. Deleting a master removes its server files and reports each matching master id to the
 * monitor.
 */
namespace Sollavo.Runtime.Structure.Forms.Masters.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using Core;
    using Core.Data.Accessor;
    using Patch;

    public class WebListBasedFormMasterRepository : WebBasedFormMasterRepository
    {
        private readonly Dictionary<MasterType, HashSet<string>> _files;
        private readonly IFormMasterChangeMonitor _changeMonitor;
        private readonly IDisposable _subscriptions;

        public WebListBasedFormMasterRepository(string repoPath, IDataAccessor accessor,
            IFormMasterChangeMonitor changeMonitor)
            : base(
                repoPath, accessor)
        {
            _changeMonitor = changeMonitor;
            _files = new Dictionary<MasterType, HashSet<string>>();
            // The subscription lasts until Dispose, and deletion and update events go to the same
            // handler.
            _subscriptions = _changeMonitor.FormMasterDeleted.Merge(_changeMonitor.FormMasterUpdated)
                .Subscribe(HandleFormMasterChanged);
        }

        public override void Refresh()
        {
            base.Refresh();
            lock (_files)
            {
                _files.Clear();
            }
        }

        public override bool MasterExists(FormMasterId id, MasterType type)
        {
            // The checks run in order: the cached listing, then a fresh listing if this type was
            // not cached yet, and finally a direct listing of the master's own path.
            var serverPath = GetServerPath(id, type);
            bool cached;
            lock (_files)
            {
                HashSet<string> files;
                if ((cached = _files.TryGetValue(type, out files)) && files.Contains(serverPath))
                {
                    return true;
                }
            }

            // When the type was already cached but lacked the path, GetFiles is skipped, because
            // it would return the same set.
            if (!cached && GetFiles(type).Contains(serverPath))
            {
                return true;
            }

            return _accessor.List(serverPath).Any();
        }

        protected override bool PatchExists(PatchMasterId id)
        {
            var serverPath = GetServerPath(id);
            return _accessor.List(serverPath).Any();
        }

        protected override IEnumerable<string> GetFiles(MasterType type)
        {
            HashSet<string> files;
            lock (_files)
            {
                if (!_files.TryGetValue(type, out files))
                {
                    // The listing runs while the lock is held, so concurrent callers for any type
                    // wait for it. The set stores the Id of each listed entry.
                    files = new HashSet<string>(_accessor.List(GetServerPath(type)).Select(s => s.Id));
                    _files[type] = files;
                }
            }

            return files ?? Enumerable.Empty<string>();
        }

        protected override void DeleteMasterFormFile(string name)
        {
            foreach (var s in GetAssociatedServerPaths(name)) _accessor.Delete<UnversionedBinaryData>(s);

            // Masters are matched by name regardless of case.
            foreach (var formMasterId in MasterIds.Where(x => x.Name.EqualsIgnoreCase(name))) _changeMonitor.NotifyFormMasterDeleted(formMasterId);
            ObliteratedMasters.MarkForFullDownload(name); //mark for full download
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the monitor subscription before base disposal; after that, changes no
            // longer trigger Refresh.
            _subscriptions.Dispose();
            base.Dispose(disposing);
        }

        private void HandleFormMasterChanged(FormMasterId id)
        {
            // The cache is cleared before the id is published, so subscribers that react to it get
            // a fresh listing from GetFiles.
            Refresh();
            _repoUpdated.OnNext(id);
        }

        private string GetServerPath(MasterType type)
        {
            // Joins the repository path and the type's string form with a slash; for example,
            // repoPath "masters" gives "masters/" followed by the type.
            return "{0}/{1}".FormatWith(_repoPath, type);
        }
    }
}
