/*
 * Opens one formset stored on the web back end. It checks the caller's credentials against the
 * descriptor, loads the formset data from the IDataAccessor by the formset id, and prepares it for
 * use. Preparation wraps the web attachment provider in an in-memory decorator, synchronizes the
 * data with the descriptor's metadata, records where the data came from and clears the modified
 * flags. The prepared data is kept in a field and returned.
 */
using System;
using Gibraltar.Agent;
using Sollavo.Core.Collections;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Data;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Runtime.Structure.Forms.Data.Standard;
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Web
{
    public class WebBasedFormset : IStoredFormset
    {
        public WebBasedFormset(IFormsetDescriptor descriptor, IDatabase database, IDataAccessor accessor)
        {
            _descriptor = descriptor;
            _accessor = accessor;
            // The attachment provider queries the database for existing attachment documents as
            // soon as it is constructed.
            Attachments = new WebBasedAttachmentProvider(_descriptor, database, _accessor);
        }

        public WebBasedFormset(IFormsetData data, IFormsetDescriptor descriptor, IDatabase database, IDataAccessor accessor) : this(descriptor, database, accessor)
        {
            // Presets the data field, so a formset built this way carries data without Load being
            // called.
            _formsetData = data;
        }

        public FormsetId Id
        {
            get
            {
                return _descriptor.Id;
            }
        }

        public IAttachmentProvider Attachments
        {
            get;
            private set;
        }

        public IFormsetDescriptor GetDescriptor()
        {
            return _descriptor;
        }

        public IFormsetData Load(string password = null)
        {
            var descriptor = GetDescriptor();
            // Verification runs before any data is loaded.
            descriptor.Verify(password, false);
            return LoadItem(descriptor);
        }

        public IFormsetData Load(string salt, string hash)
        {
            var descriptor = GetDescriptor();
            descriptor.Verify(salt, hash, false);
            return LoadItem(descriptor);
        }

        private IFormsetData LoadItem(IFormsetDescriptor descriptor)
        {
            var id = Id.ToString();
            var formsetData = _accessor.Load<FormsetData>(id, 0) as IFormsetData;
            // Rekeys the loaded data to the formset id string it was loaded under.
            formsetData.ChangeKey(id);
            InitializeFormsetData(descriptor.Metadata, formsetData);

            return _formsetData;
        }

        private void InitializeFormsetData(IMetadata descriptorMetadata, IFormsetData formsetData)
        {
            // Attachment changes go to the in-memory decorator rather than straight to storage;
            // the repository's save commits them later.
            formsetData.Attachments = new MemoryAttachmentProviderDecorator(Attachments);
            TrySynchronize(descriptorMetadata, formsetData);
            SetFormsetLocation(formsetData);

            // Cleared last so that the synchronization and location changes made while opening do
            // not mark the data as modified.
            formsetData.ClearModified();
            _formsetData = formsetData;
        }

        private bool TrySynchronize(IMetadata metadata, IFormsetData formsetData)
        {
            try
            {
                return MetadataSynchronizer.Synchronize(metadata, formsetData);
            }
            catch(Exception err)
            {
                const string msg = "The following error occurred synchronizing return {0} data with its descriptor metadata during opening a return: {1}";
                Log.Warning(err, LogWriteMode.Queued, "WebBasedFormset", "TrySynchronize", msg.FormatWith(Id, err));
            }
            return false;
        }

        private void SetFormsetLocation(IFormsetData formsetData)
        {
            bool created;
            var item = formsetData.MetadataValues.GetOrCreateItem(FormsetMetadata.FormsetLocation, out created);

            // Records the accessor's BaseUri as the formset location, or a fixed text when it is
            // null or empty; an existing value is overwritten either way.
            if(!_accessor.BaseUri.IsNullOrEmpty())
            {
                item.Value = _accessor.BaseUri;
            }
            else
            {
                item.Value = "Unknown IDataAccessor source";
            }
        }

        private readonly IDataAccessor _accessor;
        private readonly IFormsetDescriptor _descriptor;
        private IFormsetData _formsetData;
    }
}
