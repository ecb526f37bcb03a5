/*
 * Numeric ids for each kind of presentation record, running from 1 to 26 with no gaps or repeats.
 * IImageGraphicRecord takes 5 and 22 from this list as the first argument of its Record
 * attributes, so an id here and the attribute that uses it must agree.
 */
namespace Sollavo.Runtime.Presentation.Records
{
    public static class PresentationRecordIds
	{
		public const int CellBorderRecordId = 1;
        public const int TextFormatRecordId = 2;
        public const int ValueFormatRecordId = 3;
        public const int CellFormatRecordId = 4;
        public const int ImageGraphicRecordId = 5;
        public const int LineGraphicRecordId = 6;
        public const int RowFormatRecordId = 7;
        public const int ColFormatRecordId = 8;
        public const int FormatTupleRecordId = 9;
        public const int RowColVisibilityRecordId = 10;
        public const int SheetSectionRecordId = 11;
        public const int FormatActionRecordId = 12;
        public const int TextFormatSpanRecordId = 13;
        public const int FormattedTextRecordId = 14;
        public const int MatrixCellPresentationRecordId = 15;
        public const int SheetPrintAreaRecordId = 16;
        public const int SheetPresentationRecordId = 17;
        /// <summary>
        /// BarcodeRecordId (18) is separate from BarcodeGraphicRecordId (22). The barcode
        /// serializer on IImageGraphicRecord is registered under 22.
        /// </summary>
        public const int BarcodeRecordId = 18;
        public const int DropTableRecordId = 19;
        public const int FormPresentationRecordId = 20;
        public const int WatermarkRecordId = 21;
        public const int BarcodeGraphicRecordId = 22;
        public const int RowPageBreakRecordId = 23;
        public const int ColPageBreakRecordId = 24;
        public const int BorderRecordId = 25;
        /// <summary>
        /// Last id in the sequence, so the next kind of record would take 27.
        /// </summary>
        public const int HiddenCellPositionsId = 26;
    }
}
