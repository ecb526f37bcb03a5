/*
 * Wraps an attachment so that each data write and metadata save also marks the owning formset data
 * modified; id, metadata and reads pass straight through to the wrapped attachment.
 */
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Data;

namespace Sollavo.Runtime.Structure.Forms.StoredFormset
{
	internal class FormsetAttachmentDecorator : IAttachment,
		IIdentifiable<Variant>,
		IHasMetadata
	{
		private readonly IAttachment _attachment;
		private readonly IFormsetData _formsetData;

		public FormsetAttachmentDecorator(IAttachment attachment, IFormsetData formsetData)
		{
			_attachment = attachment;
			_formsetData = formsetData;
		}

		public Variant Id => _attachment.Id;

		public IMetadata Metadata => _attachment.Metadata;

		public byte[] ReadData()
		{
			return _attachment.ReadData();
		}

		/// <summary>
		/// A null array is ignored and leaves the formset unmarked.
		/// </summary>
		public void WriteData(byte[] data)
		{
			if (data != null) {
				_attachment.WriteData(data);
				_formsetData.SetModified();
			}
		}

		public void SaveMetadata()
		{
			_attachment.SaveMetadata();
			_formsetData.SetModified();
		}
	}
}
