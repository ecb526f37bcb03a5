/*
 * Serializes descriptors as the mirror of the variant reader: the key is written as one variant,
 * and the metadata is copied into a fresh collection and written entry by entry, each named by its
 * key's persisted value.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.Identity;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{
	public class DescriptorVariantWriter : ItemProviderVariantWriterBase<Variant, IDescriptor<Variant>>
	{
		public DescriptorVariantWriter(IVariantWriter writer)
			: base(writer)
		{
		}

		public override void WriteKey(Variant key)
		{
			base.Writer.WriteVariant(key);
		}

		public override void WriteItem(IDescriptor<Variant> descriptor)
		{
			var metadata = new ItemProviderMetadata();
			metadata.CopyFrom(descriptor.Metadata);
			new MetadataVariantWriter(Writer).Write(metadata.InnerItemProvider, value => value.Key.PersistValue);
		}
	}

}
