/*
 * Wraps a stored form presentation record as an IFormPresentation whose setters and mutating
 * methods throw InvalidOperationException. FormPresentation builds one
 * FormPresenationRecordCacheContext over the record. That context decodes the packed uniform-id
 * table once and resolves borders, cell formats, text and value formats and ids by index,
 * converting text and value format records on first use and caching them. The same context is
 * handed to the sheet adaptor and set as every cell format record's BorderCache, so sheets and
 * formats resolve indexes through shared caches. Sheet records are filled on demand by
 * LoadSheetPresentationRecord, which reads them from the record's stream source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Matrix;
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Services;
using Sollavo.Runtime.Presentation.Delta;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.Structure.Forms.Data.Serialization;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UniformIds;
using Sollavo.Runtime.UniformIds.Implementation;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Index-based resolver over one FormPresentationRecord. It also keeps per-key cell format
    /// overrides, keyed by an int and MatrixPos pair, which are consulted before the record's own
    /// formats.
    /// </summary>
    internal class FormPresenationRecordCacheContext : IRecordItemCache<int, ICellBorder>,
        IRecordItemCache<int, ICellFormat>, IRecordItemCache<int, TextFormat>, IRecordItemCache<int, ValueFormat>,
        IRecordItemCache<int, IUniformId>, IMutableContextItem<int, Tuple<int, MatrixPos>, ICellFormat>
    {
        private readonly FormPresentationRecord _record;
        /// <summary>
        /// Filled once in the constructor from the record's packed UniformIds bytes; GetUniformId
        /// reads only from here afterwards.
        /// </summary>
        private readonly UniformIdCacheOld _idCache = new UniformIdCacheOld();
        private readonly Dictionary<int, TextFormat> _textFormats = new Dictionary<int, TextFormat>();
        private readonly Dictionary<int, ValueFormat> _valueFormats = new Dictionary<int, ValueFormat>();
        /// <summary>
        /// Holds overrides stored through SetItem. GetItem returns an override in preference to the
        /// record's format for the same key.
        /// </summary>
        private readonly Dictionary<Tuple<int, MatrixPos>, ICellFormat> _alternateFormats = new Dictionary<Tuple<int, MatrixPos>, ICellFormat>();
        
        public FormPresenationRecordCacheContext (FormPresentationRecord record)
        {
            _record = record;
            // The packed id bytes are decoded here and then replaced with an empty array. A second
            // context constructed over the same record would therefore receive no id bytes.
            using (var ms = new MemoryStream(_record.UniformIds))
            {
                var reader = new PackedBinaryVariantReader(ms, null, null);
                _idCache.ReadCache(reader.Reader);
            }
            _record.UniformIds = new byte[0];
        }
  

        ICellBorder IRecordItemCache<int, ICellBorder>.GetItem(int index)
        {
            return _record.Borders[index];
        }
        ICellFormat IRecordItemCache<int, ICellFormat>.GetItem(int index)
        {
            return GetCellFormat(index);
        }
        IUniformId IRecordItemCache<int, IUniformId>.GetItem(int index)
        {
            return GetUniformId(index);
        }
        TextFormat IRecordItemCache<int, TextFormat>.GetItem(int index)
        {
            return GetTextFormat(index);
        }
        ValueFormat IRecordItemCache<int, ValueFormat>.GetItem(int index)
        {
            return GetValueFormat(index);
        }
        /// <summary>
        /// Without an override, key is treated as a format tuple index. For example, with key 3 and
        /// FormatTuples[3].CellFormat equal to 7, the result is CellFormats[7].
        /// </summary>
        public ICellFormat GetItem(int key, Tuple<int, MatrixPos> alternateKey)
        {
            ICellFormat alternate = null;
            if (_alternateFormats.TryGetValue(alternateKey, out alternate))
            {
                return alternate;
            }

            return GetCellFormat(key, true);
        }

        /// <summary>
        /// Replaces any existing entry for the same key. Tuple keys compare by their components, so
        /// a later call with an equal int and position overwrites the earlier format.
        /// </summary>
        public void SetItem(Tuple<int, MatrixPos> alternateKey, ICellFormat item)
        {
            if (_alternateFormats.ContainsKey(alternateKey))
            {
                _alternateFormats.Remove(alternateKey);
            }
            _alternateFormats.Add(alternateKey, item);
        }

        private static TextFormat ConvertTextFormat(TextFormatRecord format)
        {
            return new TextFormat(format.Weight, format.Size, format.Family, format.Italic, format.Underline, format.Strikethrough, format.Stretch, format.TextColor);
        }
        private static ValueFormat ConvertValueFormat(ValueFormatRecord valueFormat)
        {
            return new ValueFormat(valueFormat.Format, valueFormat.ValueFormatType);
        }


        /// <summary>
        /// Memoizes create per index: the first call stores the created value and later calls
        /// return that same instance. A null result is stored too and is returned from then on
        /// without calling create again.
        /// </summary>
        private static T LookupItem<T>(Dictionary<int, T> lookup, int index, Func<int, T> create)
        {
            T val;
            if (lookup.TryGetValue(index, out val))
            {
                return val;
            }

            val = create(index);

            lookup[index] = val;

            return val;
        }

        public IUniformId GetUniformId (int index)
        {
            return _idCache.GetId(index);
        }

        public ICellFormat GetCellFormat (int index, bool indexIsFormatTupleIndex = false)
        {
            return GetCellFormatRecord(index, indexIsFormatTupleIndex);
        }
        /// <summary>
        /// Cell formats are returned straight from the record array, without conversion or caching.
        /// When indexIsFormatTupleIndex is true, the index is first mapped through FormatTuples to
        /// its CellFormat slot.
        /// </summary>
        public CellFormatRecord GetCellFormatRecord(int index, bool indexIsFormatTupleIndex = false)
        {
            if (indexIsFormatTupleIndex)
            {
                index = _record.FormatTuples[index].CellFormat;
            }
            return _record.CellFormats[index];
        }
        /// <summary>
        /// The cache is keyed by the resolved value-format index, not the tuple index, so tuples
        /// that share a value format get the same ValueFormat instance.
        /// </summary>
        public ValueFormat GetValueFormat (int index, bool indexIsFormatTupleIndex = false)
        {
            if (indexIsFormatTupleIndex)
            {
                index = _record.FormatTuples[index].ValueFormat;
            }
            return LookupItem(_valueFormats, index,
                i => ConvertValueFormat(_record.ValueFormats[i]));
        }
        /// <summary>
        /// Same tuple mapping and caching scheme as GetValueFormat, using the TextFormat slot and
        /// the text format cache.
        /// </summary>
        public TextFormat GetTextFormat (int index, bool indexIsFormatTupleIndex = false)
        {
            if (indexIsFormatTupleIndex)
            {
                index = _record.FormatTuples[index].TextFormat;
            }
            return LookupItem(_textFormats, index,
                i => ConvertTextFormat(_record.TextFormats[i]));
        }

        /// <summary>
        /// When the record's ShouldReloadAllSheets callback returns true and the sheet record has a
        /// Reload action, Reload runs before the Loaded check. A record that is already loaded is
        /// left as is. Otherwise its contents are read into the ref parameter from a fresh stream
        /// obtained from StreamSource.
        /// </summary>
        public void LoadSheetPresentationRecord(ref SheetPresentationRecord record)
        {
            if (_record.ShouldReloadAllSheets != null)
            {
                if (_record.ShouldReloadAllSheets() && record.Reload != null)
                {
                    record.Reload();
                }
            }

            if (record.Loaded)
            {
                return;
            }
            var reader = new StoredFormMasterReader(null);
            reader.ReadSheetPresentationRecord(_record.StreamSource(), ref record);
        }
    }

    /// <summary>
    /// Presentation built from the stored record; members that change formats, sheets or watermarks
    /// throw.
    /// </summary>
    internal class FormPresentation : NavigableBase<string>, IFormPresentation
    {
        private readonly FormPresenationRecordCacheContext _context;
        private readonly ColFormat _defaultColFormat;
        private readonly RowFormat _defaultRowFormat;
        private readonly FormPresentationRecord _record;
        private readonly IItemProvider<string, ISheetPresentation> _sheets;

        /// <summary>
        /// These defaults are resolved through the context on first access and kept for later
        /// reads.
        /// </summary>
        private ICellFormat _defaultCellFormat;
        private TextFormat _defaultTextFormat;
        private ValueFormat _defaultValueFormat;
        private IMetadata _metadata;

        public FormPresentation(FormPresentationRecord record)
        {
            _record = record;
            _defaultRowFormat = new RowFormat(_record.DefaultRowHeight, false);
            _defaultColFormat = new ColFormat(_record.DefaultColWidth, false);
            _context = new FormPresenationRecordCacheContext(_record);
            // The context must exist before the sheet adaptor and the BorderCache assignments,
            // because both hold onto it. Setting BorderCache on every cell format record lets each
            // format resolve its border indexes through the context's Borders lookup.
            _sheets = new ArrayItemProvider<string, ISheetPresentation>(new SheetPresentationAdaptor(this, _record, _context));
            for (var i = 0; i < _record.CellFormats.Length; i++)
                _record.CellFormats[i].BorderCache = _context;
        }

        public override string Id
        {
            get { return _record.Name; }
        }

        public bool Equals(IFormPresentation other)
        {
            return FormPresentationEqualityComparer.Default.Equals(this, other);
        }

        public string Name
        {
            get { return _record.Name; }
            set { throw new InvalidOperationException(); }
        }

        public ICellFormat DefaultCellFormat
        {
            // The casts are needed because the context implements these GetItem overloads
            // explicitly. The ICellFormat overload treats the default index as a direct cell
            // format index, not a tuple index.
            get { return _defaultCellFormat ?? (_defaultCellFormat = ((IRecordItemCache<int, ICellFormat>)_context).GetItem(_record.DefaultCellFormat)); }
        }

        public ValueFormat DefaultValueFormat
        {
            get { return _defaultValueFormat ?? (_defaultValueFormat = ((IRecordItemCache<int, ValueFormat>)_context).GetItem(_record.DefaultValueFormat)); }
        }

        public TextFormat DefaultTextFormat
        {
            get { return _defaultTextFormat ?? (_defaultTextFormat = ((IRecordItemCache<int, TextFormat>)_context).GetItem(_record.DefaultTextFormat)); }
        }

        public RowFormat DefaultRowFormat
        {
            get { return _defaultRowFormat; }
        }

        public ColFormat DefaultColFormat
        {
            get { return _defaultColFormat; }
        }



        public IItemProvider<string, ISheetPresentation> Sheets
        {
            get { return _sheets; }
        }

        public void SetDefaultTextFormat(TextFormat format)
        {
            throw new InvalidOperationException();
        }
        public void SetDefaultValueFormat(ValueFormat format)
        {
            throw new InvalidOperationException();
        }
        public void SetDefaultRowFormat(RowFormat format)
        {
            throw new InvalidOperationException();
        }
        public void SetDefaultColFormat(ColFormat format)
        {
            throw new InvalidOperationException();
        }
        public void MoveSheet(string name, int newPosition)
        {
            throw new InvalidOperationException();
        }
        public int CellFormatCount
        {
            get { return _record.CellFormats.Length; }
        }
        /// <summary>
        /// Reads the record array directly, so it returns the same object as the context's
        /// GetCellFormat for that index.
        /// </summary>
        public ICellFormat GetCellFormatByIndex(int formatIndex)
        {
            return _record.CellFormats[formatIndex];
        }
        public ICellFormat AddUniqueCellFormat(ICellFormat format)
        {
            throw new InvalidOperationException();
        }
        public ICellFormat CreateLocalCellFormat(ICellFormat existing)
        {
            throw new InvalidOperationException();
        }
        public ICellFormat CreateAppliedCellFormat(ICellFormat existing, ICellFormatDelta toApply)
        {
            throw new InvalidOperationException();
        }
        public TextFormat CreateAppliedTextFormat(TextFormat existing, TextFormatDelta toApply)
        {
            throw new InvalidOperationException();
        }
        public ValueFormat CreateAppliedValueFormat(ValueFormatDelta other)
        {
            throw new InvalidOperationException();
        }




        public IEnumerable<WatermarkPresentation> Watermarks
        {
            get
            {
                // Select is deferred, so each enumeration creates new WatermarkPresentation
                // objects. Their ids and text formats come from the context's caches, so text
                // formats are shared instances across enumerations.
                return _record.Watermarks.Select(wmr => new WatermarkPresentation()
                {
                    BoundItem = _context.GetUniformId(wmr.BindingId),
                    TextFormat = _context.GetTextFormat(wmr.TextFormat)
                });
            } 
        }

        public void AddWatermarks(IEnumerable<WatermarkPresentation> watermarks)
        {
            throw new InvalidOperationException();
        }

        public IEnumerable<DropTable> DropTables
        {
            get
            {
                // Also deferred: a fresh DropTable is built for each record every time the
                // sequence is enumerated.
                return _record.DropTables.Select(dt =>
                {
                    var parsed = new DropTable();
                    parsed.BoundItem = _context.GetUniformId(dt.BindingId);
                    parsed.Destination = dt.Destination;
                    // Display columns are stored as a colon-separated string. Empty pieces are
                    // dropped, so "A::B:" yields A and B.
                    parsed.DisplayColumns = dt.DisplayColumns.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                    parsed.DropTableType = dt.DropTableType;
                    parsed.EditOnly = dt.EditOnly;
                    parsed.IncludeBlank = dt.IncludeBlank;
                    parsed.LimitToList = dt.LimitToList;
                    parsed.MappingRange = dt.MappingRange;
                    parsed.ReturnColumn = dt.ReturnColumn;
                    parsed.Source = dt.Source;
                    return parsed;
                });
            }
        }

        public void AddDropTables(IEnumerable<DropTable> dropTables)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Returns null, so no parent navigator is reported for this object.
        /// </summary>
        public override INavigableByUniformId ParentNavigator
        {
            get { return null; }
        }
        /// <summary>
        /// Navigation into children by id segment is not supported here and throws
        /// NotSupportedException.
        /// </summary>
        public override IHasUniformId GetChild(IUniformIdSegment segment)
        {
           throw new NotSupportedException();
        }

        public IMetadata Metadata
        {
            // Built on first access and reused for later reads.
            get { return _metadata ?? (_metadata = CreateAndFillMetadata()); }
        }

        protected override UniformIdAxis GetUniformIdAxis()
        {
            return FormsetUniformIdAxis.FormPresentation;
        }

        /// <summary>
        /// Conversion date and converter version are always set, while machine and user are set
        /// only when they are non-empty strings.
        /// </summary>
        private IMetadata CreateAndFillMetadata()
        {
            var metadata = new DictionaryMetadata();
            metadata.SetValue(StandardRuntimeMetadata.ConversionDate, _record.ConvertedOn);
            if (!string.IsNullOrEmpty(_record.ConvertedByMachine))
            {
                metadata.SetValue(StandardRuntimeMetadata.ConversionMachine, _record.ConvertedByMachine);
            }
            if (!string.IsNullOrEmpty(_record.ConvertedByUser))
            {
                metadata.SetValue(StandardRuntimeMetadata.ConversionUser, _record.ConvertedByUser);
            }
            metadata.SetValue(StandardRuntimeMetadata.ConverterVersion, _record.ConverterVersion);
            return metadata;
        }
    }
}
