/*
 * Holds a whole form's presentation data, its defaults, sheets, borders, formats, watermarks and
 * drop tables, and moves it between bytes in two layouts. The older layout starts with an ASCII
 * signature and is read and written positionally by the instance Read and Write methods through
 * RecordHelper; the newer one goes through Record.Read and Record.Write. The static Read(byte[])
 * picks the layout from the leading bytes, while GetBytes and WriteVersionedRecords produce the
 * newer layout and Write(Stream) the older one.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Newtonsoft.Json;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Fields 1 to 16 carry StartVersion 1, ConvertedOn carries 2, and fields 18 to 22 carry 3, the
    /// value of FormPresenatationVersion.
    /// </summary>
    [Record(20, 3, typeof(FormPresentationRecordSerializer))]
    [JsonObject(MemberSerialization.OptIn)]
    public struct FormPresentationRecord : IPresentationRecordReaderWriter, IRecordReader<PresentationRecordContext>, IRecordWriter<PresentationRecordContext>, Core.IInitializable
    {
        public const int FormPresenatationVersion = 3;

        /// <summary>
        /// Signature belongs to the versioned field set; the older-layout Read checks the signature
        /// prefix but never fills this field.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public byte[] Signature;

        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public string Name;

        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public int DefaultCellFormat;

        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public int DefaultValueFormat;

        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public int DefaultTextFormat;

        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 1)]
        public Core.Layout.Dimension DefaultColWidth;

        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 1)]
        public Core.Layout.Dimension DefaultRowHeight;

        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 1)]
        public SheetPresentationRecord[] Sheets;

        [JsonProperty]
        [RecordFieldInfo(9, StartVersion = 1)]
        public CellBorderRecord[] Borders;

        [JsonProperty]
        [RecordFieldInfo(10, StartVersion = 1)]
        public CellFormatRecord[] CellFormats;

        [JsonProperty]
        [RecordFieldInfo(11, StartVersion = 1)]
        public ValueFormatRecord[] ValueFormats;

        [JsonProperty]
        [RecordFieldInfo(12, StartVersion = 1)]
        public TextFormatRecord[] TextFormats;

        [JsonProperty]
        [RecordFieldInfo(13, StartVersion = 1)]
        public FormatTupleRecord[] FormatTuples;

        [JsonProperty]
        [RecordFieldInfo(14, StartVersion = 1)]
        public WatermarkRecord[] Watermarks;

        [JsonProperty]
        [RecordFieldInfo(15, StartVersion = 1)]
        public DropTableRecord[] DropTables;

        [JsonProperty]
        [RecordFieldInfo(16, StartVersion = 1)]
        public byte[] UniformIds;

        /// <summary>
        /// ConvertedOn and the fields after it have no place in the older layout, so a record
        /// loaded from it keeps their default values.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(17, StartVersion = 2)]
        public DateTime ConvertedOn;

        [JsonProperty]
        [RecordFieldInfo(18, StartVersion = 3)]
        public int RecordVersion;

        [JsonProperty]
        [RecordFieldInfo(19, StartVersion = 3)]
        public string ConvertedByMachine;

        [JsonProperty]
        [RecordFieldInfo(20, StartVersion = 3)]
        public string ConvertedByUser;

        [JsonProperty]
        [RecordFieldInfo(21, StartVersion = 3)]
        public string ChangeHistory;

        [JsonProperty]
        [RecordFieldInfo(22, StartVersion = 3)]
        public int ConverterVersion;

        /// <summary>
        /// Encoded to ASCII bytes once in the static constructor; PreVersionFormatSignature has ten
        /// characters, giving the ten-byte prefix that marks the older layout.
        /// </summary>
        private const string PreVersionFormatSignature = "SIGNGFP.01";
        private const string VersionFormatSignature = "SIGNGFP.02";
        private static readonly byte[] PreVersionFormatSignatureBytes;
        public static readonly byte[] VersionFormatSignatureBytes;

        static FormPresentationRecord()
        {
            PreVersionFormatSignatureBytes = Encoding.ASCII.GetBytes(PreVersionFormatSignature);
            VersionFormatSignatureBytes = Encoding.ASCII.GetBytes(VersionFormatSignature);
        }

        /// <summary>
        /// Gets or Sets whether the contents of this Form Presentation are simplified.
        /// </summary>
        public bool Simplify { get; set; }

        /// <summary>
        /// Sets Loaded on every sheet entry in place; because the array is shared by reference, the
        /// change is also seen by copies of this struct that hold the same array. A null Sheets
        /// makes this a no-op.
        /// </summary>
        public void MarkLoaded(bool value)
        {
            if (this.Sheets == null) return;
            for (var index = this.Sheets.GetLowerBound(0); index <= this.Sheets.GetUpperBound(0); index++)
            {
                this.Sheets[index].Loaded = value;
            }
        }

        /// <summary>
        /// Reads the older layout strictly in the order Write emits it: signature check, name,
        /// three 7-bit format indexes, two dimensions, eight record arrays and the uniform-id
        /// bytes. A change to the order in one method must be made in the other, or later fields
        /// are read from the wrong bytes.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            // Throws before any field is assigned when the leading bytes are not the older-layout
            // signature.
            VerifyPreVersionSignature(reader);
            this.Name = reader.ReadString();
            this.DefaultCellFormat = reader.Read7BitEncodedInt();
            this.DefaultValueFormat = reader.Read7BitEncodedInt();
            this.DefaultTextFormat = reader.Read7BitEncodedInt();
            this.DefaultColWidth = reader.ReadDimension();
            this.DefaultRowHeight = reader.ReadDimension();
            this.Sheets = RecordHelper.ReadArray<PresentationRecordContext, SheetPresentationRecord>(context, reader);
            this.Borders = RecordHelper.ReadArray<PresentationRecordContext, CellBorderRecord>(context, reader);
            this.CellFormats = RecordHelper.ReadArray<PresentationRecordContext, CellFormatRecord>(context, reader);
            this.ValueFormats = RecordHelper.ReadArray<PresentationRecordContext, ValueFormatRecord>(context, reader);
            this.TextFormats = RecordHelper.ReadArray<PresentationRecordContext, TextFormatRecord>(context, reader);
            this.FormatTuples = RecordHelper.ReadArray<PresentationRecordContext, FormatTupleRecord>(context, reader);
            this.Watermarks = RecordHelper.ReadArray<PresentationRecordContext, WatermarkRecord>(context, reader);
            this.DropTables = RecordHelper.ReadArray<PresentationRecordContext, DropTableRecord>(context, reader);
            this.UniformIds = RecordHelper.ReadByteArray(reader);
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write(PreVersionFormatSignatureBytes);
            // A null or empty Name is written as an empty string, so after a round trip a null
            // Name comes back as empty.
            if (string.IsNullOrEmpty(this.Name)) writer.Write(string.Empty); else writer.Write(this.Name);
            writer.Write7BitEncodedInt(this.DefaultCellFormat);
            writer.Write7BitEncodedInt(this.DefaultValueFormat);
            writer.Write7BitEncodedInt(this.DefaultTextFormat);
            writer.Write(this.DefaultColWidth);
            writer.Write(this.DefaultRowHeight);
            RecordHelper.WriteArray<PresentationRecordContext, SheetPresentationRecord>(context, writer, this.Sheets);
            RecordHelper.WriteArray<PresentationRecordContext, CellBorderRecord>(context, writer, this.Borders);
            RecordHelper.WriteArray<PresentationRecordContext, CellFormatRecord>(context, writer, this.CellFormats);
            RecordHelper.WriteArray<PresentationRecordContext, ValueFormatRecord>(context, writer, this.ValueFormats);
            RecordHelper.WriteArray<PresentationRecordContext, TextFormatRecord>(context, writer, this.TextFormats);
            RecordHelper.WriteArray<PresentationRecordContext, FormatTupleRecord>(context, writer, this.FormatTuples);
            RecordHelper.WriteArray<PresentationRecordContext, WatermarkRecord>(context, writer, this.Watermarks);
            RecordHelper.WriteArray<PresentationRecordContext, DropTableRecord>(context, writer, this.DropTables);
            RecordHelper.WriteByteArray(writer, this.UniformIds);
        }

        public Func<Stream> StreamSource { get; set; }
        /// <summary>
        /// Callback to ask if we should reload all sheets
        /// </summary>
        public Func<bool> ShouldReloadAllSheets { get; set; }

        /// <summary>
        /// Prefix test on a byte array: false when either array is null or data is shorter than
        /// expected, otherwise a byte-by-byte compare of the first expected.Length bytes. For
        /// example, 9 bytes against the 10-byte signature give false at once, while extra bytes
        /// after a full match are ignored.
        /// </summary>
        private static bool StartsWithSignature(byte[] data, byte[] expected)
        {
            if (data == null || expected == null) return false;
            if (data.Length < expected.Length) return false;
            for (int i = 0; i < expected.Length; i++)
            {
                if (data[i] != expected[i]) return false;
            }
            return true;
        }

        private static void VerifyPreVersionSignature(BinaryReader reader)
        {
            if (!Record.HasSignature(reader, PreVersionFormatSignatureBytes, false))
            {
                throw new Exception("Data does not contain required signature.");
            }
        }

        /// <summary>
        /// Writes the older layout with a fresh context; the BinaryWriter is not disposed here, so
        /// the stream stays open and remains the caller's to close.
        /// </summary>
        public void Write(Stream stream)
        {
            var context = new PresentationRecordContext(1);
            Write(context, new BinaryWriter(stream));
        }

        /// <summary>
        /// Writes the versioned layout through Record.Write, passing version through unchanged,
        /// with -1 as its default.
        /// </summary>
        public void WriteVersionedRecords(BinaryWriter writer, int version = -1)
        {
            Record.Write(writer, this, version);
        }

        public void WriteVersionedRecords(Stream stream, int version = -1)
        {
            WriteVersionedRecords(new BinaryWriter(stream), version);
        }

        /// <summary>
        /// Chooses the decoder from the content: the older signature prefix is tested first, then
        /// Record.IsTypeHeaderData, and data matching neither throws.
        /// </summary>
        public static FormPresentationRecord Read(byte[] data)
        {
            if (StartsWithSignature(data, PreVersionFormatSignatureBytes))
            {
                var context = new PresentationRecordContext(1);
                var pres = new FormPresentationRecord();
                using (var stream = new MemoryStream(data))
                {
                    pres.Read(context, new RuntimeBinaryReader(stream));
                }
                return pres;
            }

            if (Record.IsTypeHeaderData(data))
            {
                using (var stream = new MemoryStream(data))
                {
                    return Record.Read<FormPresentationRecord>(new BinaryReader(stream));
                }
            }

            throw new Exception("Invalid FormPresentation File format.");
        }

        /// <summary>
        /// Always produces the versioned layout, never the signature-prefixed one that
        /// Write(Stream) produces.
        /// </summary>
        public byte[] GetBytes(int version = -1)
        {
            using (var stream = new MemoryStream())
            {
                this.WriteVersionedRecords(stream, version);
                return stream.GetBytes();
            }
        }

        /// <summary>
        /// Replaces the four string fields with empty strings so they are not null; arrays, numbers
        /// and ConvertedOn keep their current values.
        /// </summary>
        public void Initialize()
        {
            this.Name = string.Empty;
            this.ConvertedByMachine = string.Empty;
            this.ConvertedByUser = string.Empty;
            this.ChangeHistory = string.Empty;
        }
    }
}
