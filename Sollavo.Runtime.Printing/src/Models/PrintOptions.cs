/*
 * Holds the print rectangle, orientation and paper size for one print pass, with duplex settings
 * that stay editable. GetPageSize gives the paper dimensions turned to match IsLandscape.
 */
using System.Printing;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintOptions
    {
        public Rect PrintSize { get; private set; }
        public bool IsLandscape { get; private set; }
        public PageMediaSizeName PaperSize { get; private set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public string DuplexGroupName { get; set; }
        public PrintOptions(Rect printSize, bool isLandscape = false, PageMediaSizeName paperSize = PageMediaSizeName.NorthAmericaLetter)
        {
            PrintSize = printSize;
            IsLandscape = isLandscape;
            PaperSize = paperSize;
        }

        public Size GetPageSize()
        {
            return PaperSize.GetPageSize(IsLandscape);
        }
    }
}
