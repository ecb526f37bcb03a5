/*
 * Exposes a storage container as a stored formset. The descriptor comes from the container's
 * metadata, and the formset body lives in a "FormsetData"/"Default" item. Attachments are the
 * container's "Attachments" children, wrapped lazily in an adapter. Load and Save both route
 * attachments through a memory decorator, synchronize metadata with the data and record the
 * content's source location. Both close the container at the end, so each call is a complete round
 * trip.
 */
using System.IO;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class StoredFormsetContainerAdapter : IStoredFormset
    {
        private readonly IContainer _container;
        private readonly IFormsetDataFactory _factory;
        private readonly FormsetId _id;
        private IAttachmentProvider _attachments;

        public StoredFormsetContainerAdapter(IContainer container, IFormsetDataFactory factory)
        {
            _container = container;
            _factory = factory;
            _id = _container.Id.ToFormsetId();
        }

        public FormsetId Id { get { return _id;} }
        public IAttachmentProvider Attachments
        {
            get
            {
                // Built on first access and reused, so loading and saving share one adapter
                // instance.
                if (_attachments == null)
                {
                    _attachments = new AttachmentProviderAdapter(_container.ChildrenOfType("Attachments"), _container.ContainerContext.Configuration);
                }

                return _attachments;
            }
        }

        public IFormsetDescriptor GetDescriptor()
        {
            var metadata = _container.LoadMetadata();
            return new FormsetDescriptor(Id, new ItemProviderMetadata(metadata));
        }

        public IFormsetData Load(string salt, string hash)
        {
            GetDescriptor().Verify(salt, hash, false);
            return LoadItem();
        }

        public IFormsetData Load(string password = null)
        {
            GetDescriptor().Verify(password, false);
            return LoadItem();
        }

        private IFormsetData LoadItem()
        {
            // The data sees attachments through a memory decorator, so its changes stay in memory
            // until SaveAttachments writes them out.
            var attachments = new MemoryAttachmentProviderDecorator(Attachments);
            var result = _factory.Create(_container.Id.ItemId.ToString(), attachments);

            bool isNew;
            var content = _container.Items.GetOrCreateItem(ContainerKey.Create("FormsetData", "Default"), out isNew);
            // A freshly created item has no stored body. Reading, metadata synchronization and
            // location setting are then skipped, and the data stays as the factory made it.
            if (!isNew)
            {
                var bytes = content.ReadData();
                if (bytes != null)
                {
                    using (var stream = new MemoryStream(bytes))
                    {
                        result.ReadFromStream(stream);
                    }
                }

                // When synchronization reports a change, the updated metadata is saved at once,
                // with each value wrapped by WrapValue.
                if (MetadataSynchronizer.Synchronize(GetDescriptor().Metadata, result))
                {
                    _container.SaveMetadata(result.MetadataValues.Adapt(WrapValue));
                }

                SetFormsetLocation(content, result);
            }

            _container.Close();
            // Clearing comes last so that reading the body and setting the location don't leave
            // the new data marked as modified.
            result.ClearModified();

            return result;
        }

        private void SetFormsetLocation(IContainerContent content, IFormsetData data)
        {
            // Only content that reports a source gets a location. The FormsetLocation entry is
            // created when missing and overwritten otherwise.
            var info = content as IContainerContentWithSource;
            if (info != null)
            {
                var location = info.SourceLocation;
                bool _;
                data.MetadataValues.GetOrCreateItem(Sollavo.Runtime.Structure.Forms.Client.FormsetMetadata.FormsetLocation, out _).Value = location;
            }
        }

        public void Save(IFormsetData data)
        {
            // Writes happen in a fixed order: metadata, then the body under the fixed
            // FormsetData/Default key, then attachments. The modified flag is cleared and the
            // container closed only after all three.
            MetadataSynchronizer.PrepareForSave(data);
            FormsetMetadata.UpdateFormVersionsInUse(data);
            _container.SaveMetadata(data.MetadataValues.Adapt(WrapValue));

            bool _;
            var content = _container.Items.GetOrCreateItem(ContainerKey.Create("FormsetData", "Default"), out _);
            SetFormsetLocation(content, data);

            using (var stream = new MemoryStream())
            {
                data.WriteToStream(stream, false);
                stream.Seek(0, SeekOrigin.Begin);
                content.WriteData(stream.GetBytes());
            }

            SaveAttachments(data);
            data.ClearModified();
            _container.Close();
        }

        private void SaveAttachments(IFormsetData data)
        {
            var memoryAttachments = data.Attachments as MemoryAttachmentProviderDecorator;
            if (memoryAttachments != null)
            {
                // When the decorator wraps an AttachmentProviderAdapter, pending changes are
                // committed straight through it, and the reset below is skipped.
                if (memoryAttachments.Inner is AttachmentProviderAdapter)
                {
                    //we have changed something so we need to commit this to the physical layer and reset our attachment store
                    memoryAttachments.CommitToProvider(Attachments);
                    return;
                }

                // Otherwise each attachment is copied one by one: its data, then every metadata
                // entry, then a metadata save. Afterwards the decorator is reset onto this
                // container's attachments.
                foreach (var att in data.Attachments.Items)
                {
                    var phys = Attachments.GetItem(att.Id, true);
                    phys.WriteData(att.ReadData());
                    att.Metadata.ForEach(v => phys.Metadata[v.Key] = v.Value);
                    phys.SaveMetadata();
                }

                memoryAttachments.Reset(Attachments);
            }
        }

        /// <summary>
        /// Each metadata value is wrapped in the client adapter before the container stores it.
        /// </summary>
        private static IMetadataValue WrapValue(IMetadataValue arg)
        {
            return new Client.ActiveAdaptor.MetadataValueAdapterCore(arg);
        }
    }
}
