/*
 * Pairs a form master id with its stored item descriptor and client form descriptor, and reads the
 * master's attributes from the stored descriptor's metadata. Each attribute read yields an empty
 * string when there is no descriptor or the key is absent, so callers test for emptiness rather
 * than null.
 */
using System;
using Sollavo.Core.Metadata;
using Sollavo.Core.Storage;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.IntelliForms.Forms.Storage;

namespace Sollavo.IntelliForms.Forms.Processors
{
    public class FormManifestDescriptor
    {
        public FormMasterId Id;
        public IStoredItemDescriptor Descriptor;
        public IFormDescriptor ClientFormDescriptor;

        public FormManifestDescriptor(FormMasterId id, IStoredItemDescriptor descriptor, IFormDescriptor clientFormDescriptor, bool isStored)
        {
            Id = id;
            Descriptor = descriptor;
            ClientFormDescriptor = clientFormDescriptor;

            IsStored = isStored;
        }

        /// <summary>
        /// A null Id maps to the default id before IsOnlineOnly is consulted; an id of year Y with
        /// record type "Reference Only" maps to FormMasterId.Create(Y, "BONLINE"), so online-only
        /// masters of a year share one id.
        /// </summary>
        public FormMasterId ToAddId =>
            (Id == null)
                ? FormMasterId.CreateDefault()
                : IsOnlineOnly
                ? FormMasterId.Create(Id.Year, "BONLINE")
                : Id;

        /// <summary>
        /// Exact, case-sensitive match on the record type; an empty or unlisted type, or no
        /// descriptor, counts as not online-only.
        /// </summary>
        public bool IsOnlineOnly
        {
            get
            {
                if(Descriptor == null)
                    return false;

                return RecordType switch
                {
                    "NonReproducible" or "Publication" or "Electronic Filing Only" or "Agency Internal" or
                        "NonReproducible" or "Online Only" or "Reference Only" => true,
                    _ => false,
                };
            }
        }

        public string Description => AttributeAsString(FormMasterMetadata.FormDescription);
        public string RecordType => AttributeAsString(FormMasterMetadata.RecordType);
        public string MenuName => AttributeAsString(FormMasterMetadata.MenuName);
        public string OriginalTableName => AttributeAsString(FormMasterMetadata.TableName);
        /// <summary>
        /// Falls back to the id's name when the metadata has no table name.
        /// </summary>
        public string OriginalTableNameWithEmptyCheck
        {
            get
            {
                var tableName = OriginalTableName;
                if (tableName.IsNullOrEmpty())
                    tableName = Id.Name;

                return tableName;
            }
        }

        private string AttributeAsString(MetadataKey key)
        {
            if(Descriptor == null)
                return "";

            return !Descriptor.Metadata.HasValue(key)
                ? ""
                : Descriptor.Metadata[key].AsString;
        }

        /// <summary>
        /// Without a descriptor duplication is allowed; with one, it is allowed only when
        /// Prevent2DFormDup is present and false, so a missing key forbids it.
        /// </summary>
        public bool CanDuplicate
        {
            get
            {
                if (Descriptor == null)
                    return true;

                return Descriptor.Metadata.HasValue(FormMasterMetadata.Prevent2DFormDup) && !Descriptor.Metadata.GetValue(FormMasterMetadata.Prevent2DFormDup).AsBool;
            }
        }
        public bool IsStored { get; private set; }
    }
}
