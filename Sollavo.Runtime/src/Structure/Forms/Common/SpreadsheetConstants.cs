namespace Sollavo.Runtime.Structure.Forms.Common
{
    using Sollavo.Core.Matrix;

    /// <summary>
    /// Константы листа EXCEL.
    /// </summary>
    public static class SpreadsheetConstants
    {
        // Такими размерами в данный момент укомплектован Excel.
        public const int ExcelSpreadsheetWidth = 256;
        /// <summary>
        /// The sheet is 65536 rows by 256 columns, and the full range below runs from 1,1 up to
        /// these limits, so rows and columns are counted from 1.
        /// </summary>
        public const int ExcelSpreadsheetHeight = 65536;

        // Полностью всый лист: все строки и все колонки.
        public static readonly MatrixRange FullSheet = new MatrixRange(
            1,
            1,
            ExcelSpreadsheetHeight,
            ExcelSpreadsheetWidth);
    }
}
