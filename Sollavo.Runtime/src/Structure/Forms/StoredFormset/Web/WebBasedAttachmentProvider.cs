/*
 * Manages one formset's attachments by pairing a database document per attachment, which holds its
 * metadata, with accessor blobs for its content and for a serialized copy of its metadata. The
 * constructor caches every existing document of the formset in a dictionary keyed by bare
 * attachment name, and lookups, counts and enumeration are answered from that cache alone.
 * Deletion removes the document and both blobs, and metadata is written back through a callback
 * that each handed-out attachment invokes.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Collections;
using Sollavo.Core.Data;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Web
{
    public class WebBasedAttachmentProvider : IAttachmentProvider
    {
        /// <summary>
        /// Prepended to an attachment name to form the name part of its serialized-metadata blob,
        /// for example "metadata_photo.png".
        /// </summary>
        public const string MetadataPrefix = "metadata_";

        public WebBasedAttachmentProvider(IFormsetDescriptor descriptor, IDatabase database, IDataAccessor accessor)
        {
            _descriptor = descriptor;
            _accessor = accessor;
            _db = database;
            // Set to the same literal that the static GetAttachmentId uses, so for a given name
            // the accessor id of the content blob equals the database id of its document.
            StoragePath = "FormsetAttachments";

            _docs = new Dictionary<string, FormsetAttachment>();
            // An empty name yields the bare prefix "FormsetAttachments/<id> - ", so a document
            // with id "FormsetAttachments/<id> - photo.png" is cached under "photo.png".
            var attachmentPrefix = GetAttachmentId("");
            using(var session = database.OpenSession())
            {
                foreach(var doc in session.Query<FormsetAttachment>().Where(x => x.Id.StartsWith(attachmentPrefix)))
                {
                    var name = doc.Id.Remove(0, attachmentPrefix.Length);
                    _docs.Add(name, doc);
                }
            }
        }

        public Variant StoragePath
        {
            get;
            private set;
        }

        public bool ChangeKey(Variant oldKey, Variant newKey)
        {
            // Always reports failure, so attachments cannot be renamed through this provider.
            return false;
        }

        public int Count
        {
            get
            {
                return _docs.Count;
            }
        }

        public bool Delete(Variant key)
        {
            var itemKey = key.AsString;
            if(!_docs.ContainsKey(itemKey))
            {
                return false;
            }
            // The document is deleted and committed before the two blobs are removed from the
            // accessor, and the cache entry is dropped last.
            using(var session = _db.OpenSession())
            {
                var fid = GetAttachmentId(itemKey);
                var doc = session.Load<FormsetAttachment>(fid);
                session.Delete(doc);
                session.SaveChanges();
            }
            _accessor.Delete<AttachmentBinaryData>(GetAccessorId(itemKey));
            _accessor.Delete<AttachmentBinaryData>(GetMetadataAccessorId(itemKey));
            _docs.Remove(itemKey);
            return true;
        }

        public IAttachment GetItem(Variant key)
        {
            FormsetAttachment attachment;
            var attachmentName = key.AsString;
            if(!_docs.TryGetValue(attachmentName, out attachment))
            {
                return null;
            }

            // The returned attachment's Id is the bare name, while its content lives under the
            // fully qualified accessor id.
            var accessorId = GetAccessorId(attachmentName);
            var metadata = attachment.Metadata;

            return new WebBasedAttachment(accessorId, attachmentName, _accessor, metadata, SaveMetadata);
        }

        public IAttachment GetOrCreateItem(Variant key, out bool created)
        {
            // An existing name is returned as is with created left false, so the Add below never
            // meets a duplicate key.
            created = false;
            var item = GetItem(key);
            if(item != null)
            {
                return item;
            }
            created = true;
            var attachmentName = key.AsString;
            var accessorId = GetAccessorId(attachmentName);
            var md = new DictionaryMetadata();
            // Only the cache changes here; nothing reaches the database or accessor until the
            // attachment writes data or calls SaveMetadata.
            _docs.Add(attachmentName, new FormsetAttachment() {Id = attachmentName, Metadata = md});
            item = new WebBasedAttachment(accessorId, attachmentName, _accessor, md, SaveMetadata);
            return item;
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<IAttachment> Items
        {
            get
            {
                // Builds a new attachment object for each cached name every time the sequence is
                // enumerated.
                return _docs.Keys.Select(x => GetItem(x));
            }
        }

        public IEnumerable<IAttachment> SortedItems
        {
            get
            {
                return Items.OrderBy(x => x.Id);
            }
        }

        /// <summary>
        /// Marks every attachment document of the formset for deletion in the caller's session
        /// without calling SaveChanges. For each document it returns the bare name and the
        /// metadata-prefixed name, for example "a.pdf" and "metadata_a.pdf", so the caller can
        /// remove both blobs.
        /// </summary>
        public static IEnumerable<string> DeleteAllAttachments(FormsetId id, IDatabaseSession session)
        {
            var prefix = GetAttachmentId("", id);
            var docs = session.Query<FormsetAttachment>().Where(x => x.Id.StartsWith(prefix));
            var names = new List<string>();
            foreach(var doc in docs)
            {
                session.Delete(doc);
                var name = doc.Id.Remove(0, prefix.Length);
                names.Add(name);
                names.Add(MetadataPrefix + name);
            }
            return names;
        }

        private string GetAccessorId(string attachmentName)
        {
            return string.Format("{0}/{1} - {2}", StoragePath.AsString, _descriptor.Id, attachmentName);
        }

        private string GetMetadataAccessorId(string attachmentName)
        {
            // Produces the same string as GetAccessorId(MetadataPrefix + name), which is how
            // SaveMetadata addresses the metadata blob.
            return string.Format("{0}/{1} - {2}", StoragePath.AsString, _descriptor.Id, MetadataPrefix + attachmentName);
        }

        private string GetAttachmentId(string name)
        {
            return GetAttachmentId(name, _descriptor.Id);
        }

        /// <summary>
        /// Uses the literal storage root rather than StoragePath, so static callers without a
        /// provider instance, such as DeleteAllAttachments, build the same ids.
        /// </summary>
        public static string GetAttachmentId(string name, FormsetId id)
        {
            return string.Format("{0}/{1} - {2}", "FormsetAttachments", id, name);
        }

        private void SaveMetadata(IAttachment attachment)
        {
            // Builds a fresh document under the qualified id instead of editing the cached one;
            // metadata that is not a DictionaryMetadata ends up as null in it.
            using(var session = _db.OpenSession())
            {
                var formsetAttachment = new FormsetAttachment()
                {
                    Id = GetAttachmentId(attachment.Id.AsString),
                    Metadata = attachment.Metadata as DictionaryMetadata
                };
                session.Store(formsetAttachment);
                var bytes = MetadataFileSupport.WriteMetadataToBuffer(attachment.Metadata);
                var metadata = new AttachmentBinaryData(GetAccessorId(MetadataPrefix + attachment.Id.AsString), bytes);
                // The metadata blob is saved through the accessor before the session commits, so
                // it is written even if SaveChanges then throws.
                _accessor.Save(metadata);
                session.SaveChanges();
            }
        }

        private readonly IFormsetDescriptor _descriptor;
        private readonly IDataAccessor _accessor;
        private readonly IDatabase _db;
        private readonly Dictionary<string, FormsetAttachment> _docs;

        public class FormsetAttachment
        {
            public string Id
            {
                get;
                set;
            }

            public IMetadata Metadata
            {
                get;
                set;
            }
        }
    }
}
