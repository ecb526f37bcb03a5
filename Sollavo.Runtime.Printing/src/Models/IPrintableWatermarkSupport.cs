/*
 * Exposes whether watermarks print and a settable custom text watermark for a printable item.
 */
namespace Sollavo.Runtime.Printing.Models
{
    using Sollavo.Runtime.Presentation.Layout;

    public interface IPrintableWatermarkSupport
    {
        bool ShouldPrintWatermarks { get; }
        LayedOutTextWatermark CustomWatermark { get; set; }
    }
}
