/*
 * Deserializes descriptors: a key is read as a single variant, and an item's metadata is read into
 * a fresh metadata collection and then copied onto the descriptor passed in.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.Identity;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Generic.StoredItem.MetadataOnly
{
	public class DescriptorVariantReader : ItemProviderVariantReaderBase<Variant, IDescriptor<Variant>>
	{
		public DescriptorVariantReader(IVariantReader reader)
			: base(reader)
		{
		}

		public override Variant ReadKey()
		{
			return base.Reader.ReadVariant();
		}

		public override void ReadItem(IDescriptor<Variant> item)
		{
			var metadata = new ItemProviderMetadata();
			new MetadataVariantReader(base.Reader).Read(metadata.InnerItemProvider);
			item.Metadata.CopyFrom(metadata);
		}
	}

}
