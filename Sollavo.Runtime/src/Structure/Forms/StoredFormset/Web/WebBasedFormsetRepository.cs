/*
 * Stores formsets for the web back end: descriptors live as documents in an IDatabase, while
 * formset data and attachment blobs go through an IDataAccessor. Save prepares metadata, writes
 * the data, commits pending attachments, copies persistable metadata onto the descriptor and
 * stores it, then publishes the id on ItemsModified. Deletion removes the descriptor and
 * attachment documents in one database session before deleting the blobs and data. Database
 * connection changes are republished as Connected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using Sollavo.Core.Collections;
using Sollavo.Core.Data;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Web
{
    public partial class WebBasedFormsetRepository : IStoredFormsetRepository
    {
        public WebBasedFormsetRepository(IDatabase database, IDataAccessor dataAccessor)
        {
            _accessor = dataAccessor;
            _db = database;
            // Connection changes are forwarded as they happen; since the subject replays nothing,
            // a subscriber to Connected sees only changes raised after it subscribes.
            database.Changes().ConnectionStatusChanged += WebBasedFormsetRepository_ConnectionStatusChanged;
            StoredFormsets = CreateFormsetProvider();
        }

        private void WebBasedFormsetRepository_ConnectionStatusChanged(object sender, EventArgs e)
        {
            _connected.OnNext(_db.Changes().Connected);
        }

        private WebBasedFormset GetFormset(FormsetId id, bool createIfNotFound = false)
        {
            var descriptor = GetDescriptorById(id);
            // A missing descriptor yields null unless creation is requested, in which case a new
            // descriptor is made in memory and not stored here.
            if (descriptor == null && !createIfNotFound)
            {
                return null;
            }
            descriptor = descriptor ?? new FormsetDescriptor(id);
            return new WebBasedFormset(descriptor, _db, _accessor);
        }

        private bool DeleteFormset(FormsetId id)
        {
            IEnumerable<string> attachments;
            using (var session = _db.OpenSession())
            {
                var descriptor = GetDescriptorById(id, session);
                if (descriptor == null)
                {
                    return false;
                }
                // Attachment documents and the descriptor are deleted in the same session and
                // committed together by one SaveChanges.
                attachments = WebBasedAttachmentProvider.DeleteAllAttachments(id, session);
                session.Delete(descriptor);
                session.SaveChanges();
            }
            // Matches the accessor ids the attachment provider builds, so each returned name and
            // metadata-prefixed name addresses a content or metadata blob.
            var prefix = string.Format("FormsetAttachments/{0} - ", id);
            foreach(var attachment in attachments)
            {
                _accessor.Delete<AttachmentBinaryData>(prefix + attachment);
            }
            // Blobs and data are deleted only after the database commit, and a missing descriptor
            // returns false before anything is deleted.
            _accessor.Delete<FormsetData>(id.ToString());
            return true;
        }

        public IQueryable<IFormsetDescriptor> FormsetDescriptors
        {
            get
            {
                using(var session = _db.OpenSession())
                {
                    return session.Query<FormsetDescriptor>();
                }
            }
        }

        public IItemProvider<FormsetId, IStoredFormset> StoredFormsets
        {
            get;
            private set;
        }

        public IObservable<FormsetId> ItemsAdded
        {
            get
            {
                return _added;
            }
        }

        public IObservable<FormsetId> ItemsDeleted
        {
            get
            {
                return _deleted;
            }
        }

        public IObservable<FormsetId> ItemsModified
        {
            get
            {
                return _modified;
            }
        }

        public IObservable<bool> Connected
        {
            get
            {
                return _connected;
            }
        }

        public void UpdateFormsetDescriptor(IFormsetDescriptor descriptor)
        {
            using(var session = _db.OpenSession())
            {
                session.Store(descriptor);
                session.SaveChanges();
            }
        }

        public IFormsetDescriptor GetDescriptorById(FormsetId id)
        {
            using(var session = _db.OpenSession())
            {
                return GetDescriptorById(id, session);
            }
        }

        public IEnumerable<IFormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids)
        {
            using(var session = _db.OpenSession())
            {
                return GetDescriptorsById(ids, session);
            }
        }

        private IFormsetDescriptor GetDescriptorById(FormsetId id, IDatabaseSession session)
        {
            // Descriptor documents are keyed by the formset id converted to a Guid.
            return session.Load<FormsetDescriptor>((Guid)id);
        }

        private IEnumerable<FormsetDescriptor> GetDescriptorsById(IEnumerable<FormsetId> ids, IDatabaseSession session)
        {
            // A sequence that is not already a list is materialized once, so the batching below
            // can count and slice it.
            var racIds = ids as List<FormsetId> ?? ids.ToList();
            if(racIds.IsNullOrEmpty())
            {
                return Enumerable.Empty<FormsetDescriptor>();
            }
            var results = new List<FormsetDescriptor>();
            const int max = 1024;
            // Ids are loaded in batches of at most 1024; for 2500 ids this gives ceil(2500 / 1024)
            // = 3 loads covering 1024, 1024 and 452 ids.
            var desiredQueries = Math.Max(1, (int)Math.Ceiling((double)racIds.Count / max));
            // The session's request limit is raised to the batch count when it is lower, so the
            // batched loads stay within it.
            if (session.MaxNumberOfRequestsPerSession < desiredQueries)
            {
                session.MaxNumberOfRequestsPerSession = desiredQueries;
            }
            for(var i = 0; i < desiredQueries; i++)
            {
                results.AddRange(session.Load<FormsetDescriptor>(racIds.Skip(i * max).Take(max).Select(fid => (ValueType) fid.Id)));
            }
            return results;
        }

        public void Save(IPersistableFormsetData persistableData)
        {
            var descriptor = GetDescriptorById(persistableData.Id);
            descriptor = descriptor ?? new FormsetDescriptor(persistableData.Id);

            // Metadata is prepared before the data save, so the persisted form data includes
            // these updates.
            MetadataSynchronizer.PrepareForSave(persistableData.Data);
            FormsetMetadata.UpdateFormVersionsInUse(persistableData.Data);
            // Attachments are committed only when the accessor reports that the data was saved;
            // the descriptor is still updated and the notification still raised either way.
            if (_accessor.Save(persistableData.Data))
            {
                SaveAttachments(descriptor, persistableData.Data);
            }
            // Merge metadata values that need to be available without opening the Formset Data
            MergeMetadata(persistableData.Data.AsMetadata(), descriptor);
            UpdateFormsetDescriptor(descriptor);
            // Raised after the descriptor is stored and before the modified flags are cleared.
            _modified.OnNext(persistableData.Id);
            persistableData.Data.ClearModified();
        }

        private void SaveAttachments(IFormsetDescriptor descriptor, IFormsetData data)
        {
            // Only data whose attachments are wrapped in the in-memory decorator has pending
            // attachment changes to commit; anything else is left as is.
            var decorator = data.Attachments as MemoryAttachmentProviderDecorator;
            if (decorator == null)
            {
                return;
            }
            if (decorator.Inner is WebBasedAttachmentProvider)
            {
                decorator.CommitToInnerProvider();
                return;
            }

            // When the decorator wraps another kind of provider, a web attachment provider for
            // this formset is built and the pending attachments are committed into it instead.
            var formset = new WebBasedFormset(data, descriptor, _db, _accessor);
            decorator.CommitToProvider(formset.Attachments);
        }

        private void MergeMetadata(IMetadata metadata, IFormsetDescriptor descriptor)
        {
            // Only values whose key is marked PersistValue are copied; they overwrite descriptor
            // entries with the same key and leave other entries untouched.
            foreach (var mdv in metadata.Where(x => x.Key.PersistValue))
            {
                descriptor.Metadata[mdv.Key] = mdv.Value;
            }
        }

        public void Dispose()
        {
            _added.Dispose();
            _modified.Dispose();
            _deleted.Dispose();
        }

        private WebBasedFormset LoadExistingFormset(FormsetId key)
        {
            return GetFormset(key, false);
        }

        private bool IsFormsetMissing(FormsetId key)
        {
            // Presence is decided by whether GetFormset finds a descriptor.
            return GetFormset(key, false) == null;
        }

        private WebBasedFormset GetOrCreateFormset(FormsetId key)
        {
            return GetFormset(key, true);
        }

        private readonly IDatabase _db;
        private readonly IDataAccessor _accessor;
        private readonly Subject<FormsetId> _added = new Subject<FormsetId>();
        private readonly Subject<FormsetId> _modified = new Subject<FormsetId>();
        private readonly Subject<FormsetId> _deleted = new Subject<FormsetId>();
        private readonly Subject<bool> _connected = new Subject<bool>();
    }
}
