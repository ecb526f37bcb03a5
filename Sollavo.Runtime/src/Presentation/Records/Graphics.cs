/*
 * Defines the records for graphics placed on a sheet: a barcode, an image and a line. Each pairs
 * geometry with settings for its kind and is exposed to Newtonsoft.Json in opt-in mode, so only
 * members marked JsonProperty reach JSON. The image and line records also move through a binary
 * stream by paired Read and Write methods. These methods write bare values in a fixed sequence, so
 * each Read must consume fields in exactly the order its Write emits them. Initialize puts
 * positions into an invalid state, and SheetUniqueId derives a sheet-wide identifier from the
 * record Id.
 */
using System.IO;
using Newtonsoft.Json;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Barcode record whose shared geometry uses field numbers 1–4 and 6–9. Number 5 is left out
    /// here; in ImageGraphicRecord it carries the image bytes. AdjustedPosition and Source have no
    /// JsonProperty, so neither appears in JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BarcodeGraphicRecord :
        IBarcodeGraphic, IInitializable, IImageGraphicRecord
    {
        /// <summary>
        /// Must be set outside of record
        /// </summary>
        public RectDimension AdjustedPosition { get; set; }

        /// <summary>
        /// Id is the only value that varies in SheetUniqueId below, so it alone tells graphics
        /// apart there.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public int Id { get; set; }

        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public PointDimension TopLeft { get; set; }

        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public Dimension Width { get; set; }

        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public Dimension Height { get; set; }

        /// <summary>
        /// StartRow, EndRow, StartCol and EndCol are stored exactly as assigned; this class
        /// enforces no relation between a start and its end.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 1)]
        public int StartRow { get; set; }

        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 1)]
        public int EndRow { get; set; }

        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 1)]
        public int StartCol { get; set; }

        [JsonProperty]
        [RecordFieldInfo(9, StartVersion = 1)]
        public int EndCol { get; set; }

        #region Regular Barcodes

        /// <summary>
        /// Barcode-specific settings are numbered from 1001 upward, well apart from the shared
        /// fields 1–9, so the two groups of field numbers cannot collide.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(1001, StartVersion = 1)]
        public int WidePerChar { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1002, StartVersion = 1)]
        public int NarrowPerChar { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1003, StartVersion = 1)]
        public Dimension WideBarWidth { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1004, StartVersion = 1)]
        public Dimension NarrowBarWidth { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1005, StartVersion = 1)]
        public Dimension WideSpaceWidth { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1006, StartVersion = 1)]
        public Dimension NarrowSpaceWidth { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1007, StartVersion = 1)]
        public Dimension TopMargin { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1008, StartVersion = 1)]
        public Dimension BottomMargin { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1009, StartVersion = 1)]
        public Dimension PaddingLeft { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1010, StartVersion = 1)]
        public Dimension PaddingRight { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1011, StartVersion = 1)]
        public Dimension PaddingTop { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1012, StartVersion = 1)]
        public Dimension PaddingBottom { get; set; }

        /// <summary>
        /// ModFlags, TextAlignment, Orientation, Format, Aspect and Correction are plain ints with
        /// no range or enum check in this class, so any int is kept as given.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(1013, StartVersion = 1)]
        public int ModFlags { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1014, StartVersion = 1)]
        public Dimension TextVSpace { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1015, StartVersion = 1)]
        public bool ShowText { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1016, StartVersion = 1)]
        public string FontName { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1017, StartVersion = 1)]
        public Dimension FontSize { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1018, StartVersion = 1)]
        public int TextAlignment { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1019, StartVersion = 1)]
        public int Orientation { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1020, StartVersion = 1)]
        public bool ShowStartStopChar { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1021, StartVersion = 1)]
        public int Format { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1022, StartVersion = 1)]
        public string Formula { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1023, StartVersion = 1)]
        public int Aspect { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1024, StartVersion = 1)]
        public int ColCount { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1025, StartVersion = 1)]
        public int Correction { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1026, StartVersion = 1)]
        public Dimension BarHeight { get; set; }

        /// <summary>
        /// Fields 1027 to 1031 carry StartVersion 2, while every earlier field of this record
        /// carries StartVersion 1.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(1027, StartVersion = 2)]
        public bool FontBold { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1028, StartVersion = 2)]
        public Dimension TotalHeight { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1029, StartVersion = 2)]
        public Dimension TotalWidth { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1030, StartVersion = 2)]
        public Dimension CharacterDensity { get; set; }

        [JsonProperty]
        [RecordFieldInfo(1031, StartVersion = 2)]
        public Dimension NumBars { get; set; }

        #endregion

        public void Read(PresentationRecordContext context,
                        RuntimeBinaryReader reader)
        {
        }

        public void Write(PresentationRecordContext context,
                         BinaryWriter writer)
        {
        }

        #region IHasSheetUniqueId Members

        public ViewPosId SheetUniqueId
        {
            // Built with the same fixed first and third arguments in all three records of this
            // file, so two graphics of any of these kinds with equal Id produce equal values.
            get { return ViewPosId.CreateSpecial(3, Id, 0); }
        }

        #endregion

        #region IImageGraphic Members

        public GraphicType GraphicType
        {
            // The barcode reports itself as an image graphic, the same kind ImageGraphicRecord
            // reports.
            get { return GraphicType.Image; }
        }

        /// <summary>
        /// Source is a separate auto-property with no JsonProperty, and nothing in this class reads
        /// it.
        /// </summary>
        public byte[] Source { get; set; }

        /// <summary>
        /// Sets TopLeft, Height and Width to their invalid values and gives Source an empty array
        /// instead of null. Id, the cell bounds and every barcode setting are left untouched.
        /// </summary>
        public void Initialize()
        {
            TopLeft = PointDimension.Invalid;
            Height = Dimension.Invalid;
            Width = Dimension.Invalid;
            Source = new byte[0];
        }

        #endregion
    }

    /// <summary>
    /// A struct, so assigning it copies every field. The _data array reference is copied, not the
    /// bytes, so two copies share and can change the same image data.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public struct ImageGraphicRecord : IImageGraphicRecord, IInitializable
    {
        /// <summary>
        /// Backs AdjustedPosition. It has no JsonProperty and neither Read nor Write touches it, so
        /// its value survives neither JSON nor the binary stream.
        /// </summary>
        RectDimension adjust;
        /// <summary>
        /// Must be set outside of record
        /// </summary>
        public RectDimension AdjustedPosition { get { return adjust; } set { adjust = value; } }

        /// <summary>
        /// These five fields are the whole binary payload: Write emits them and Read fills them, in
        /// the order declared here.
        /// </summary>
        private int _id;
        private PointDimension _topleft;
        private Dimension _width, _height;
        private byte[] _data;
        /// <summary>
        /// sr, er, sc and ec hold the values of StartRow, EndRow, StartCol and EndCol. They appear
        /// in JSON but are not part of the binary stream.
        /// </summary>
        int sr;
        int er;
        int sc;
        int ec;

        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public PointDimension TopLeft
        {
            get { return _topleft; }
            set { _topleft = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public Dimension Width
        {
            get { return _width; }
            set { _width = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public Dimension Height
        {
            get { return _height; }
            set { _height = value; }
        }


        /// <summary>
        /// Data and Source get and set the same _data field, so assigning either one replaces the
        /// bytes seen through both.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }
        #region Start and end cells

        /// <summary>
        /// The four cell bounds use StartVersion 2, unlike fields 1 to 5, which use StartVersion 1.
        /// </summary>
        [JsonProperty]
        [RecordFieldInfo(6, StartVersion = 2)]
        public int StartRow
        {
            get
            {
                return sr;
            }

            set
            {
                sr = value;
            }
        }

        [JsonProperty]
        [RecordFieldInfo(7, StartVersion = 2)]
        public int EndRow
        {
            get
            {
                return er;
            }

            set
            {
                er = value;
            }
        }

        [JsonProperty]
        [RecordFieldInfo(8, StartVersion = 2)]
        public int StartCol
        {
            get
            {
                return sc;
            }

            set
            {
                sc = value;
            }
        }
        [JsonProperty]
        [RecordFieldInfo(9, StartVersion = 2)]
        public int EndCol
        {
            get
            {
                return ec;
            }

            set
            {
                ec = value;
            }
        }
        #endregion


        /// <summary>
        /// Reads id, top-left point, width, height and then the byte array, the exact order Write
        /// emits. The cell bounds are not in the stream and keep whatever values this instance
        /// held. As a struct method it fills the instance it is called on, so calling it through a
        /// copy leaves the original unchanged.
        /// </summary>
        public void Read(PresentationRecordContext context, RuntimeBinaryReader reader)
        {
            _id = reader.Read7BitEncodedInt();
            _topleft = reader.ReadPointDimension();
            _width = reader.ReadDimension();
            _height = reader.ReadDimension();
            // The byte array is read through RecordHelper, matching the
            // RecordHelper.WriteByteArray call that Write uses at the same position.
            _data = RecordHelper.ReadByteArray(reader);
        }

        /// <summary>
        /// Mirrors Read step for step. Any field added, removed or reordered here must be changed
        /// in Read the same way, or every later value would be read from the wrong bytes.
        /// </summary>
        public void Write(PresentationRecordContext context, BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(_id);
            writer.Write(_topleft);
            writer.Write(_width);
            writer.Write(_height);
            RecordHelper.WriteByteArray(writer, _data);
        }

        #region IHasSheetUniqueId Members

        public ViewPosId SheetUniqueId
        {
            get { return ViewPosId.CreateSpecial(3, Id, 0); }
        }

        #endregion

        #region IImageGraphic Members

        public GraphicType GraphicType
        {
            get { return GraphicType.Image; }
        }

        /// <summary>
        /// Alias of Data: both properties use _data.
        /// </summary>
        public byte[] Source
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Gives Data an empty array rather than null and sets the geometry to invalid. Id and the
        /// cell bounds keep their current values.
        /// </summary>
        public void Initialize()
        {
            TopLeft = PointDimension.Invalid;
            Height = Dimension.Invalid;
            Width = Dimension.Invalid;
            Data = new byte[0];            
        }

        #endregion
    }

    /// <summary>
    /// A line between two points, with a stroke width and a color. Unlike the image record, it
    /// implements IPresentationRecordReaderWriter and carries a Record attribute that names
    /// LineGraphicRecordSerializer.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [Record(6, 1, typeof(LineGraphicRecordSerializer))]
    public struct LineGraphicRecord :
        IPresentationRecordReaderWriter, ILineGraphic, IInitializable
    {
        private int _id;
        private PointDimension _from;
        private PointDimension _to;
        private Dimension _width;
        private Color _color;


        [JsonProperty]
        [RecordFieldInfo(1, StartVersion = 1)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(2, StartVersion = 1)]
        public PointDimension From
        {
            get { return _from; }
            set { _from = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(3, StartVersion = 1)]
        public PointDimension To
        {
            get { return _to; }
            set { _to = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(4, StartVersion = 1)]
        public Dimension Width
        {
            get { return _width; }
            set { _width = value; }
        }


        [JsonProperty]
        [RecordFieldInfo(5, StartVersion = 1)]
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>
        /// Reads id, From, To, width and color, in the same order Write emits them.
        /// </summary>
        public void Read(PresentationRecordContext context,
                        RuntimeBinaryReader reader)
        {
            _id = reader.Read7BitEncodedInt();
            _from = reader.ReadPointDimension();
            _to = reader.ReadPointDimension();
            _width = reader.ReadDimension();
            // The color comes from a 32-bit unsigned value passed to Color.FromArgb. Write places
            // _color.Argb at this same position.
            _color = Color.FromArgb(reader.ReadUInt32());
        }

        /// <summary>
        /// Mirrors Read. Both methods must change together to keep the stream layout aligned.
        /// </summary>
        public void Write(PresentationRecordContext context,
                         BinaryWriter writer)
        {
            writer.Write7BitEncodedInt(_id);
            writer.Write(_from);
            writer.Write(_to);
            writer.Write(_width);
            writer.Write(_color.Argb);
        }

        #region IHasSheetUniqueId Members

        public ViewPosId SheetUniqueId
        {
            get { return ViewPosId.CreateSpecial(3, Id, 0); }
        }

        #endregion

        #region IImageGraphic Members

        public GraphicType GraphicType
        {
            // Reports Line, which sets this record apart from the barcode and image records, both
            // of which report Image.
            get { return GraphicType.Line; }
        }

        /// <summary>
        /// Marks both endpoints invalid and defaults the color to black. Id and Width are left as
        /// they were.
        /// </summary>
        public void Initialize()
        {
            To = PointDimension.Invalid;
            From = PointDimension.Invalid;
            Color = Color.Black;
        }

        #endregion
    }
}
