/*
 * Represents one stored attachment whose bytes live in an IDataAccessor under a fixed accessor id.
 * Its metadata is persisted by a callback handed in by the owner, so the attachment never opens a
 * database session itself.
 */
using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Data;
using Sollavo.Core.Data.Accessor;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset.Web
{
    public class WebBasedAttachment : IAttachment
    {
        public WebBasedAttachment(string accessorId, string id, IDataAccessor accessor, IMetadata metadata, Action<IAttachment> metadataSaver)
        {
            AccessorId = accessorId;
            Id = id;
            _accessor = accessor;
            _metadataSaver = metadataSaver;
            Metadata = metadata;
        }

        public string AccessorId
        {
            get;
            private set;
        }

        public Variant Id
        {
            get;
            private set;
        }

        public IMetadata Metadata
        {
            get;
            private set;
        }

        /// <summary>
        /// Loads the binary record stored under AccessorId and returns its bytes, or null when the
        /// accessor finds no record.
        /// </summary>
        public byte[] ReadData()
        {
            var data = _accessor.Load<AttachmentBinaryData>(AccessorId, 0);
            return data != null ? data.Bytes : null;
        }

        public void WriteData(byte[] data)
        {
            // Each write builds a fresh record keyed by the same AccessorId that ReadData loads.
            var binaryData = new AttachmentBinaryData(AccessorId, data);
            _accessor.Save(binaryData);
        }

        public void SaveMetadata()
        {
            // Without a saver callback, metadata changes stay in memory only.
            if(_metadataSaver != null)
            {
                _metadataSaver.Invoke(this);
            }
        }

        private readonly IDataAccessor _accessor;
        private readonly Action<IAttachment> _metadataSaver;
    }
}
