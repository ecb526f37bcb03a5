/*
 * Defines two records: a value format (a format string plus its kind) and a cell format
 * (alignment, wrapping, pattern colors and style, and four border ids). Each is exposed to JSON
 * through opt-in members and moves through a binary stream by paired Write and Read methods that
 * must agree on field order. The cell format stores only border ids and resolves them to border
 * objects through a cache the caller assigns. That cache is not restored by Read, so it has to be
 * set before any border property is used.
 */
using System;
using System.IO;
using System.Windows;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Runtime.Calculation.Formatting;
using Newtonsoft.Json;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Format and ValueFormatType are public fields that callers assign directly. Both go into JSON
    /// and into the binary stream.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [Record(3, 1, typeof(ValueFormatRecordSerializer))]
    public struct ValueFormatRecord : IPresentationRecordReaderWriter, IInitializable
    {
        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public string Format;

        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public ValueFormatType ValueFormatType;

        /// <summary>
        /// Reads the string first, then the kind as an int. The enum cast does no validation, so an
        /// unknown number becomes an undefined ValueFormatType value without error.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            Format = reader.ReadString();
            ValueFormatType = (ValueFormatType) reader.Read7BitEncodedInt();
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            // BinaryWriter.Write(string) throws on null, so a null Format is written as an empty
            // string. A record saved with Format null therefore reads back with Format equal to an
            // empty string.
            if (string.IsNullOrEmpty(Format))
                writer.Write(string.Empty);
            else
                writer.Write(Format);

            writer.Write7BitEncodedInt((int) ValueFormatType);
        }

        public void Initialize()
        {
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    [Record(4, 2, typeof(CellFormatRecordSerializer))]
    public partial struct CellFormatRecord :
        IPresentationRecordReaderWriter, ICellFormat, IInitializable
    {
        /// <summary>
        /// Private backing fields for the properties below. The four border ids, in contrast, are
        /// public fields.
        /// </summary>
        private int _index;
        private HorizontalAlignment _horizontalalignment;
        private VerticalAlignment _verticalalignment;
        private bool _wordwrap;
        private bool _ocralignment;
        /// <summary>
        /// Border ids 9 to 12 are keys into BorderCache. The border properties look them up on
        /// every access rather than storing border objects.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(9, StartVersion = 1)]
        public int LeftBorderId;

        [JsonProperty]
        [RecordFieldInfo(10, StartVersion = 1)]
        public int RightBorderId;

        [JsonProperty]
        [RecordFieldInfo(11, StartVersion = 1)]
        public int TopBorderId;

        [JsonProperty]
        [RecordFieldInfo(12, StartVersion = 1)]
        public int BottomBorderId;
        /// <summary>
        /// _ignoreBackgroundForPrint is field 13, the only one here with StartVersion 2, and it is
        /// the last value in the binary stream.
        /// </summary>
        private bool _ignoreBackgroundForPrint;
        private Color _patternbackgroundcolor, _patternforegroundcolor;
        private CellPatternStyle _patternstyle;

        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public HorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalalignment; }
            set { _horizontalalignment = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public VerticalAlignment VerticalAlignment
        {
            get { return _verticalalignment; }
            set { _verticalalignment = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public bool WordWrap
        {
            get { return _wordwrap; }
            set { _wordwrap = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public bool OcrAlignment
        {
            get { return _ocralignment; }
            set { _ocralignment = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(13, StartVersion = 2)]
        public bool IgnoreBackgroundForPrint
        {
            get { return _ignoreBackgroundForPrint; }
            set { _ignoreBackgroundForPrint = value; }
        }

        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 1)]
        public Color PatternBackgroundColor
        {
            get { return _patternbackgroundcolor; }
            set { _patternbackgroundcolor = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 1)]
        public Color PatternForegroundColor
        {
            get { return _patternforegroundcolor; }
            set { _patternforegroundcolor = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 1)]
        public CellPatternStyle PatternStyle
        {
            get { return _patternstyle; }
            set { _patternstyle = value; }
        }

        /// <summary>
        /// Reads fields in number order 1 through 13, the same sequence Write emits. The enums are
        /// cast straight from ints with no check that the value is defined.
        /// </summary>
        public void Read(PresentationRecordContext context,
                        RuntimeBinaryReader reader)
        {
            _index = reader.Read7BitEncodedInt();
            _horizontalalignment = (HorizontalAlignment) reader.Read7BitEncodedInt();
            _verticalalignment = (VerticalAlignment) reader.Read7BitEncodedInt();
            _wordwrap = reader.ReadBoolean();
            _ocralignment = reader.ReadBoolean();
            // Each pattern color is read as a 32-bit unsigned value and rebuilt with
            // Color.FromArgb, matching the Argb values Write emits.
            _patternbackgroundcolor = Color.FromArgb(reader.ReadUInt32());
            _patternforegroundcolor = Color.FromArgb(reader.ReadUInt32());
            _patternstyle = (CellPatternStyle) reader.Read7BitEncodedInt();
            LeftBorderId = reader.Read7BitEncodedInt();
            RightBorderId = reader.Read7BitEncodedInt();
            TopBorderId = reader.Read7BitEncodedInt();
            BottomBorderId = reader.Read7BitEncodedInt();
            _ignoreBackgroundForPrint = reader.ReadBoolean();
        }

        /// <summary>
        /// Mirrors Read. A new field has to be written and read at the same position in both
        /// methods, or every later value shifts.
        /// </summary>
        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(_index);
            writer.Write7BitEncodedInt((int) _horizontalalignment);
            writer.Write7BitEncodedInt((int) _verticalalignment);
            writer.Write(_wordwrap);
            writer.Write(_ocralignment);
            writer.Write(_patternbackgroundcolor.Argb);
            writer.Write(_patternforegroundcolor.Argb);
            writer.Write7BitEncodedInt((int) _patternstyle);
            writer.Write7BitEncodedInt(LeftBorderId);
            writer.Write7BitEncodedInt(RightBorderId);
            writer.Write7BitEncodedInt(TopBorderId);
            writer.Write7BitEncodedInt(BottomBorderId);
            writer.Write(_ignoreBackgroundForPrint);
        }

        /// <summary>
        /// Has a private getter and no JsonProperty, and Write does not emit it, so it is never
        /// persisted. On a fresh or just-read struct it is unset; reading a border property before
        /// assigning it fails with a NullReferenceException. Because this is a struct, assigning it
        /// on a copy does not reach the original.
        /// </summary>
        public IRecordItemCache <int, ICellBorder> BorderCache { private get; set; }


        #region ICellFormat Members

        public ICellBorder LeftBorder
        {
            // For example, with LeftBorderId 3 this returns BorderCache.GetItem(3), looked up anew
            // on each read; the other three border properties work the same way with their own
            // ids.
            get { return BorderCache.GetItem(LeftBorderId); }
        }

        public ICellBorder RightBorder
        {
            get { return BorderCache.GetItem(RightBorderId); }
        }

        public ICellBorder TopBorder
        {
            get { return BorderCache.GetItem(TopBorderId); }
        }

        public ICellBorder BottomBorder
        {
            get { return BorderCache.GetItem(BottomBorderId); }
        }

        #endregion

        public void Initialize()
        {
        }
    }
}
