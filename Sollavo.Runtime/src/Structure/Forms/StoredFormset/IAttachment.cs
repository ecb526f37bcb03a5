using Sollavo.Core;
using Sollavo.Core.Model;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
    /// <summary>
    /// Provides low-level access to the metadata and data associated with a formset attachment
    /// </summary>
	public interface IAttachment : IIdentifiable<Variant>, IHasMetadata
	{
        /// <summary>
        /// Reads or replaces the attachment's whole content as one byte array; SaveMetadata
        /// persists metadata separately.
        /// </summary>
        byte[] ReadData();
        void WriteData(byte[] data);
        void SaveMetadata();
	}
}
