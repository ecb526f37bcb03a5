/*
 * Splits a lazily supplied list of diagnostic report items into pages that fit a print layout's
 * device viewport. Items are added one at a time to a page view model, and the page control is
 * measured again at the viewport width with unbounded height. When the page overflows, the last
 * item moves to a new page and the finished page is yielded as a printable visual. Pages after the
 * first get a page-number suffix in their titles, and a watermark is built only when watermarks
 * are enabled and a custom watermark is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.UI;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.Runtime.Printing.Models
{
    public class MultiPagePrintableDiagnostic : IMultiPagePrintableItem
    {
        /// <summary>
        /// The list is evaluated only when CreatePrintableItems reads Value, so building the items
        /// waits until pages are enumerated.
        /// </summary>
        private readonly Lazy<IEnumerable<DiagnosticReportItem>> _reportItems;
        public string Title { get; private set; }
        public string DuplexGroupName { get; set; }

        public BookmarkData BookmarkData { get; set; }

        public MultiPagePrintableDiagnostic(string grpName, string title, Lazy<IEnumerable<DiagnosticReportItem>> items, string nickname = "", FormAgencyLevel formAgencyLevel = FormAgencyLevel.NotApplicable)
        {
            _reportItems = items;
            this.Name = grpName;
            this.Title = title;
            this.Nickname = nickname;
            this.PageCategory = PageCategory.BusinessReport;
            this.GroupCategory = PrintGroupCategory.ClientDocuments;
            this.AgencyType = formAgencyLevel;
            ShouldPrintWatermarks = false;
            CustomWatermark = null;
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            var vp = printLayout.GetDeviceViewport();
            var viewPort = new RectFloat((float)vp.X, (float)vp.Y, (float)vp.Width, (float)vp.Height);
            // The watermark area starts at the origin and is the viewport shrunk by two inches,
            // converted to points, in each dimension.
            var watermarkViewPort = new Rect(0, 0, vp.Width - Dimension.FromInches(2).Points,
                vp.Height - Dimension.FromInches(2).Points);

            var viewModel = new DiagnosticReportPageViewModel(Title, Enumerable.Empty<DiagnosticReportItem>()) { FormattedWatermark = GetFormattedWatermark(watermarkViewPort) };
            var uc = new DiagnosticReportPage(viewModel, viewPort);

            string currentPageTitle = this.Title;
            int pageNumber = 1;
            foreach (var item in _reportItems.Value)
            {
                viewModel.Items.Add(item);
                uc.UpdateLayout();
                uc.Measure(new Size(viewPort.Width, double.PositiveInfinity));

                // The Count > 1 test keeps an item that is taller than the viewport on its own.
                // Without it, an empty page would be yielded ahead of that item, which is then
                // emitted oversized.
                if (uc.DesiredSize.Height > viewPort.Height && viewModel.Items.Count > 1)
                {
                    // The overflowing item is removed so the page holds only what fit, and the
                    // control is arranged at the viewport size before it is yielded.
                    viewModel.Items.Remove(item);
                    uc.Arrange(new Rect(0, 0, viewPort.Width, viewPort.Height));
                    yield return new PrintableVisual(currentPageTitle, uc)
                    {
                        AgencyType = this.AgencyType,
                        PageCategory = this.PageCategory,
                        GroupCategory = this.GroupCategory,
                        ShouldPrintWatermarks = false,
                        CustomWatermark = null,
                        DuplexGroupName = DuplexGroupName,
                        AutosizeUserCells = this.AutosizeUserCells,
                        BookmarkData = this.BookmarkData,
                    };
                    // pageNumber is incremented before formatting, so with the title "Audit" the
                    // second page is titled "Audit (page 2)".
                    currentPageTitle = "{0} (page {1})".FormatWith(Title, ++pageNumber);
                    // A new view model and control start each page, and the item that overflowed
                    // becomes the first entry on it.
                    viewModel = new DiagnosticReportPageViewModel(currentPageTitle, Enumerable.Empty<DiagnosticReportItem>()) { FormattedWatermark = GetFormattedWatermark(watermarkViewPort) };
                    uc = new DiagnosticReportPage(viewModel, viewPort);
                    viewModel.Items.Add(item);
                }
            }

            // This yields the last partial page. It also yields one title-only page when the list
            // had no items, because pageNumber is still 1.
            if (viewModel.Items.Any() || pageNumber == 1)
            {
                uc.Arrange(new Rect(0, 0, viewPort.Width, viewPort.Height));
                yield return new PrintableVisual(currentPageTitle, uc)
                {
                    AgencyType = this.AgencyType,
                    PageCategory = this.PageCategory,
                    GroupCategory = this.GroupCategory,
                    ShouldPrintWatermarks = false,
                    CustomWatermark = null,
                    DuplexGroupName = DuplexGroupName,
                    AutosizeUserCells = this.AutosizeUserCells,
                    BookmarkData = this.BookmarkData
                };
            }
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems()
        {
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }


        public string Name { get; private set; }
        public string Nickname { get; private set; }
        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }
        public PageCategory PageCategory { get; private set; }
        public FormAgencyLevel AgencyType { get; private set; }
        public PrintGroupCategory GroupCategory { get; set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public bool ShouldPrintWatermarks { get; set; }
        public LayedOutTextWatermark CustomWatermark { get; set; }

        private FormattedTextWatermark GetFormattedWatermark(Rect window)
        {
            // Returns null, meaning no watermark, unless watermarks are enabled and a custom
            // watermark exists. The constructor sets ShouldPrintWatermarks to false, so a caller
            // must turn it on before pages are created. The yielded visuals themselves always
            // carry ShouldPrintWatermarks false.
            if (!ShouldPrintWatermarks || CustomWatermark == null) return null;

            // The font size is converted to pixels at WPF points per inch with a scale factor of
            // 1.0, and the text color is alpha-blended against white to make the brush.
            var pixelScale = PixelScale.Create(Dimension.WpfPointsPerInch, 1.0);
            var fontSize = pixelScale.DimensionToPixels(CustomWatermark.Format.Size);

            return new FormattedTextWatermark(CustomWatermark,
                CustomWatermark.Format.TextColor.GetBrushBlendedAlpha(Sollavo.Runtime.Presentation.Color.White), fontSize, window);
        }

        public FormSource FormSource => FormSource.NotApplicable;
        public string TableName => null;
        public string SheetName => null;
    }
}
