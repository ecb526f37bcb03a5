/*
 * Serializes the barcode-specific fields of a graphic record on top of the image graphic
 * serializer. The base WriteType and ReadType handle field ids 1 to 9 themselves. Every other id
 * goes to WriteTypeContinuation or ReadTypeContinuation here, which switch on ids 1001 to 1031 and
 * return false for anything else so the base raises VersionedRecordException. Both continuations
 * cast the item to BarcodeGraphicRecord, which CreateItem supplies. Neither method marks where one
 * field ends, so each id's read case must consume exactly the bytes its write case produced.
 */
using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;


namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Inherits the base field ids and their encodings unchanged. Only ids that fall through the
    /// base switch reach the overrides below, so a barcode id equal to one of the base ids 1 to 9
    /// would never be handled here.
    /// </summary>
    public class BarcodeGraphicRecordSerializer : ImageGraphicRecordSerializer
    {
        #region fieldIds

        /// <summary>
        /// Barcode field ids start at 1001, clear of the base ids. Each number selects one case in
        /// both the write and the read switch, so the same id must pick the same property and
        /// encoding on both sides.
        /// </summary>
        public const int WidePerCharId = 1001;
        public const int NarrowPerCharId = 1002;
        public const int WideBarWidthId = 1003;
        public const int NarrowBarWidthId = 1004;
        public const int WideSpaceWidthId = 1005;
        public const int NarrowSpaceWidthId = 1006;
        public const int TopMarginId = 1007;
        public const int BottomMarginId = 1008;
        public const int PaddingLeftId = 1009;
        public const int PaddingRightId = 1010;
        public const int PaddingTopId = 1011;
        public const int PaddingBottomId = 1012;
        public const int ModFlagsId = 1013;
        public const int TextVSpaceId = 1014;
        public const int ShowTextId = 1015;
        public const int FontNameId = 1016;
        public const int FontSizeId = 1017;
        public const int TextAlignmentId = 1018;
        public const int OrientationId = 1019;
        public const int ShowStartStopCharId = 1020;
        public const int FormatId = 1021;
        public const int FormulaId = 1022;
        public const int AspectId = 1023;
        public const int ColCountId = 1024;
        public const int CorrectionId = 1025;
        public const int BarHeightId = 1026;
        public const int FontBoldId = 1027;
        public const int TotalHeightId = 1028;
        public const int TotalWidthId = 1029;
        public const int CharacterDensityId = 1030;
        public const int NumBarsId = 1031;
        #endregion

        /// <summary>
        /// The base WriteType calls this only for ids its own switch does not handle. It returns
        /// true once a barcode value is written and false otherwise. A false result makes the base
        /// throw, so an id added to the constants but not to this switch fails at write time.
        /// </summary>
        protected override bool WriteTypeContinuation(BinaryWriter writer, RecordTypeHeader typeHeader, RecordFieldInfoAttribute field, IImageGraphicRecord item)
        {
            // The cast runs before the switch, so an item that is not a BarcodeGraphicRecord
            // throws InvalidCastException even for an id that would reach the default case.
            var slrItem = (BarcodeGraphicRecord)item;

            switch (field.Id)
            {
                // Counts and codes like this one are read back with ReadInt32, so the property
                // must stay an int for the four-byte read to line up with what is written.
                case WidePerCharId:
                    writer.Write(slrItem.WidePerChar);
                    return true;

                case NarrowPerCharId:
                    writer.Write(slrItem.NarrowPerChar);
                    return true;
                
                // Widths, margins, paddings and sizes are read back with ReadDimension, so their
                // write overload must produce the form that method expects.
                case WideBarWidthId:
                    writer.Write(slrItem.WideBarWidth);
                    return true;

                case NarrowBarWidthId:
                    writer.Write(slrItem.NarrowBarWidth);
                    return true;

                case WideSpaceWidthId:
                    writer.Write(slrItem.WideSpaceWidth);
                    return true;

                case NarrowSpaceWidthId:
                    writer.Write(slrItem.NarrowSpaceWidth);
                    return true;

                case TopMarginId:
                    writer.Write(slrItem.TopMargin);
                    return true;
                
                case BottomMarginId:
                    writer.Write(slrItem.BottomMargin);
                    return true;

                case PaddingLeftId:
                    writer.Write(slrItem.PaddingLeft);
                    return true;

                case PaddingRightId:
                    writer.Write(slrItem.PaddingRight);
                    return true;

                case PaddingTopId:
                    writer.Write(slrItem.PaddingTop); 
                    return true;
                
                case PaddingBottomId:
                    writer.Write(slrItem.PaddingBottom);
                    return true;

                case ModFlagsId:
                    writer.Write(slrItem.ModFlags);
                    return true;

                case TextVSpaceId:
                    writer.Write(slrItem.TextVSpace);
                    return true;

                // Flags like this one are read with ReadBoolean, which consumes a single byte.
                case ShowTextId:
                    writer.Write(slrItem.ShowText);
                    return true;
                
                // BinaryWriter.Write(string) writes a length prefix before the text and throws
                // ArgumentNullException on null, so FontName must be set before writing.
                case FontNameId:
                    writer.Write(slrItem.FontName);
                    return true;

                case FontSizeId:
                    writer.Write(slrItem.FontSize);
                    return true;

                case TextAlignmentId:
                    writer.Write(slrItem.TextAlignment);
                    return true;

                case OrientationId:
                    writer.Write(slrItem.Orientation);
                    return true;

                case ShowStartStopCharId:
                    writer.Write(slrItem.ShowStartStopChar); 
                    return true;
                
                case FormatId:
                    writer.Write(slrItem.Format);
                    return true;

                // Formula uses the same length-prefixed string form, and a null value also makes
                // the write throw.
                case FormulaId:
                    writer.Write(slrItem.Formula);
                    return true;

                case AspectId:
                    writer.Write(slrItem.Aspect);
                    return true;
                
                case ColCountId:
                    writer.Write(slrItem.ColCount);
                    return true;

                case CorrectionId:
                    writer.Write(slrItem.Correction);
                    return true;

                case BarHeightId:
                    writer.Write(slrItem.BarHeight);
                    return true;

                case FontBoldId:
                    writer.Write(slrItem.FontBold); 
                    return true;

                case TotalHeightId:
                    writer.Write(slrItem.TotalHeight);
                    return true;

                case TotalWidthId:
                    writer.Write(slrItem.TotalWidth); 
                    return true;

                case CharacterDensityId:
                    writer.Write(slrItem.CharacterDensity); 
                    return true;

                case NumBarsId:
                    writer.Write(slrItem.NumBars); 
                    return true;
                
                // Unknown ids return false instead of throwing, so the base WriteType builds the
                // exception message with the type id.
                default:
                    return false;
            }

        }

        /// <summary>
        /// The base ReadType calls this after its own switch finds no match, and each case mirrors
        /// WriteTypeContinuation. The item is filled in place and is not replaced.
        /// </summary>
        protected override bool ReadTypeContinuation(BinaryReader reader, RecordTypeHeader typeHeader, RecordFieldInfoAttribute field, ref IImageGraphicRecord item)
        {
            // Expects a BarcodeGraphicRecord such as the one CreateItem returns. Any other
            // IImageGraphicRecord makes this cast throw before the id is checked.
            var slrItem = (BarcodeGraphicRecord)item;

            switch (field.Id)
            {
                case WidePerCharId:
                    slrItem.WidePerChar = reader.ReadInt32();
                    return true;

                case NarrowPerCharId:
                    slrItem.NarrowPerChar = reader.ReadInt32();
                    return true;

                case WideBarWidthId:
                    slrItem.WideBarWidth = reader.ReadDimension();
                    return true;

                case NarrowBarWidthId:
                    slrItem.NarrowBarWidth = reader.ReadDimension();
                    return true;

                case WideSpaceWidthId:
                    slrItem.WideSpaceWidth = reader.ReadDimension();
                    return true;

                case NarrowSpaceWidthId:
                    slrItem.NarrowSpaceWidth = reader.ReadDimension();
                    return true;

                case TopMarginId:
                    slrItem.TopMargin = reader.ReadDimension();
                    return true;

                case BottomMarginId:
                    slrItem.BottomMargin = reader.ReadDimension();
                    return true;

                case PaddingLeftId:
                    slrItem.PaddingLeft = reader.ReadDimension();
                    return true;

                case PaddingRightId:
                    slrItem.PaddingRight = reader.ReadDimension();
                    return true;

                case PaddingTopId:
                    slrItem.PaddingTop = reader.ReadDimension();
                    return true;

                case PaddingBottomId:
                    slrItem.PaddingBottom = reader.ReadDimension();
                    return true;

                case ModFlagsId:
                    slrItem.ModFlags = reader.ReadInt32();      
                    return true;

                case TextVSpaceId:
                    slrItem.TextVSpace = reader.ReadDimension();
                    return true;

                case ShowTextId:
                    slrItem.ShowText = reader.ReadBoolean();
                    return true;

                // ReadString reads the length prefix written by BinaryWriter.Write(string) and
                // then the text.
                case FontNameId:
                    slrItem.FontName = reader.ReadString();
                    return true;

                case FontSizeId:
                    slrItem.FontSize = reader.ReadDimension(); 
                    return true;

                case TextAlignmentId:
                    slrItem.TextAlignment = reader.ReadInt32();
                    return true;

                case OrientationId:
                    slrItem.Orientation = reader.ReadInt32();
                    return true;

                case ShowStartStopCharId:
                    slrItem.ShowStartStopChar = reader.ReadBoolean();
                    return true;

                case FormatId:
                    slrItem.Format = reader.ReadInt32();
                    return true;

                case FormulaId:
                    slrItem.Formula = reader.ReadString();
                    return true;

                case AspectId:
                    slrItem.Aspect = reader.ReadInt32();
                    return true;

                case ColCountId:
                    slrItem.ColCount = reader.ReadInt32();
                    return true;

                case CorrectionId:
                    slrItem.Correction = reader.ReadInt32();
                    return true;

                case BarHeightId:
                    slrItem.BarHeight = reader.ReadDimension();
                    return true;

                case FontBoldId:
                    slrItem.FontBold = reader.ReadBoolean();
                    return true;

                case TotalHeightId:
                    slrItem.TotalHeight = reader.ReadDimension();
                    return true;

                case TotalWidthId:
                    slrItem.TotalWidth = reader.ReadDimension();
                    return true;

                case CharacterDensityId:
                    slrItem.CharacterDensity = reader.ReadDimension();
                    return true;

                // NumBars is read as a dimension rather than with ReadInt32, so its write case has
                // to keep producing the dimension form.
                case NumBarsId:
                    slrItem.NumBars = reader.ReadDimension();
                    return true;

                // Returning false hands control back to the base ReadType, which throws
                // VersionedRecordException naming the field id and the type id.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Overrides the base factory so the record built is a BarcodeGraphicRecord, the type both
        /// continuation casts need.
        /// </summary>
        protected override IImageGraphicRecord CreateItem()
        {
            return new BarcodeGraphicRecord();
        }
    }
}
