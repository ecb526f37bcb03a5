/*
 * Holds the whole presentation of one sheet: its index, name, size, tab order and limit, plus
 * arrays of ranges, formats, cells, text, graphics, page breaks and borders. The data goes out two
 * ways: Read and Write stream it in one fixed order, and Json.NET picks up the members tagged
 * JsonProperty. The Simplify flag cuts both outputs down. Five array getters then return empty
 * arrays, and the ShouldSerialize methods drop every tagged member except Index and Name from
 * JSON. PrintTheseRows and HiddenCellPositions take part only in JSON, not in Read or Write.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    using Sollavo.Core;
    using Sollavo.Core.IO;
    using Sollavo.Core.IO.Records;
    using Sollavo.Core.Layout;
    using Sollavo.Core.Matrix;
    using System;
    using System.IO;
    using Newtonsoft.Json;

    [Record(17, 3, typeof(SheetPresentationRecordSerializer))]
    [JsonObject(MemberSerialization.OptIn)]
    public struct SheetPresentationRecord : IPresentationRecordReaderWriter, IInitializable
    {
        #region Fields

        [RecordFieldInfo(1, StartVersion = 1)]
        [JsonProperty]
        public int Index;

        [RecordFieldInfo(2, StartVersion = 1)]
        [JsonProperty]
        public string Name;

        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public Dimension Height;

        [RecordFieldInfo(4, StartVersion = 1)]
        [JsonProperty]
        public Dimension Width;

        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public TabOrder TabOrder;

        [RecordFieldInfo(6, StartVersion = 1)]
        [JsonProperty]
        public MatrixRange SheetLimit;

        /// <summary>
        /// Backing field for MergedRanges. The setter always stores here, but the getter hides the
        /// value while Simplify is true, so both Write and JSON see an empty array then.
        /// </summary>
        private MatrixRange[] _mergeRanges;

        [RecordFieldInfo(8, StartVersion = 1)]
        [JsonProperty]
        public SheetSectionRecord[] ExpandableSections;

        [RecordFieldInfo(9, StartVersion = 1)]
        [JsonProperty]
        public RowFormatRecord[] RowFormatSpans;

        [RecordFieldInfo(10, StartVersion = 1)]
        [JsonProperty]
        public ColFormatRecord[] ColFormatSpans;

        [JsonProperty]
        [RecordFieldInfo(11, StartVersion = 1)]
        public SheetPrintAreaRecord[] PrintAreas;

        [JsonProperty]
        [RecordFieldInfo(12, StartVersion = 1)]
        public RowColVisibilityRecord[] RowColVisibility;

        /// <summary>
        /// Like _mergeRanges, this field and those for formatted text, borders and center-across
        /// ranges sit behind properties whose getters return empty arrays while Simplify is set.
        /// </summary>
        private MatrixCellPresentationRecord[] _spreadsheetCells;

        private FormattedTextRecord[] _formattedText;

        [JsonProperty]
        [RecordFieldInfo(15, StartVersion = 1)]
        public IImageGraphicRecord[] Images;

        [JsonProperty]
        [RecordFieldInfo(16, StartVersion = 1)]
        public LineGraphicRecord[] Lines;

        /// <summary>
        /// Tagged as field 19 from version 2, but neither Read nor Write touches it. It reaches
        /// only JSON, and only while Simplify is false.
        /// </summary>
        [RecordFieldInfo(19, StartVersion = 2)]
        [JsonProperty]
        public MatrixPos PrintTheseRows;

        [RecordFieldInfo(17, StartVersion = 2)]
        [JsonProperty]
        public RowPageBreakRecord[] RowPageBreaks;

        [RecordFieldInfo(18, StartVersion = 2)]
        [JsonProperty]
        public ColPageBreakRecord[] ColPageBreaks;

        private BorderRecord[] _borders;

        private MatrixRange[] _centerAcrossRanges;

        /// <summary>
        /// As with PrintTheseRows, this goes only to JSON; neither Read nor Write handles it.
        /// </summary>
        [RecordFieldInfo(22, StartVersion = 3)]
        [JsonProperty]
        public HiddenCellPositionsRecord[] HiddenCellPositions;
        #endregion

        #region Properties

        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 1)]
        public MatrixRange[] MergedRanges
        {
            get
            {
                // Returns a fresh empty array while Simplify is true, so every caller of the
                // getter, Write included, sees no merged ranges even though _mergeRanges still
                // holds them. Clearing Simplify makes them visible again.
                return !Simplify ? this._mergeRanges : new MatrixRange[0];
            }
            set
            {
                this._mergeRanges = value;
            }
        }

        [JsonProperty]
        [RecordFieldInfo(13, StartVersion = 1)]
        public MatrixCellPresentationRecord[] SpreadsheetCells
        {
            get
            {
                return !Simplify ? this._spreadsheetCells : new MatrixCellPresentationRecord[0];
            }
            set
            {
                this._spreadsheetCells = value;
            }
        }

        [RecordFieldInfo(14, StartVersion = 1)]
        [JsonProperty]
        public FormattedTextRecord[] FormattedText
        {
            get
            {
                return !Simplify ? this._formattedText : new FormattedTextRecord[0];
            }
            set
            {
                this._formattedText = value;
            }
        }

        [RecordFieldInfo(20, StartVersion = 3)]
        [JsonProperty]
        public BorderRecord[] Borders
        {
            get
            {
                return !Simplify ? this._borders : new BorderRecord[0];
            }
            set
            {
                this._borders = value;
            }
        }

        [RecordFieldInfo(21, StartVersion = 3)]
        [JsonProperty]
        public MatrixRange[] CenterAcrossRanges
        {
            get
            {
                return !Simplify ? this._centerAcrossRanges : new MatrixRange[0];
            }
            set
            {
                this._centerAcrossRanges = value;
            }
        }

        /// <summary>
        /// When true, the five array getters return empty arrays and every ShouldSerialize method
        /// returns false. Simplify has no JsonProperty tag, so it is not itself part of the JSON.
        /// </summary>
        public bool Simplify { get; set; }

        public bool Loaded { get; set; }

        internal Action Reload { get; set; }

        #endregion

        #region Implemented Interfaces

        #region IPresentationRecordReaderWriter

        /// <summary>
        /// Fields are read in ascending RecordFieldInfo order, 1 to 21 without 19, which is exactly
        /// the order Write emits them. Inserting or reordering a step here without the same change
        /// in Write shifts every later value.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            this.Index = reader.Read7BitEncodedInt();
            this.Name = reader.ReadString();
            this.Height = reader.ReadDimension();
            this.Width = reader.ReadDimension();
            this.TabOrder = (TabOrder)reader.Read7BitEncodedInt();
            this.SheetLimit = reader.ReadMatrixRange();
            // MatrixRange is not a record type, so a delegate reads each element. The delegate
            // uses the captured reader, the same object that is passed in as r.
            this.MergedRanges = RecordHelper.ReadArray(context, reader, (c, r) => reader.ReadMatrixRange());
            this.ExpandableSections = RecordHelper.ReadArray<PresentationRecordContext, SheetSectionRecord>(context, reader);
            this.RowFormatSpans = RecordHelper.ReadArray<PresentationRecordContext, RowFormatRecord>(context, reader);
            this.ColFormatSpans = RecordHelper.ReadArray<PresentationRecordContext, ColFormatRecord>(context, reader);
            this.PrintAreas = RecordHelper.ReadArray<PresentationRecordContext, SheetPrintAreaRecord>(context, reader);
            this.RowColVisibility = RecordHelper.ReadArray<PresentationRecordContext, RowColVisibilityRecord>(context, reader);
            // Assigning through the setter stores the array even while Simplify is true; only the
            // getter hides it.
            this.SpreadsheetCells = RecordHelper.ReadArray<PresentationRecordContext, MatrixCellPresentationRecord>(context, reader);
            this.FormattedText = RecordHelper.ReadArray<PresentationRecordContext, FormattedTextRecord>(context, reader);
            // The element type is the interface IImageGraphicRecord, so this overload is given a
            // delegate that yields a default ImageGraphicRecord, a concrete type the interface
            // cannot provide.
            this.Images = RecordHelper.ReadArray<PresentationRecordContext, IImageGraphicRecord>(context, reader, () => default(ImageGraphicRecord));
            this.Lines = RecordHelper.ReadArray<PresentationRecordContext, LineGraphicRecord>(context, reader);
            this.RowPageBreaks = RecordHelper.ReadArray<PresentationRecordContext, RowPageBreakRecord>(context, reader);
            this.ColPageBreaks = RecordHelper.ReadArray<PresentationRecordContext, ColPageBreakRecord>(context, reader);
            this.Borders = RecordHelper.ReadArray<PresentationRecordContext, BorderRecord>(context, reader);
            this.CenterAcrossRanges = RecordHelper.ReadArray(context, reader, (c, r) => reader.ReadMatrixRange());
        }

        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(this.Index);
            // A null name is written as an empty string, because BinaryWriter.Write(string)
            // rejects null. A record with Name null therefore reads back with Name equal to "".
            if (string.IsNullOrEmpty(this.Name))
            {
                writer.Write(string.Empty);
            }
            else
            {
                writer.Write(this.Name);
            }

            writer.Write(this.Height);
            writer.Write(this.Width);
            writer.Write7BitEncodedInt((int)this.TabOrder);
            writer.Write(this.SheetLimit);
            // These arrays are read through their property getters. With Simplify true, the merged
            // ranges, cells, formatted text, borders and center-across ranges are each written as
            // an empty array, while the other arrays are written in full.
            RecordHelper.WriteArray(context, writer, this.MergedRanges, (c, w, i) => writer.Write(i)); // MergedRanges
            RecordHelper.WriteArray(context, writer, this.ExpandableSections); // ExpandableSections
            RecordHelper.WriteArray(context, writer, this.RowFormatSpans); // RowFormatSpans
            RecordHelper.WriteArray(context, writer, this.ColFormatSpans); // ColFormatSpans
            RecordHelper.WriteArray(context, writer, this.PrintAreas); // Print Range / Span
            RecordHelper.WriteArray(context, writer, this.RowColVisibility); // RowColVisibility
            RecordHelper.WriteArray(context, writer, this.SpreadsheetCells); // Cells
            RecordHelper.WriteArray(context, writer, this.FormattedText); // FormattedText
            RecordHelper.WriteArray(context, writer, this.Images); // Images
            RecordHelper.WriteArray(context, writer, this.Lines); // Lines
            RecordHelper.WriteArray(context, writer, this.RowPageBreaks); // RowPageBreaks
            RecordHelper.WriteArray(context, writer, this.ColPageBreaks); // ColPageBreaks
            RecordHelper.WriteArray(context, writer, this.Borders); // Borders
            // Like MergedRanges, written element by element through a delegate that uses the
            // captured writer.
            RecordHelper.WriteArray(context, writer, this.CenterAcrossRanges, (c, w, i) => writer.Write(i)); // CenterAcrossRanges
        }

        #endregion

        #endregion

        private const bool _compatible = false;

        #region Methods

        /// <summary>
        /// This is the single switch behind every ShouldSerialize method below: JSON output
        /// includes a member only while Simplify is false.
        /// </summary>
        private bool SerializeThis()
        {
            return !this.Simplify;
        }

        /// <summary>
        /// Json.NET calls a public ShouldSerialize method named after a member to decide whether to
        /// emit that member. Each one here defers to SerializeThis.
        /// </summary>
        public bool ShouldSerializeTabOrder()
        {
            return this.SerializeThis();
        }

        public bool ShouldSerializeHeight()
        {
            return this.SerializeThis();
        }

        public bool ShouldSerializeWidth()
        {
            return this.SerializeThis();
        }

        public bool ShouldSerializeSheetLimit()
        {
            return SerializeThis();
        }
         
        public bool ShouldSerializeMergedRanges()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeExpandableSections()
        {
            return SerializeThis();
        }
           
        public bool ShouldSerializeRowFormatSpans()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeColFormatSpans()
        {
            return SerializeThis();
        }

        public bool ShouldSerializePrintAreas()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeRowColVisibility()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeSpreadsheetCells()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeFormattedText()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeImages()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeLines()
        {
            return SerializeThis();
        }

        public bool ShouldSerializePrintTheseRows()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeRowPageBreaks()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeColPageBreaks()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeBorders()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeCenterAcrossRanges()
        {
            return SerializeThis();
        }

        public bool ShouldSerializeHiddenCellPositions()
        {
            return SerializeThis();
        }

        #endregion

        #region IInitializable

        /// <summary>
        /// Only sets Name to empty. Every other field keeps its default, and Simplify stays false,
        /// so all data is serialized.
        /// </summary>
        public void Initialize()
        {
            this.Name = string.Empty;
        }

        #endregion
    }
}
