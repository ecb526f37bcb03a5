/*
 * Writes sheets to a variant stream: WriteKey writes each sheet's string key, and WriteItem passes
 * the sheet's metadata values and then its cells to the two injected item writers.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using JetBrains.Annotations;


namespace Sollavo.Runtime.Structure.Forms.Data.Serialization {
	public class SheetDataWriter : ItemProviderVariantWriterBase<string, ISheetData> {
		private readonly IIdentifiableItemWriter<MetadataKey, IMetadataValue>	_metadataWriter;
		private readonly IIdentifiableItemWriter<string, INamedCellData>		_namedCellDataWriter;

		public SheetDataWriter([NotNull] IVariantWriter writer,
			[NotNull] IIdentifiableItemWriter<MetadataKey, IMetadataValue> metadataWriter,
			[NotNull] IIdentifiableItemWriter<string, INamedCellData> namedCellDataWriter)
			: base(writer) {
			_metadataWriter = metadataWriter;
			_namedCellDataWriter = namedCellDataWriter;
		}

		/// <summary>
		/// The key goes through the same variant writer as the item data, so
		/// SheetDataReader.ReadKey can read it back with ReadString.
		/// </summary>
		public override void WriteKey(string key) {
			Writer.Write(key);
		}

		/// <summary>
		/// The order is metadata, then cells, and SheetDataReader.ReadItem reads them in that same
		/// order.
		/// </summary>
		public override void WriteItem(ISheetData sheet) {
			_metadataWriter.Write(sheet.MetadataValues);
			_namedCellDataWriter.Write(sheet.Cells);
		}
	}
}
