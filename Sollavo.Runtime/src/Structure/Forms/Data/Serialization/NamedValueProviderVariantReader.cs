/*
 * Reads a string-keyed named value, as a key string and then one variant that replaces the item's
 * Value.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class NamedValueProviderVariantReader : ItemProviderVariantReaderBase<string, INamedValue<Variant>>
	{
		public NamedValueProviderVariantReader(IVariantReader reader) : base(reader) { }

		public override string ReadKey()
		{
			return Reader.ReadString();
		}

		public override void ReadItem(INamedValue<Variant> item)
		{
			item.Value = Reader.ReadVariant();
		}
	}
}
