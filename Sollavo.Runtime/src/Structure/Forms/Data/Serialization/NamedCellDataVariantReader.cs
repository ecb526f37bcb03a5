/*
 * Reads one named cell from a variant stream, as the counterpart of NamedCellDataVariantWriter.
 * The key is a plain string. Each item starts with an int of flags whose bits 0x01, 0x02 and 0x04
 * say whether metadata, an entered value and a calculated value follow, in that order. Sections
 * whose bit is clear are skipped and leave the cell unchanged.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class NamedCellDataVariantReader : ItemProviderVariantReaderBase<string, INamedCellData>
	{
		private readonly IIdentifiableItemReader<MetadataKey, IMetadataValue> _metadataReader;

		public NamedCellDataVariantReader(IVariantReader reader, IIdentifiableItemReader<MetadataKey, IMetadataValue> metadataReader) : base(reader)
		{
			_metadataReader = metadataReader;
		}

		public override string ReadKey()
		{
			return Reader.ReadString();
		}

		public override void ReadItem(INamedCellData cell)
		{
			// For example flags 5 means metadata and a calculated value follow, but no entered
			// value.
			var flags = Reader.ReadInt();

			if ((flags & 0x01) != 0)
				_metadataReader.Read(cell.MetadataValues);

			// The entered value must be read before the calculated value to follow the stream
			// order, so it is held here until the calculated value is set.
			var enteredValue = null as Core.Values.Variant;
			if ((flags & 0x02) != 0)
				enteredValue = Reader.ReadVariant();

			if ((flags & 0x04) != 0)
				cell.CalculatedValue = Reader.ReadVariant();

			// Value is assigned last, after CalculatedValue, and only when an entered value was
			// present in the stream.
			if (enteredValue != null)
				cell.Value = enteredValue;
		}
	}
}
