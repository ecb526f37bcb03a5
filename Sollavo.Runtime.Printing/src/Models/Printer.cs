/*
 * Wraps one print queue together with its duplex and staple options, ticket, capabilities and
 * status. It also serves as the IPrintLayout, working out printable size and origin from the
 * capabilities' imageable area. When that area is missing it falls back to fixed defaults.
 * GetDeviceViewport picks a media size from the capabilities for the requested paper name,
 * trimming margins equal to the origin on both sides. Status changes raise StatusChanged. Equality
 * and hashing use Name and DisplayName only, so two instances for the same queue compare equal
 * even when their status or ticket differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;

namespace Sollavo.Runtime.Printing.Models
{
    public class Printer : IPrintDevice, IPrintLayout
    {
        /// <summary>
        /// These defaults apply only when no imageable area is known. They leave a 720 x 960 print
        /// size, from 816 - 2*48 by 1056 - 2*48, with its origin at (48, 48).
        /// </summary>
        private static readonly Point DefaultMargins = new Point(48, 48);

        private static readonly Size DefaultSize = new Size(816, 1056);

        private readonly bool _canDuplex;
        private readonly bool _canStaple;
        private readonly bool _supportsMixedPageOrientation;
        private readonly bool _supportsMultipleCopies;

        private PrintQueueStatus _status;

        public Printer(string uncName, string pName, string displayName,
                        bool duplexEnabled, bool staplesEnabled, string desc,
                        IList<Duplexing> duplexings, IList<Stapling> staplings,
                        PrintTicket ticket, PrintCapabilities capabilities, PrintQueueStatus printerStatus, bool supportsMixedPageOrientation = false, bool supportsMultipleCopies = false)
        {
            UNCName = uncName;
            Name = pName;

            DisplayName = displayName;
            _canDuplex = duplexEnabled;
            _canStaple = staplesEnabled;
            _supportsMixedPageOrientation = supportsMixedPageOrientation;
            _supportsMultipleCopies = supportsMultipleCopies;

            // A null list becomes a single-entry list, so the supported duplex and staple lists
            // are never null after construction.
            SupportedDuplexes = duplexings ?? new List<Duplexing>() { Duplexing.OneSided };
            SupportedStaples = staplings ?? new List<Stapling>() { Stapling.None };
            Ticket = ticket;
            Capabilities = capabilities;
            Description = desc;

            Status = printerStatus;
        }

        public event EventHandler<EventArgs> StatusChanged;

        public bool CanDuplex { get { return _canDuplex; } }

        public bool CanStaple { get { return _canStaple; } }

        public string Name { get; private set; }

        public string UNCName { get; private set; }

        public string DisplayName { get; private set; }

        public string Description { get; private set; }

        public PrintQueueStatus Status
        {
            get
            {
                return _status;
            }

            set
            {
                // Assigning the same status again is ignored, so the event fires only on a real
                // change. The constructor's first assignment fires it only when the given status
                // differs from the field's default.
                if (value == _status)
                {
                    return;
                }

                _status = value;
                StatusChanged.RaiseEvent(this, new EventArgs());
            }
        }

        public bool SupportsMultipleCopies { get { return _supportsMultipleCopies; } }

        public PrintTicket Ticket { get; set; }

        public PrintCapabilities Capabilities { get; private set; }

        public IList<Duplexing> SupportedDuplexes { get; private set; }

        public IList<Stapling> SupportedStaples { get; private set; }

        public Size GetPrintSize()
        {
            if (Capabilities == null || Capabilities.PageImageableArea == null)
            {
                // The same margin is taken off both sides, mirroring the origin returned by
                // GetPrintOrigin.
                return new Size(DefaultSize.Width - 2 * DefaultMargins.X,
                                            DefaultSize.Height - 2 * DefaultMargins.Y);
            }

            return new Size(Capabilities.PageImageableArea.ExtentWidth,
                            Capabilities.PageImageableArea.ExtentHeight);
        }

        public Point GetPrintOrigin()
        {
            if (Capabilities == null || Capabilities.PageImageableArea == null)
            {
                return DefaultMargins;
            }

            return new Point(Capabilities.PageImageableArea.OriginWidth,
                            Capabilities.PageImageableArea.OriginHeight);
        }

        public Rect GetDeviceViewport()
        {
            // With no paper named, the viewport is worked out for NorthAmericaLetter.
            return GetDeviceViewport(PageMediaSizeName.NorthAmericaLetter); // Default Windows print size
        }

        public Rect GetDeviceViewport(PageMediaSizeName pageMediaSizeName)
        {
            var origin = GetPrintOrigin();

            // landscape/portrait orientation (if not mixed)
            if (!SupportsMixedPageOrientation)
            {
                // Without mixed orientation, the size comes from the printer's reported media
                // list, so a paper name the printer lacks still maps to a size it supports.
                return new Rect(origin, GetSupportedPrintSize(pageMediaSizeName, origin));
            }

            // find the desired media size and return the inner bounds using the printer origin... do not use GetSupportedPrintSize, because it won't be found
            var pageMediaSizeData = pageMediaSizeName.GetPageSize(false);

            return new Rect(origin, new Size(pageMediaSizeData.Width - (2 * origin.X), pageMediaSizeData.Height - (2 * origin.Y)));
        }

        /// <summary>
        /// Horizontal  DPI
        /// </summary>
        public double HorizontalDpi
        {
            get
            {
                // When the ticket has no resolution or no X value, 96 is used.
                return Ticket.PageResolution?.X ?? 96;
            }
        }

        /// <summary>
        /// Vertical DPI 
        /// </summary>

        public double VerticalDpi
        {
            get
            {
                // When the ticket has no resolution or no Y value, 96 is used.
                return Ticket.PageResolution?.Y ?? 96;
            }
        }

        /// <summary>
        /// Allow we can ignore orientation when calculations viewports on form or not
        /// </summary>
        public bool SupportsMixedPageOrientation
        {
            get
            {
                return _supportsMixedPageOrientation;
            }
        }

        public bool AllowAutosize { get; set; }

        /// <summary>
        /// Tries four steps in order. First an exact name match. Next the smallest reported size
        /// that covers the requested paper, chosen by height and then width. Next the largest
        /// reported size with a positive area. Last the imageable extent. Each of the first three
        /// has twice the origin taken off each axis. For example, an origin of (48, 48) turns a
        /// matched 816 x 1056 size into 720 x 960. The imageable extent is returned as it is.
        /// </summary>
        private Size GetSupportedPrintSize(PageMediaSizeName pageMediaSizeName, Point origin)
        {
            if (Capabilities == null || Capabilities.PageMediaSizeCapability.Count == 0)
            {
                return GetPrintSize();
            }

            var matchingCapability = Capabilities.PageMediaSizeCapability.FirstOrDefault(c => c.PageMediaSizeName == pageMediaSizeName);

            if (matchingCapability != null)
            {
                var size = GetSize(matchingCapability);
                return new Size(size.Width - (2 * origin.X), size.Height - (2 * origin.Y));
            }

            var desiredSize = pageMediaSizeName.GetPageSize(false);

            // first non-empty size (rounded up)
            var candidateSize = Capabilities.PageMediaSizeCapability
                                .Select(sizeCapability => new
                                {
                                    sizeCapability,
                                    pageSize = GetSize(sizeCapability)
                                })
                                .Where(b => b.pageSize.Width >= desiredSize.Width && b.pageSize.Height >= desiredSize.Height)
                                .OrderBy(b => b.pageSize.Height)
                                .ThenBy(b => b.pageSize.Width)
                                .Select(b => b.pageSize)
                                .FirstOrDefault();

            // When no size qualifies, FirstOrDefault yields a 0 x 0 size, which IsEmpty does not
            // catch; the width and height checks reject it.
            if (!candidateSize.IsEmpty && candidateSize.Width > 0 && candidateSize.Height > 0)
            {
                return new Size(candidateSize.Width - (2 * origin.X), candidateSize.Height - (2 * origin.Y));
            }

            // Reached when the printer offers no size large enough. The largest usable size is
            // taken so that as little as possible is cut off.
            var anotherCandidateSize = Capabilities.PageMediaSizeCapability
                                .Select(sizeCapability => new
                                {
                                    sizeCapability,
                                    pageSize = GetSize(sizeCapability)
                                })
                                .Where(b => b.pageSize.Width > 0 && b.pageSize.Height > 0)
                                .OrderByDescending(b => b.pageSize.Height)
                                .ThenByDescending(b => b.pageSize.Width)
                                .Select(b => b.pageSize)
                                .FirstOrDefault();

            if (!anotherCandidateSize.IsEmpty && anotherCandidateSize.Width > 0 && anotherCandidateSize.Height > 0)
            {
                return new Size(anotherCandidateSize.Width - (2 * origin.X), anotherCandidateSize.Height - (2 * origin.Y));
            }

            return GetPrintSize();
        }

        /// <summary>
        /// Sizes with explicit dimensions win, then named sizes in portrait form. Entries with
        /// neither give 0 x 0, which both candidate filters drop.
        /// </summary>
        private static Size GetSize(PageMediaSize sizeCapability)
        {
            if (sizeCapability.Width.HasValue && sizeCapability.Height.HasValue)
            {
                return new Size(sizeCapability.Width.Value, sizeCapability.Height.Value);
            }

            if (sizeCapability.PageMediaSizeName.HasValue)
            {
                return sizeCapability.PageMediaSizeName.Value.GetPageSize(false);
            }

            return new Size(0, 0);
        }

        public override bool Equals(object obj)
        {
            // An exact type match is required, so an instance of a derived type never equals a
            // plain Printer.
            if ((obj == null) || !GetType().Equals(obj.GetType()))
            {
                return false;
            }

            return (DisplayName == ((Printer)obj).DisplayName) && (Name == ((Printer)obj).Name);
        }

        public override int GetHashCode()
        {
            // This combines the same two fields that Equals compares, so printers that are equal
            // also hash the same.
            return Name.GetHashCode() ^ DisplayName.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
