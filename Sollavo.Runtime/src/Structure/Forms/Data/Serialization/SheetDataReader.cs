/*
 * Restores sheets from a variant stream. ReadKey supplies each sheet's string key, and ReadItem
 * hands the sheet's own metadata and cell collections to the two injected item readers, which fill
 * them in place rather than building new collections.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using JetBrains.Annotations;


namespace Sollavo.Runtime.Structure.Forms.Data.Serialization {
	public class SheetDataReader : ItemProviderVariantReaderBase<string, ISheetData> {
		private readonly IIdentifiableItemReader<string, INamedCellData>	_namedCellDataReader;
		private readonly IIdentifiableItemReader<MetadataKey, IMetadataValue>	_metadataReader;

		public SheetDataReader([NotNull] IVariantReader reader,
			[NotNull] IIdentifiableItemReader<MetadataKey, IMetadataValue> metadataReader,
			[NotNull] IIdentifiableItemReader<string, INamedCellData> namedCellDataReader)
			: base(reader) {
			_metadataReader = metadataReader;
			_namedCellDataReader = namedCellDataReader;
		}

		/// <summary>
		/// The key is read through the shared variant reader with ReadString, so it has to stay
		/// paired with SheetDataWriter.WriteKey.
		/// </summary>
		public override string ReadKey() {
			return Reader.ReadString();
		}

		/// <summary>
		/// Metadata is read before cells. This order has to match SheetDataWriter.WriteItem, or the
		/// stream gets misaligned.
		/// </summary>
		public override void ReadItem(ISheetData sheet) {
			_metadataReader.Read(sheet.MetadataValues);
			_namedCellDataReader.Read(sheet.Cells);
		}
	}
}
