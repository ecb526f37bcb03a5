/*
 * Writes a string-keyed named value as the key string and then its variant, the layout
 * NamedValueProviderVariantReader reads.
 */
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class NamedValueProviderVariantWriter : ItemProviderVariantWriterBase<string, INamedValue<Variant>>
	{
		public NamedValueProviderVariantWriter(IVariantWriter writer) : base(writer) { }

		public override void WriteKey(string key)
		{
			Writer.Write(key);
		}

		public override void WriteItem(INamedValue<Variant> item)
		{
			Writer.WriteVariant(item.Value);
		}
	}
}
