/*
 * Creates formsets, by default with an in-memory attachment store.
 */
using Sollavo.Runtime.Structure.Forms.StoredFormset.Storage;

namespace Sollavo.Runtime.Structure.Forms.Data.Standard
{
	public class FormsetDataFactory : IFormsetDataFactory
	{
		public IFormsetData Create(string name)
		{
			// Each attachment requested by a new Variant key is made by wrapping that key in a
			// MemoryAttachmentDecorator, and the dictionary itself is wrapped again before use.
			var attachments = new Core.Collections.DictionaryItemProvider<Core.Values.Variant, StoredFormset.IAttachment>(v => new MemoryAttachmentDecorator(v));
			var memoryAttachments = new MemoryAttachmentProviderDecorator(attachments);
			return Create(name, memoryAttachments);
		}

		public IFormsetData Create(string name, Core.Collections.IItemProvider<Core.Values.Variant, StoredFormset.IAttachment> attachments)
		{
			return new FormsetData(name, attachments);
		}
	}
}
