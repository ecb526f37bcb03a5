/*
 * Exposes a storage container as an attachment: the binary payload lives in one child item of the
 * container, found by a fixed item type and id, and the metadata is the container's own. Metadata
 * is loaded on first access and then cached, so SaveMetadata writes only after Metadata has been
 * read at least once.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Storage
{
    public class AttachmentAdapter : IAttachment
    {
        private const string AttachmentDataItemType = "AttachmentData";
        private const string AttachmentDataId = "AttachmentData";

        private readonly IContainer _container;
        /// <summary>
        /// Stays null until Metadata is first read; SaveMetadata relies on that to skip writing
        /// when nothing was loaded.
        /// </summary>
        private ItemProviderMetadata _metadata;

        public AttachmentAdapter(IContainer innerItem)
        {
            if (innerItem == null)
            {
                throw new ArgumentNullException("innerItem", "innerItem is null.");
            }
            _container = innerItem;
        }

        public Variant Id
        {
            get
            {
                var innerKeyId = _container.Id.ItemId;
                // Strips the subfolder prefix plus one separator character, e.g. SubFolder "Att"
                // and item id "Att/doc1" give Substring(4) = "doc1"; the item id must be longer
                // than the subfolder name or Substring throws.
                if (_container.SubFolder.IsNullOrEmpty()==false)
                {
                    innerKeyId = innerKeyId.AsString.Substring(_container.SubFolder.Length+1);
                }
                return innerKeyId;
            }
        }

        public byte[] ReadData()
        {
            var containerContent = _container.Items.GetItem(new ContainerKey(AttachmentDataItemType, AttachmentDataId));
            if (containerContent == null)
            {
                // A missing data item reads as an empty array rather than null.
                return new byte[0];
            }
            else
            {
                return containerContent.ReadData();
            }
        }

        public void WriteData(byte[] data)
        {
            bool created;
            var containerContent = _container.Items.GetOrCreateItem(new ContainerKey(AttachmentDataItemType, AttachmentDataId), out created);
            containerContent.WriteData(data);
        }

        public IMetadata Metadata
        {
            get
            {
                if (_metadata == null)
                {
                    _metadata = new ItemProviderMetadata(_container.LoadMetadata());
                }
                return _metadata;
            }
        }

        public void SaveMetadata()
        {
            if (_metadata != null)
            {
                _container.SaveMetadata(_metadata.InnerItemProvider);
            }
        }

    }
}
