/*
 * Reads a whole formset from an IVariantReader: a format number, formset metadata, the forms, then
 * formset-level named cells. The constructor wires one shared reader into a tree of sub-readers,
 * so form, sheet and cell readers all consume the same stream and reuse the same metadata and cell
 * readers. Read must begin at the format number, because it is written into the reader's
 * FormatVersion before any nested reader runs and decides how keys are decoded.
 */
using System.IO;
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class FormsetDataReader
	{
		private readonly IVariantReader _reader;
		private readonly IIdentifiableItemReader<string, INamedValue<Variant>> _namedValueReader;
		private readonly IIdentifiableItemReader<FormKey, IFormData> _formReader;
		private readonly IIdentifiableItemReader<string, ISheetData> _sheetReader;
		private readonly IIdentifiableItemReader<string, INamedCellData> _namedCellDataReader;
		private readonly IIdentifiableItemReader<MetadataKey, IMetadataValue> _metadataReader;

		/// <summary>
		/// Holds the format number from the last Read call.
		/// </summary>
		private int _formsetDataFmt;

		public FormsetDataReader(IVariantReader reader)
		{
			_reader = reader;
			// Construction order matters only because later readers take earlier ones as
			// arguments: metadata first, then cells, sheets and finally forms.
			_metadataReader = new MetadataVariantReader(_reader);
			_namedValueReader = new NamedValueProviderVariantReader(_reader);
			_namedCellDataReader = new NamedCellDataVariantReader(_reader, _metadataReader);
			_sheetReader = new SheetDataReader(_reader, _metadataReader, _namedCellDataReader);
			_formReader = new FormDataReader(_reader, _metadataReader, _namedCellDataReader, _sheetReader);
		}

		/// <summary>
		/// Sub-readers are exposed so callers can decode other sections of the same stream with the
		/// same shared instances.
		/// </summary>
		public IIdentifiableItemReader<string, INamedValue<Variant>> NamedValueReader
		{
			get { return _namedValueReader; }
		}

		public IIdentifiableItemReader<string, INamedCellData> NamedCellDataReader
		{
			get { return _namedCellDataReader; }
		}

		public IIdentifiableItemReader<string, ISheetData> SheetReader
		{
			get { return _sheetReader; }
		}

		public IIdentifiableItemReader<MetadataKey, IMetadataValue> MetadataReader
		{
			get { return _metadataReader; }
		}

		public IVariantReader Reader { get { return _reader; } }

		public void Read(IFormsetData formsetData)
		{
			_formsetDataFmt = Reader.ReadInt();
			// The number is stored on the reader itself so nested readers, such as
			// FormDataReader.ReadKey, can branch on it.
			_reader.FormatVersion = _formsetDataFmt;

			// Formats below 4 are rejected with FileFormatException; formats 4 and 5 are read,
			// with FormDataReader filling in an empty table id.
			if (_formsetDataFmt < 4)
				throw new FileFormatException("Corrupt or obsolete FormsetDataFormat (need to delete/resave form sets?)");

			// Section order must match FormsetDataWriter.Write: metadata, forms, cells.
			_metadataReader.Read(formsetData.MetadataValues);
			_formReader.Read(formsetData.Forms);
			_namedCellDataReader.Read(formsetData.Cells);
		}
	}
}
