/*
 * Stores attachment data as its raw bytes, with encryption always on and compression level 6. On
 * reading, it wraps the stored bytes in attachment data under the identifier it is given.
 */
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Security;

namespace Sollavo.Runtime.Structure.Forms.Data
{
	[DataSerializer(typeof(AttachmentBinaryData))]
	public class FormsetAttachmentSerializer : EncryptingDataSerializer
	{
		public FormsetAttachmentSerializer(ICipherKeyProvider keyProvider)
		{
			this.IsEncrypted = true;
			this.KeyProvider = keyProvider;
			this.CompressionLevel = 6;
		}

		protected override object DeserializeInternal(byte[] bytes, string id = null)
		{
			return new AttachmentBinaryData(id, bytes);
		}

		protected override byte[] SerializeInternal(object obj)
		{
			// Any object other than AttachmentBinaryData fails this cast with
			// InvalidCastException, so the serializer handles only the type named in its
			// attribute.
			var attachment = (AttachmentBinaryData) obj;
			return attachment.Bytes;
		}
	}
}
