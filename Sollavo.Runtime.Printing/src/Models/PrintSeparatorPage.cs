using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation.Rendering;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintSeparatorPage : IPrintableItem, IDisposable
    {
        /// <summary>
        /// Shared by every instance, so all separator titles are 48 pt Arial.
        /// </summary>
        private static readonly TextFormat DefaultFormat = new TextFormat(TextFormat.DefaultWeight, Dimension.FromPoints(48), "Arial",
                                                                          italic: false, underline: false, strikethrough: false, stretch: TextFormat.DefaultStretch, TextFormat.DefaultTextColor);

        private bool _disposed;

        /// <summary>
        /// The coordinate mapping object we should use when directly rendering our item.
        /// </summary>
        private ILayoutTargetCoordinates _layoutCoords;

        public PrintSeparatorPage(string name, string nickname = "", FormAgencyLevel formAgencyLevel = FormAgencyLevel.FederalAgency)
        {
            _layoutCoords = null;

            Name = name;
            Nickname = nickname;
            ShouldPrint = true;
            SupportsPageGrouping = false;
            PageCategory = PageCategory.None;
            GroupCategory = PrintGroupCategory.Unknown;
            //we do not do watermarks here, we need intelligent watermarking
            ShouldPrintWatermarks = false;
            AgencyType = formAgencyLevel;

            DuplexPrintOption = DuplexPrintOption.DuplexAllowed;
        }

        ~PrintSeparatorPage()
        {
            Dispose(false);
        }

        // BookmarkData holds the complex bookmarking data for each page on the agency and service levels
        //used to carry data inputted in the BookmarkBuilderWindow to the printjob
        public BookmarkData BookmarkData { get; set; }

        /// <summary>
        /// Zero margins. Placement relies on the print origin instead.
        /// </summary>
        public Point Margins => new Point();

        public string DuplexGroupName { get; set; }

        #region IPrintableItem Implementation

        /// <summary>
        /// Gets the name of the print item.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Speedy nick name. Used for providing a shorter and faster to input name.
        /// </summary>
        public string Nickname { get; private set; }
        public bool AutosizeUserCells { get; set; } = false;

        /// <summary>
        /// Gets the page category.
        /// Designates if this page is the header or footer 
        /// of the form, or a normal page in the form part.
        /// </summary>
        /// <value>The type of the page.</value>
        public PageCategory PageCategory { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IPrintableItem"/> should be printed.
        /// If set to false, the user has asked for this page to not print, but we need the item to
        /// stay in the page list for uieux reasons
        /// </summary>
        /// <value><c>true</c> if it should print; otherwise, <c>false</c>.</value>
        public bool ShouldPrint { get; set; }

        /// <summary>
        /// Gets or sets the type of the agency the this page 
        /// was generated for. This affects how the form should be grouped for
        /// mailing.
        /// </summary>
        /// <value>
        /// The type of the agency.
        /// </value>
        public FormAgencyLevel AgencyType { get; set; }

        /// <summary>
        /// Gets or sets the group this form belongs to.
        /// </summary>
        /// <value>
        /// The group category.
        /// </value>
        public PrintGroupCategory GroupCategory { get; set; }

        public DuplexPrintOption DuplexPrintOption { get; set; }

        public bool SupportsPageGrouping { get; set; }
       
        #endregion

        /// <summary>
        /// Generates a visual of the item that can be passed to the printing engine.
        /// </summary>
        /// <param name="deviceLayout">The layout of the device.</param>
        /// <returns></returns>
        public Visual GetVisual(IPrintLayout deviceLayout)
        {
            return GetVisual(deviceLayout, new Point(0,0));
        }

        public Visual GetVisual(IPrintLayout deviceLayout, Point offset)
        {
            var visual = new DrawingVisual();

            // When Name.IsEmpty() is true the returned visual holds no drawing, but a visual is
            // still returned.
            if (!Name.IsEmpty())
            {
                using (var cxt = visual.RenderOpen())
                {
                    var printOrigin = deviceLayout.GetPrintOrigin();

                    // The FormattedText is built only to measure the title's width for centring;
                    // the drawing uses the same shared format.
                    var text = DefaultFormat.CreateFormattedText(Name, DefaultFormat.Size.Points, DefaultFormat.GetBrush());

                    //center title horizontally, one inch below the print origin
                    var location = new Point((printOrigin.X + (deviceLayout.GetPrintSize().Width - text.Width) / 2), 
                                             printOrigin.Y + Dimension.FromInches(1).AtSpecifiedDpi(Dimension.WpfPointsPerInch));
                    
                    cxt.DrawText(text, location);
                }
            }

            return visual;
        }

        public PrintOptions GetVisualPrintOptions(IPrintLayout deviceLayout)
        {
            return new PrintOptions(deviceLayout.GetDeviceViewport(PageMediaSizeName.NorthAmericaLetter), false, PageMediaSizeName.NorthAmericaLetter);
        }

        public ILayoutTargetCoordinates GetTargetCoordinates(IPrintLayout deviceLayout)
        {
            //cache off our coordinate mapping, the process of creating xml data elements is expensive and we don't need to
            //build them every time we are called since the size of our canvas will not change.
            if (_layoutCoords == null)
            {
                // Always sized for US Letter, matching GetVisualPrintOptions, so the page never
                // follows the printer's own media size.
                var printableRange = deviceLayout.GetDeviceViewport(PageMediaSizeName.NorthAmericaLetter);

                //create logical viewport from the device viewport, but one that is expressed in our coordinate system, not the device
                var logicalArea = new RectDimension(Dimension.FromWpf(printableRange.Width), Dimension.FromWpf(printableRange.Height));

                //get the dimensioned viewport for setting our coordinate scaling mapping.
                var deviceInches = printableRange.ToDimensionedRect(Dimension.WpfPointsPerInch);

                var deviceMapping = ViewportMapping.Create(deviceInches, Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch);
                var logicalMapping = ViewportMapping.Create(logicalArea, Dimension.WpfPointsPerInch, Dimension.WpfPointsPerInch);
                _layoutCoords = new LayoutTargetCoordinates(logicalMapping, deviceMapping);
            }
            return _layoutCoords;
        }

        public bool SupportsDirectRendering => true;

        public string TableName => null;
        public string SheetName => null;

        public System.Collections.Generic.IEnumerable<SignatureBlock> RenderItem(IDirectDrawRendererTarget target, IPrintLayout deviceLayout, Point offset)
        {
            var printOrigin = deviceLayout.GetPrintOrigin();

            // Here the measured text only feeds the centring; the target draws Name with
            // DefaultFormat itself, so the two stay in step only while both use DefaultFormat.
            var text = DefaultFormat.CreateFormattedText(Name, DefaultFormat.Size.Points, DefaultFormat.GetBrush());

            //center title horizontally, one inch below the print origin
            var location = new Point((printOrigin.X + (deviceLayout.GetPrintSize().Width - text.Width) / 2),
                                     printOrigin.Y + Dimension.FromInches(1).AtSpecifiedDpi(Dimension.WpfPointsPerInch));

            target.DrawText(Name, DefaultFormat, location);

            // A separator page never yields signature blocks.
            return Enumerable.Empty<SignatureBlock>();
        }

        public IPrintableItem Clone()
        {
            // Only Name and BookmarkData carry over; Nickname, AgencyType, ShouldPrint,
            // DuplexGroupName and the other settable values go back to constructor defaults.
            return new PrintSeparatorPage(Name, "") {BookmarkData = BookmarkData };
        }

        public bool ShouldPrintWatermarks
        {
            get;
            set;
        }

        public LayedOutTextWatermark CustomWatermark { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs at most once, since later calls see _disposed and return. From the finalizer
        /// (disposing false) it only sets the flag, as there is nothing unmanaged to release.
        /// </summary>
        private void Dispose(bool disposing)
        {

            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _layoutCoords = null;
                // After Dispose, Name and Nickname are null and the cached mapping is gone.
                Name = null;
                Nickname = null;
                CustomWatermark = null;
            }
            _disposed = true;
        }

        public FormSource FormSource => FormSource.NotApplicable;

    }
}
