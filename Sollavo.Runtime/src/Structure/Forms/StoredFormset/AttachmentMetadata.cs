/*
 * Declares two persisted attachment metadata keys, one typed as Guid and one as string, each
 * paired with a public constant holding its name.
 */
using System;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
	public static class AttachmentMetadata
	{
		public static readonly MetadataKey CanDuplicate = new MetadataKey()
		{
			IntrinsicType = typeof(Guid),
			Name = CanDuplicateName,
			PersistValue = true
		};
		public const string CanDuplicateName = "StoredFormset.AttachmentMetadata.CanDuplicate";

		public static readonly MetadataKey AttachmentDocumentId = new MetadataKey()
		{
			IntrinsicType = typeof(string),
			Name = AttachmentDocumentIdName,
			PersistValue = true
		};
		public const string AttachmentDocumentIdName = "Attachment.DocumentId";
	}
}
