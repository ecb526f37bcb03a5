using System.Printing;
using System.Windows;
using Sollavo.Core;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Provides read-only properties of a printable device.
    /// </summary>
    [ReviewDesign("Using Dimension with pixel units. The Printer class implementation is using Pixels for units")]
    public interface IPrintLayout
    {       
        /// <summary>
        /// Gets the printable size of the device.
        /// </summary>
        Size GetPrintSize();

        /// <summary>
        /// Gets the origin of the printable area of the device.
        /// </summary>
        Point GetPrintOrigin();

        /// <summary>
        /// Gets the visible area of the device.
        /// </summary>
        Rect GetDeviceViewport();

        /// <summary>
        /// Gets the visible area of the device for the particular paper size.
        /// </summary>
        Rect GetDeviceViewport(PageMediaSizeName pageMediaSizeName);

        /// <summary>
        /// Gets the number of pixels per horizontal inch.
        /// </summary>
        double HorizontalDpi { get; }

        /// <summary>
        /// Gets the number of pixels per vertical inch.
        /// </summary>
        double VerticalDpi { get; }

        /// <summary>
        /// Gets a value that indicates if the printer can print documents that include both portrait and landscape orientations
        /// </summary>
        bool SupportsMixedPageOrientation { get; }

        /// <summary>
        /// Gets or sets a value that indicates if the printable content will be automatically scaled to fit within the 
        /// printable area of the printer. When set to true, the print size will match the print port size
        /// </summary>
        bool AllowAutosize { get; set; }
    }
}
