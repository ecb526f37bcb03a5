/*
 * Writes one form record to a variant stream, as the counterpart of FormDataReader. The base
 * writer calls WriteKey and then WriteItem for each form. WriteItem emits the master id itself and
 * hands metadata, named cells and sheets to the injected sub-writers. Field order here defines the
 * format the reader expects.
 */
using System;
using Sollavo.Core.Collections;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class FormDataWriter : ItemProviderVariantWriterBase<FormKey, IFormData>
	{
		private readonly IIdentifiableItemWriter<MetadataKey, IMetadataValue> _metadataWriter;
		private readonly IIdentifiableItemWriter<string, INamedCellData> _namedCellDataWriter;
		private readonly IIdentifiableItemWriter<string, ISheetData> _sheetDataWriter;

		public FormDataWriter(IVariantWriter writer,
				IIdentifiableItemWriter<MetadataKey, IMetadataValue> metadataWriter,
				IIdentifiableItemWriter<string, INamedCellData> namedCellDataWriter,
				IIdentifiableItemWriter<string, ISheetData> sheetDataWriter)
			: base(writer)
		{
			_metadataWriter = metadataWriter;
			_namedCellDataWriter = namedCellDataWriter;
			_sheetDataWriter = sheetDataWriter;
		}

		public override void WriteKey(FormKey key)
		{
			// Key layout is name, table name, instance id, which is the version 6 layout that
			// FormDataReader.ReadKey accepts.
			Writer.Write(key.Name);
			Writer.Write(key.OriginalTableName);
			Writer.Write(key.InstanceId);
		}

		public override void WriteItem(IFormData form)
		{
			// Sections go out in the same order FormDataReader.ReadItem consumes them: master id,
			// metadata, cells, sheets.
			WriteFormMasterId(form.MasterId);
			_metadataWriter.Write(form.MetadataValues);
			_namedCellDataWriter.Write(form.Cells);
			_sheetDataWriter.Write(form.Sheets);
		}

		private void WriteFormMasterId(FormMasterId id)
		{
			Writer.Write(id.Name);
			Writer.Write(id.Year);
			// A null period or version is written as int.MinValue, since the stream has no null
			// int; the reader maps that value back to null.
			Writer.Write(id.Period.HasValue ? id.Period.Value : int.MinValue);
			Writer.Write(id.Version.HasValue ? id.Version.Value : int.MinValue);
		}
	}
}
