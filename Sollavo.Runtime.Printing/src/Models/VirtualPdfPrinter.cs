/*
 * Implements IPrintDevice for PDF rendering without a physical queue: it reports a fixed
 * Letter-sized layout at 96 DPI, no duplex, staple or multiple-copy support, and null
 * capabilities. Layout values are computed once in the constructor and returned unchanged by the
 * IPrintLayout methods, except the media-size overload, which builds a new rect per call. Status
 * is the only state whose change raises an event.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Represents a virtual printer for use in PDF rendering of printable content.
    /// </summary>
    public class VirtualPdfPrinter : IPrintDevice
    {
        /// <summary>
        /// Read by the parameterless constructor when an instance is created, so changing it
        /// affects only printers created afterwards.
        /// </summary>
        public static string VirtualPdfPrinterName = "BRASAREN PDF Print";

        public VirtualPdfPrinter()
            : this(VirtualPdfPrinterName)
        {
        }

        /// <summary>
        /// All four name properties receive the same string.
        /// </summary>
        public VirtualPdfPrinter(string virtualPrinterName)
        {
            Name = virtualPrinterName;
            UNCName = virtualPrinterName;
            DisplayName = virtualPrinterName;
            Description = virtualPrinterName;
            _status = PrintQueueStatus.None;

            // 816 / 96 = 8.5 inches and 1056 / 96 = 11 inches, matching the 96 returned by both
            // DPI properties.
            _printSize = new Size(816, 1056); // Letter Size at 96 PPI
            _printOrigin = new Point(0, 0);
            _deviceViewPort = new Rect(_printOrigin, _printSize);
        }

        private PrintQueueStatus _status;
        private readonly Size _printSize;
        private readonly Point _printOrigin;
        private readonly Rect _deviceViewPort;

        #region IPrintLayout members

        public Size GetPrintSize()
        {
            return _printSize;
        }

        public Point GetPrintOrigin()
        {
            return _printOrigin;
        }

        public Rect GetDeviceViewport()
        {
            return _deviceViewPort;
        }

        /// <summary>
        /// Takes its size from the requested media through GetPageSize but keeps origin 0,0; the
        /// stored Letter viewport is not used here.
        /// </summary>
        public Rect GetDeviceViewport(PageMediaSizeName pageMediaSizeName)
        {
            return new Rect(_printOrigin, pageMediaSizeName.GetPageSize(false));
        }

        public double HorizontalDpi { get { return 96; } }
        public double VerticalDpi { get { return 96; } }

        public bool SupportsMixedPageOrientation { get { return true; } }
        public bool AllowAutosize { get; set; }

        #endregion

        public bool CanDuplex { get { return false; } }
        public bool CanStaple { get { return false; } }

        public string Name { get; private set; }
        public string UNCName { get; private set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }

        public PrintTicket Ticket { get; set; }
        public PrintCapabilities Capabilities { get { return null; } }

        public IPrintSettings Settings { get; set; }

        /// <summary>
        /// A new list is built on every call, so changes a caller makes to it are not kept.
        /// </summary>
        public IList<Duplexing> SupportedDuplexes { get { return new List<Duplexing> { Duplexing.OneSided }; } }
        public IList<Stapling> SupportedStaples { get { return new List<Stapling> { Stapling.None }; } }

        public PrintQueueStatus Status { 
            get 
            {
                return _status;
            }
            set
            {
                // Assigning the current status is ignored, so StatusChanged is raised only when
                // the value actually changes.
                if (value == _status) return;

                _status = value;
                StatusChanged.RaiseEvent(this, new EventArgs());
            }
        }

        public bool SupportsMultipleCopies { get { return false; } }
        public event EventHandler<EventArgs> StatusChanged;
    }
}
