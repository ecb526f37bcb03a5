/*
 * Paginates a lazily supplied list of items of any type and hands view creation and per-page item
 * bookkeeping to a PrintMultiPageContext, whose state carries from one page to the next. Each item
 * is added through the context, and the returned control is measured again at the viewport width
 * with unbounded height. On overflow, the item is removed, the page is arranged and yielded, and a
 * new view is started with the overflowing item. An optional callback selects landscape, in which
 * case a transposed layout supplies the viewport.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Controls;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
namespace Sollavo.Runtime.Printing.Models
{
    public class MultiPagePrintableItem<T> : IMultiPagePrintableItem
    {
        private readonly Lazy<IEnumerable<T>> _reportItems;
        private readonly PrintMultiPageContext<T> _context;
        /// <summary>
        /// This callback is optional, and when it is null ShouldPrintLandscape is false. It is
        /// called on every read of that property, so it runs several times during one pagination.
        /// </summary>
        private readonly Func<bool> _shouldPrintLandscape;

        public MultiPagePrintableItem(string itemName, Lazy<IEnumerable<T>> items, PrintMultiPageContext<T> context, Func<bool> shouldPrintLandscape = null)
        {
            this.Name = itemName;
            this.AgencyType = FormAgencyLevel.NotApplicable;
            this.PageCategory = PageCategory.Unknown;
            this.GroupCategory = PrintGroupCategory.Unknown;
            _reportItems = items;
            _context = context;
            _shouldPrintLandscape = shouldPrintLandscape;
        }

        public BookmarkData BookmarkData { get; set; }

        public string DuplexGroupName { get; set; }

        protected virtual bool ShouldPrintLandscape
        {
            get
            {
                return _shouldPrintLandscape != null && _shouldPrintLandscape();
            }
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems()
        {
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            string currentPageTitle = this.Name;
            int pageNumber = 1;
            // For landscape, PrintLayoutTransposed wraps the given layout, and the viewport below
            // comes from whichever layout is chosen.
            var thisPrintLayout = ShouldPrintLandscape ? new PrintLayoutTransposed(printLayout) as IPrintLayout : printLayout;
            var viewPort = thisPrintLayout.GetDeviceViewport();

            var uc = _context.CreateView();
            // Synchronously invokes an empty action at Loaded priority on the current dispatcher.
            // Pending dispatcher work with higher priority therefore runs before any item is
            // measured.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Loaded);

            foreach (var item in _reportItems.Value)
            {                
                // AddItem returns the control to measure, so uc is taken from the context after
                // every change rather than kept from CreateView.
                uc = _context.AddItem(item);
                uc.UpdateLayout();
                uc.Measure(new Size(viewPort.Width, double.PositiveInfinity));

                // Count > 1 stops a single item taller than the page from producing an empty page.
                // That item stays where it is and is printed oversized.
                if (uc.DesiredSize.Height > viewPort.Height && _context.Items.Count > 1)
                {
                    uc = _context.RemoveItem(item);
                    uc.Arrange(new Rect(0, 0, viewPort.Width, viewPort.Height));
                    yield return new PrintableVisual(currentPageTitle, uc, ShouldPrintLandscape)
                    {
                        AgencyType = this.AgencyType,
                        PageCategory = this.PageCategory,
                        GroupCategory = this.GroupCategory,
                        DuplexGroupName = DuplexGroupName,
                        AutosizeUserCells = this.AutosizeUserCells,
                        BookmarkData = this.BookmarkData
                    };
                    currentPageTitle = "{0} (page {1})".FormatWith(Name, ++pageNumber);

                    // The return value of CreateView is discarded because the following AddItem
                    // supplies uc and places the overflowing item first on the new page.
                    _context.CreateView();
                    uc = _context.AddItem(item);
                }
            }

            // The final page is emitted when the context reports items remaining, or when no
            // overflow ever happened, which includes an empty list.
            if (_context.ItemsRemaining() || pageNumber == 1)
            {
                // This final arrange uses the viewport rectangle with its offset, whereas overflow
                // pages are arranged from the origin.
                uc.Arrange(viewPort);
                yield return new PrintableVisual(currentPageTitle, uc, ShouldPrintLandscape)
                {
                    AgencyType = this.AgencyType,
                    PageCategory = this.PageCategory,
                    GroupCategory = this.GroupCategory,
                    DuplexGroupName = DuplexGroupName,
                    AutosizeUserCells = this.AutosizeUserCells,
                    BookmarkData = this.BookmarkData
                };
            }
        }

        public string Name { get; private set; }
        public string Nickname { get; set; }
        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }
        public PageCategory PageCategory { get; set; }
        public FormAgencyLevel AgencyType { get; set; }
        public PrintGroupCategory GroupCategory { get; set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public bool ShouldPrintWatermarks { get; set; }
        public LayedOutTextWatermark CustomWatermark { get; set; }

        public FormSource FormSource => FormSource.NotApplicable;
        public string TableName => null;
        public string SheetName => null;
    }
}
