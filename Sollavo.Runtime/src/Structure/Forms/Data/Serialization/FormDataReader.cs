/*
 * Reads one form record from a variant stream into an existing IFormData, as the counterpart of
 * FormDataWriter. The base reader drives each item: ReadKey rebuilds the FormKey, then ReadItem
 * fills the form's master id, metadata, named cells and sheets through the injected sub-readers.
 * Fields must be read in exactly the order the writer emits them. The reader's FormatVersion, set
 * before any form is read, decides whether a table id is present in the key.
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
	public class FormDataReader : ItemProviderVariantReaderBase<FormKey, IFormData>
	{
		/// <summary>
		/// Sub-readers are shared with the other formset readers so all sections decode from the
		/// same underlying stream.
		/// </summary>
		private readonly IIdentifiableItemReader<string, ISheetData> _sheetReader;
		private readonly IIdentifiableItemReader<string, INamedCellData> _namedCellDataReader;
		private readonly IIdentifiableItemReader<MetadataKey, IMetadataValue> _metadataReader;

		public FormDataReader(IVariantReader reader,
				IIdentifiableItemReader<MetadataKey, IMetadataValue> metadataReader,
				IIdentifiableItemReader<string, INamedCellData> namedCellDataReader,
				IIdentifiableItemReader<string, ISheetData> sheetReader)
			: base(reader)
		{
			_metadataReader = metadataReader;
			_namedCellDataReader = namedCellDataReader;
			_sheetReader = sheetReader;
		}

		public override FormKey ReadKey()
		{
			var name = Reader.ReadString();
			// Streams below format version 6 carry no table id, so an empty string stands in and
			// nothing is consumed; from version 6 on, the string sits between the name and the
			// instance id.
			var tableId = (Reader.FormatVersion < 6) ? "" : Reader.ReadString();
			var instanceId = Reader.ReadInt();
			return new FormKey(name, tableId, instanceId);
		}

		public override void ReadItem(IFormData form)
		{
			// The master id comes first, then metadata, cells and sheets; this order mirrors
			// FormDataWriter.WriteItem and must stay in step with it.
			form.MasterId = ReadFormMasterId();
			_metadataReader.Read(form.MetadataValues);
			_namedCellDataReader.Read(form.Cells);
			_sheetReader.Read(form.Sheets);
		}

		private FormMasterId ReadFormMasterId()
		{
			// Object initializers assign in textual order, so Name is read before Year, matching
			// the writer.
			var id = new FormMasterId
			{
				Name = Reader.ReadString(),
				Year = Reader.ReadInt(),
			};

			var period = Reader.ReadInt();
			var version = Reader.ReadInt();

			// int.MinValue marks an absent value in the stream, so it maps back to null; for
			// example a stored period of 3 becomes 3, while int.MinValue becomes null.
			id.Period = (period == int.MinValue) ? null : period;
			id.Version = (version == int.MinValue) ? null : version;
			return id;
		}
	}
}
