/*
 * Writes a whole formset to an IVariantWriter, as the counterpart of FormsetDataReader. The
 * constructor builds one tree of sub-writers over a single writer, sharing the metadata and
 * named-cell writers between form, sheet and formset levels. Write emits format number 6 and then
 * formset metadata, forms and formset cells, in the order the reader expects. The saveCalcs flag
 * only reaches the named-cell writer, where it makes every calculated cell value get saved.
 */
using Sollavo.Core.Collections.Serialization;
using Sollavo.Core.IO;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
	public class FormsetDataWriter
	{
		private readonly IVariantWriter _writer;
		private readonly IIdentifiableItemWriter<string, INamedValue<Variant>> _namedValueWriter;
		private readonly IIdentifiableItemWriter<FormKey, IFormData> _formWriter;
		private readonly IIdentifiableItemWriter<string, ISheetData> _sheetWriter;
		private readonly IIdentifiableItemWriter<string, INamedCellData> _namedCellDataWriter;
		private readonly IIdentifiableItemWriter<MetadataKey, IMetadataValue> _metadataWriter;

		/// <summary>
		/// saveCalcs is passed to NamedCellDataVariantWriter and affects every cell written through
		/// this tree, including cells inside forms and sheets.
		/// </summary>
		public FormsetDataWriter(IVariantWriter writer, bool saveCalcs)
		{
			_writer = writer;
			_metadataWriter = new MetadataVariantWriter(_writer);
			_namedValueWriter = new NamedValueProviderVariantWriter(_writer);
			_namedCellDataWriter = new NamedCellDataVariantWriter(_writer, _metadataWriter, saveCalcs);
			_sheetWriter = new SheetDataWriter(_writer, _metadataWriter, _namedCellDataWriter);
			_formWriter = new FormDataWriter(_writer, _metadataWriter, _namedCellDataWriter, _sheetWriter);
		}

		/// <summary>
		/// Sub-writers are exposed so callers can write extra sections with the same shared
		/// instances and settings.
		/// </summary>
		public IIdentifiableItemWriter<string, INamedValue<Variant>> NamedValueWriter
		{
			get { return _namedValueWriter; }
		}

		public IIdentifiableItemWriter<string, INamedCellData> NamedCellDataWriter
		{
			get { return _namedCellDataWriter; }
		}

		public IIdentifiableItemWriter<string, ISheetData> SheetWriter
		{
			get { return _sheetWriter; }
		}

		public IVariantWriter Writer { get { return _writer; } }
		public IIdentifiableItemWriter<MetadataKey, IMetadataValue> MetadataWriter { get { return _metadataWriter; } }

		public void Write(IFormsetData formsetData)
		{
			// Format 6 is the version FormsetDataReader requires for reading table ids in form
			// keys; it is written as a plain int before anything else.
			Writer.Write(6);
			// Formset-level metadata gets an extra lambda reading each value's Key.PersistValue;
			// form and cell metadata are written without it.
			_metadataWriter.Write(formsetData.MetadataValues, m => m.Key.PersistValue);
			_formWriter.Write(formsetData.Forms);
			_namedCellDataWriter.Write(formsetData.Cells);
		}
	}
}
