/*
 * Splits a list of printable items into printed pages for WPF, producing pages strictly in forward
 * order. UpdateSettings can flag whether any item requires duplex. InitializePaginator then works
 * out copy, collation and duplex behaviour and fetches the first item ahead. Each new page is
 * packed top to bottom with consecutive flattened items until one no longer fits or differs in
 * layout, and that item is carried to the next page. PageCount stays one page ahead of the last
 * page served and becomes valid only when the items run out. Blank pages are added when duplex
 * printing needs a form or copy set to start on a new sheet, and uncollated copies serve the same
 * page repeatedly.
 */
using Sollavo.Core;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Masters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Range = Sollavo.Core.Range;

namespace Sollavo.Runtime.Printing.Services
{
    public class PrintableItemPaginator : DocumentPaginator, IDocumentPaginator, IDocumentPaginatorSource, IDisposable
    {
        /// <summary>
        /// Stays null until InitializePaginator runs, and GetDocumentPage throws while it is null.
        /// </summary>
        private IPrintDevice _printDevice;
        /// <summary>
        /// Usable page height, set during initialization to the page size height minus 10, and used
        /// to decide whether the next item still fits.
        /// </summary>
        private double _pageHeight;
        private IEnumerable<IPrintableItemBase> _items;
        /// <summary>
        /// The source sequence is turned into a list once, by whichever of UpdateSettings or
        /// InitializePaginator runs first, and later calls reuse that list.
        /// </summary>
        private List<IPrintableItemBase> _itemsList;
        /// <summary>
        /// Walks the flattened printable items of the current source item, and GetNextPrintableItem
        /// drains it before moving on to the next source item.
        /// </summary>
        private IEnumerator<IPrintableItem> _enumerator;

        /// <summary>
        /// The item fetched ahead but not yet placed: either the first item or the one that did not
        /// fit on the previous page; null once everything has been placed.
        /// </summary>
        private IPrintableItem _itemNotPaginated;
        /// <summary>
        /// Number of source items started while fetching _itemNotPaginated, which is added to
        /// progress once that item is placed.
        /// </summary>
        private int _itemNotPaginatedProgressIncrement;
        private DocumentPaginatorPage _loadedDocumentPage = null;
        private DocumentPage _loadedPage = null;
        /// <summary>
        /// Progress earned by the loaded page, added again each time an uncollated copy of the page
        /// is served.
        /// </summary>
        private int _loadedPageProgressIncrement = 0;
        /// <summary>
        /// Position in a sequence of _itemsList.Count * _iterationCounts entries; taking it modulo
        /// the list count gives the source item, so collated copies repeat the list.
        /// </summary>
        private int _loadedItemIndex = 0;
        /// <summary>
        /// Pages may only be requested again or in order; with this at 3, only page 3 or page 4 is
        /// accepted.
        /// </summary>
        private int _lastPageNumberRequest = 0;

        private bool _disposed;
        private bool _isPageCountValid;
        /// <summary>
        /// Provisional count: while items remain, it is one more than the pages served so far.
        /// </summary>
        private int _pageCount;

        private readonly string _printJobTitle;

        private bool _collateCopies = false;
        private int _numberOfCopies = 1;
        private int _currentCopyNumber = 1;
        private int _iterationCounts = 0;
        /// <summary>
        /// The page count at the moment the next collated copy set started, so the first page of
        /// that set can be pushed onto a fresh sheet.
        /// </summary>
        private int _currentSetFinishesAtPage = 0;
        /// <summary>
        /// True when the printer itself makes more than one copy, so the page count has to be
        /// padded to an even number under duplex.
        /// </summary>
        private bool _areTheCopiesHandledByPrinter = false;

        private Duplex _printDuplex;
        private readonly bool _ignorePrintDuplexOption;

        /// <summary>
        /// A page held back so that a blank page can be served in its place first, or a blank page
        /// added at the end as padding.
        /// </summary>
        private DocumentPaginatorPage _pendingPageBecauseOfDuplex;

        public PrintableItemPaginator(IEnumerable<IPrintableItemBase> items, string printJobTitle, bool ignoreDuplexPrintOption = false)
        {
            _items = items;
            _printJobTitle = printJobTitle;
            _isPageCountValid = false;
            _pageCount = 0;
            _numberOfCopies = 1;
            _currentCopyNumber = 1;
            // Starts as collated with one copy; InitializePaginator overwrites these values from
            // the print settings.
            _collateCopies = true;
            _iterationCounts = 0;
            _printDevice = null;
            _pageHeight = 0;

            _loadedPage = null;
            _loadedDocumentPage = null;
            _loadedItemIndex = 0;
            _lastPageNumberRequest = 0;
            _enumerator = null;
            _itemNotPaginated = null;
            _itemNotPaginatedProgressIncrement = 0;
            _ignorePrintDuplexOption = ignoreDuplexPrintOption;
        }

        ~PrintableItemPaginator()
        {
            // Passing false only marks the object disposed; items and pages are released only
            // through Dispose().
            Dispose(false);
        }

        /// <summary>
        /// Get this object typed as a DocumentPaginator
        /// </summary>
        public DocumentPaginator DocumentPaginator
        {
            get { return this; }
        }

        /// <summary>
        /// The maximum progress value to be completed in printing 
        /// the status dialog.
        /// </summary>
        public int ProgressMaxValue { get; private set; }

        /// <summary>
        /// The current value of the progress for display in the
        /// status dialog.
        /// </summary>
        public int ProgressValue { get; private set; }

        /// <summary>
        /// Number of pages available in the current view or form
        /// set.
        /// </summary>
        public override int PageCount
        {
            get { return _pageCount; }
        }

        /// <summary>
        /// Whether the page count of this document paginator has
        /// been explicitly validated by the layout algorithm that
        /// is using the paginator.
        /// </summary>
        public override bool IsPageCountValid
        {
            get { return _isPageCountValid; }
        }

        /// <summary>
        /// Call this before InitializePaginator, which reads AnyFormRequiresDuplex to choose duplex
        /// for required forms only.
        /// </summary>
        public void UpdateSettings(IPrintDevice printDevice, IPrintSettings printSettings)
        {
            if (_itemsList == null)
            {
                _itemsList = _items.ToList();
            }
            // The flag is set only when the device can duplex and at least one source item
            // requires duplex.
            printSettings.AnyFormRequiresDuplex = printDevice.CanDuplex && _itemsList.Any(l => l.DuplexPrintOption == DuplexPrintOption.DuplexRequired);
        }
        /// <summary>
        /// Initialize the paginator with a given print device
        /// and print job. Note: This is where page initialization
        /// occurs. Newly instances or re-configured instance of
        /// the paginator will requires this to be called again.
        /// 
        /// As an example, changing the print layout of the
        /// print device will require initialization of the
        /// paginator to re-orgainze the paged document.
        /// </summary>
        /// <param name="printDevice">Print device to use</param>
        /// <param name="printSettings">Print job to print on the device</param>
        public void InitializePaginator(IPrintDevice printDevice, IPrintSettings printSettings)
        {
            if (printDevice == null)
            {
                throw new ArgumentNullException("printDevice");
            }
            if (_itemsList == null)
            {
                _itemsList = _items.ToList();
            }

            _printDevice = printDevice;

            // Resets every piece of paging state so the paginator can be initialized again after
            // the device or layout changes.
            _loadedItemIndex = 0;
            _lastPageNumberRequest = 0;
            _enumerator = null;
            _itemNotPaginated = null;
            _itemNotPaginatedProgressIncrement = 0;
            _loadedPageProgressIncrement = 0;
            _pendingPageBecauseOfDuplex = null;
            _currentCopyNumber = 1;
            _currentSetFinishesAtPage = 0;
            _isPageCountValid = false;
            // Releases the page built by an earlier run before its state is discarded.
            if (_loadedDocumentPage != null)
            {
                _loadedDocumentPage.Dispose();
                _loadedDocumentPage = null;
            }

            // The count starts at one page when there are items and grows as pages are produced.
            _pageCount = _itemsList.Count > 0 ? 1 : 0;
            _pageHeight = PageSize.Height - 10;

            // The printer handles copies only when software copying is off and more than one copy
            // was asked for.
            _areTheCopiesHandledByPrinter = printSettings != null && !printSettings.DoCopiesAndCollationInSoftware && printSettings.NumberOfCopies.HasValue && printSettings.NumberOfCopies.Value > 1;
            // Without software copying, the list is walked once. With it and collation, the list
            // is walked once per copy: 4 items and 3 copies give 12 item visits and a progress
            // maximum of 12.
            if (printSettings == null || !printSettings.DoCopiesAndCollationInSoftware)
            {
                _collateCopies = true;
                _numberOfCopies = 1;
                _iterationCounts = 1;
                ProgressValue = 0;
                ProgressMaxValue = _itemsList.Count;
            }
            else if (printSettings.DoCopiesAndCollationInSoftware)
            {
                // A null Collate value counts as not collated, and that case walks the list once
                // but serves each page once per copy.
                _collateCopies = printSettings.Collate == true;
                _numberOfCopies = printSettings.NumberOfCopies ?? 1;
                _iterationCounts = _collateCopies ? _numberOfCopies : 1;
                ProgressValue = 0;
                ProgressMaxValue = _itemsList.Count * _numberOfCopies;
            }

            // The first printable item is fetched ahead, as GetDocumentPage places it first, so a list
            // whose items all flatten to nothing gives no page.
            _itemNotPaginated = GetNextPrintableItem(out _itemNotPaginatedProgressIncrement);
            if (_itemNotPaginated == null)
            {
                _pageCount = 0;
            }

            // Duplex handling is turned off when the option is ignored, when copies are
            // uncollated, or when there are no settings.
            if (_ignorePrintDuplexOption || !_collateCopies || printSettings == null)
            {
                _printDuplex = Duplex.NoDuplex;
            }
            else
            {
                if (_printDevice.CanDuplex)
                {
                    // Duplex for all pages wins over duplex for required forms only, and both need
                    // a device that can duplex.
                    _printDuplex = printSettings.PrintDuplex == true ? Duplex.UseDuplexForAll : printSettings.AnyFormRequiresDuplex ? Duplex.UseDuplexForRequired : Duplex.NoDuplex;
                }
                else
                {
                    _printDuplex = Duplex.NoDuplex;
                }
            }
        }

        /// <summary>
        /// Get a page without converting it to a display format.
        /// </summary>
        /// <param name="pageNumber">Page to retrieve</param>
        /// <returns>Non-display based document page</returns>
        public IDocumentPage GetDocumentPage(int pageNumber)
        {
            if (_printDevice == null)
            {
                throw new InvalidOperationException("The paginator was not initialized");
            }

            // Enforces forward-only paging, because the packing state cannot be rewound.
            if (pageNumber != _lastPageNumberRequest && pageNumber != (_lastPageNumberRequest + 1))
            {
                throw new InvalidOperationException("Page request is not in consecutive order.");
            }

            // A repeated request returns the cached page without advancing anything.
            if (pageNumber == _lastPageNumberRequest && _loadedDocumentPage != null)
            {
                return _loadedDocumentPage;
            }

            // For uncollated copies, the same page is served for consecutive page numbers. With 3
            // copies, _currentCopyNumber goes from 1 to 3, and the next request builds a new page
            // and resets it to 1.
            if (!_collateCopies && _numberOfCopies > 1 && _currentCopyNumber < _numberOfCopies && _loadedDocumentPage != null)
            {
                _currentCopyNumber++;
                _lastPageNumberRequest = pageNumber;
                ProgressValue += _loadedPageProgressIncrement;
                return _loadedDocumentPage;
            }

            _loadedPageProgressIncrement = 0;

            DocumentPaginatorPage documentPage;

            // A page held back behind a blank is served now as it is, without packing more items.
            if (_pendingPageBecauseOfDuplex != null)
            {
                documentPage = _pendingPageBecauseOfDuplex;
                _pendingPageBecauseOfDuplex = null;
            }
            else
            {
                // The item fetched ahead (the first one, or one that did not fit on the previous
                // page) is placed first. Its progress increment was already stored when it was fetched.
                IPrintableItem nextItem = _itemNotPaginated ?? GetNextPrintableItem(out _itemNotPaginatedProgressIncrement);
                // The first item sets the page size, orientation and paper, and the page takes on
                // its duplex option and group.
                PrintOptions printOptions = nextItem.GetVisualPrintOptions(_printDevice);
                documentPage = new DocumentPaginatorPage(new PrintOptions(new Rect(new Point(0, 0), printOptions.GetPageSize()), printOptions.IsLandscape, printOptions.PaperSize) { DuplexPrintOption = nextItem.DuplexPrintOption, DuplexGroupName = nextItem.DuplexGroupName });

                //ensure that the paper orientation, duplex print option, and page category (for separator pages) are compatible (set equal)
                Point location = new Point(0, 0);
                PageCategory pageCategory = nextItem.PageCategory;
                // The first item is always placed, even if it is taller than the page. After that,
                // with a usable height of 1046 and items 500 high, Y reaches 1000 after two items,
                // and 1000 + 500 is not less than 1046, so the third item starts the next page.
                do
                {
                    documentPage.AddPrintableItem(nextItem, location);
                    location.Y += printOptions.PrintSize.Height;

                    // Adds the progress of the item just placed, then fetches the next item and
                    // its own increment.
                    _loadedPageProgressIncrement += _itemNotPaginatedProgressIncrement;
                    nextItem = GetNextPrintableItem(out _itemNotPaginatedProgressIncrement);
                    if (nextItem == null)
                    {
                        break;
                    }
                    printOptions = nextItem.GetVisualPrintOptions(_printDevice);
                } while (location.Y + printOptions.PrintSize.Height < _pageHeight && documentPage.PrintOptions.IsLandscape == printOptions.IsLandscape && documentPage.PrintOptions.DuplexGroupName == nextItem.DuplexGroupName && pageCategory == nextItem.PageCategory && CanBeOnSamePageBasedOnDuplex(documentPage.PrintOptions, nextItem.DuplexPrintOption));
                // The item that broke the loop is kept for the next page; null means all items
                // have been placed.
                _itemNotPaginated = nextItem;
            }

            // The previous page's options are read before it is disposed, because AddBlankPage
            // compares them with the new page.
            PrintOptions previousPageOptions = _loadedDocumentPage == null ? null : _loadedDocumentPage.PrintOptions;
            if (_loadedDocumentPage != null)
            {
                _loadedDocumentPage.Dispose();
                _loadedDocumentPage = null;
            }

            // A blank is served first when duplex requires the new page to start on a new sheet,
            // or when a new collated copy set begins at this page while the page count is even.
            // The built page is parked, and the count grows by one for the blank.
            if ((previousPageOptions != null && AddBlankPage(previousPageOptions, documentPage.PrintOptions)) ||
                (_printDuplex != Duplex.NoDuplex && _currentSetFinishesAtPage == pageNumber && _pageCount % 2 == 0))
            {
                //Need to postpone printing of this page for another page
                _pendingPageBecauseOfDuplex = documentPage;
                _loadedDocumentPage = new DocumentPaginatorPage(documentPage.PrintOptions);
                // The blank page is a separator page with empty text, sized like the page it
                // delays.
                _loadedDocumentPage.AddPrintableItem(new PrintSeparatorPage("", "", FormAgencyLevel.Unknown), new Point(0, 0));

                _pageCount++;
                _lastPageNumberRequest = pageNumber;

                return _loadedDocumentPage;
            }

            _loadedDocumentPage = documentPage;
            _lastPageNumberRequest = pageNumber;
            // A freshly built page starts its uncollated copy count again at 1.
            _currentCopyNumber = 1;

            if (!_collateCopies && _numberOfCopies > 1 && _currentCopyNumber < _numberOfCopies)
            {
                // Counts the extra uncollated copies of this page ahead of time; 3 copies add 2
                // pages.
                _pageCount += _numberOfCopies - 1;
            }

            if (_itemNotPaginated != null)
            {
                _pageCount++;
            }
            else if (_printDuplex != Duplex.NoDuplex && _pageCount % 2 != 0 && _areTheCopiesHandledByPrinter )
            {
                //Need to add a blank page so that there is an equal number of pages if duplexing and the copies are handled by the printer
                _pendingPageBecauseOfDuplex = new DocumentPaginatorPage(documentPage.PrintOptions);
                _pageCount++;
            }
            else
            {
                // The count is final only once no item remains and no padding is pending.
                _isPageCountValid = true;
            }

            ProgressValue += _loadedPageProgressIncrement;

            return documentPage;
        }

        /// <summary>
        /// Convert a device independent document page into a display 
        /// sheet.
        /// </summary>
        /// <param name="documentPage">Document page to convert.</param>
        /// <returns>Display based document sheet.</returns>
        public DocumentPage ConvertDocumentPage(IDocumentPage documentPage)
        {
            // Uses the page size from the page's options, not the paginator's PageSize.
            System.Windows.Size pageSize = documentPage.PrintOptions.GetPageSize();

            Visual pageVisual;
            // A page with a single item uses that item's visual directly. Several items are
            // gathered in a ContainerVisual, each one drawn at the location stored with it.
            if (documentPage.Items.Count() == 1)
            {
                var first = documentPage.Items.First();
                pageVisual = first.Key.GetVisual(_printDevice, first.Value);
            }
            else
            {
                pageVisual = new ContainerVisual();
                foreach (var visual in documentPage.Items)
                {
                    ((ContainerVisual)pageVisual).Children.Add(visual.Key.GetVisual(_printDevice, visual.Value));
                }
            }

            // The bleed box and the content box both cover the whole page.
            return (_loadedPage = new DocumentPage(pageVisual, pageSize, new Rect(pageSize), new Rect(pageSize)));
        }

        /// <summary>
        /// Get the Print options for the specified page number
        /// </summary>
        /// <param name="pageNumber">Page number for which to return print options</param>
        /// <returns>PrintOptions for the given page</returns>
        public PrintOptions GetPagePrintOptions(int pageNumber)
        {
            // Only the page served last is still held, because earlier pages are disposed as
            // paging moves forward.
            if (pageNumber != _lastPageNumberRequest)
            {
                throw new InvalidOperationException("Cannot get the print options for a page that was not created or disposed!");
            }

            return _loadedDocumentPage.PrintOptions;
        }

        /// <summary>
        /// The desired size of the pages supplied by the paginator.
        /// </summary>
        public override Size PageSize
        {
            get
            {
                // Before initialization, the default print layout supplies the size.
                if (_printDevice != null)
                {
                    return _printDevice.GetPrintSize();
                }

                return PrintLayout.DefaultPrintLayout.GetPrintSize();
            }
            set { throw new NotSupportedException(); }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return this; }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // The range check uses the provisional count, which is always one past the last page
            // served, so the next page is allowed while items remain.
            if (!Range.Create(0, this.PageCount - 1).IsInRange(pageNumber))
            {
                throw new IndexOutOfRangeException("Request for Print Page that does not map to underlying set of sheets");
            }

            // Only one display page is kept alive at a time, so the previous visual page is
            // released before the next one is built.
            if (_loadedPage != null)
            {
                _loadedPage.Dispose();
                _loadedPage = null;
            }

            IDocumentPage doc = GetDocumentPage(pageNumber);

            return (_loadedPage = ConvertDocumentPage(doc));
        }

        public override string ToString()
        {
            // A title that is empty or only whitespace falls back to the base type name.
            if (!string.IsNullOrWhiteSpace(_printJobTitle))
            {
                return _printJobTitle;
            }
            return base.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _printDevice = null;
                _enumerator = null;
                _items = null;
                if (_itemsList != null)
                {
                    // Items that implement IClearable are cleared and items that implement
                    // IDisposable are disposed before the list is dropped.
                    _itemsList.OfType<IClearable>().ForEach(i => i.Clear());
                    _itemsList.OfType<IDisposable>().WhereNotNull().ForEach(i => i.Dispose());
                    _itemsList.Clear();
                    _itemsList = null;
                }
                if (_loadedDocumentPage != null)
                {
                    _loadedDocumentPage.Dispose();
                    _loadedDocumentPage = null;
                }
                if (_loadedPage != null)
                {
                    _loadedPage.Dispose();
                    _loadedPage = null;
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// An unset duplex option on the page takes on the next item's option, which changes the
        /// page's options. For example, an Unknown page that receives a DuplexRequired item becomes
        /// DuplexRequired, and later items must then match it.
        /// </summary>
        private bool CanBeOnSamePageBasedOnDuplex(PrintOptions printOptions, DuplexPrintOption nextItemDuplexOptions)
        {
            if (printOptions.DuplexPrintOption == nextItemDuplexOptions)
            {
                return true;
            }

            if (printOptions.DuplexPrintOption == DuplexPrintOption.Unknown)
            {
                printOptions.DuplexPrintOption = nextItemDuplexOptions;
                return true;
            }

            return false;
        }

        private bool AddBlankPage(PrintOptions previousPageOptions, PrintOptions nextPageOptions)
        {
            if (_printDuplex == Duplex.NoDuplex)
            {
                return false;
            }

            if (_printDuplex == Duplex.UseDuplexForAll)
            {
                // Under duplex for all pages, consecutive pages in the same group whose options
                // are each Unknown or DuplexRequired print on without a break; any other change
                // adds a blank when the page count is even.
                if ((previousPageOptions.DuplexPrintOption == DuplexPrintOption.Unknown || previousPageOptions.DuplexPrintOption == DuplexPrintOption.DuplexRequired) && (nextPageOptions.DuplexPrintOption == DuplexPrintOption.Unknown || nextPageOptions.DuplexPrintOption == DuplexPrintOption.DuplexRequired) && previousPageOptions.DuplexGroupName == nextPageOptions.DuplexGroupName)
                {
                    return false;
                }
                return (_pageCount % 2 == 0);
            }

            if (_printDuplex == Duplex.UseDuplexForRequired)
            {
                // Under duplex for required forms only, a break is skipped only when both pages
                // require duplex and share a group.
                if (previousPageOptions.DuplexPrintOption == DuplexPrintOption.DuplexRequired && nextPageOptions.DuplexPrintOption == DuplexPrintOption.DuplexRequired && previousPageOptions.DuplexGroupName == nextPageOptions.DuplexGroupName)
                {
                    return false;
                }
                return (_pageCount % 2 == 0);
            }

            return true;
        }

        /// <summary>
        /// Returns null once the flattened items of every pass are used up. progressIncrement
        /// counts the source items started during the call, including ones that flatten to nothing.
        /// </summary>
        private IPrintableItem GetNextPrintableItem(out int progressIncrement)
        {
            progressIncrement = 0;
            // Any flattened items still left in the current source item are used first.
            if ((_enumerator != null && _enumerator.MoveNext()))
            {
                return _enumerator.Current;
            }

            // With 3 items and 2 passes, indexes 0 through 5 map to items 0, 1, 2, 0, 1, 2. An
            // empty list skips the loop, so the modulo never divides by zero.
            while (_loadedItemIndex < _itemsList.Count * _iterationCounts)
            {
                // Index 3 in that example starts the second copy set, so the current page count is
                // recorded as that set's boundary.
                if (_loadedItemIndex > 0 && _loadedItemIndex % _itemsList.Count == 0)
                {
                    _currentSetFinishesAtPage = _pageCount;
                }
                _enumerator = _itemsList[_loadedItemIndex % _itemsList.Count].Flatten(_printDevice).GetEnumerator();
                _loadedItemIndex++; progressIncrement++;

                // A source item that flattens to nothing is skipped, and the loop moves on to the
                // next one.
                if (_enumerator.MoveNext())
                {
                    return _enumerator.Current;
                }
            }

            return null;
        }

        /// <summary>
        /// Duplex mode for the whole job: none, every page, or only forms that require it.
        /// </summary>
        private enum Duplex
        {
            NoDuplex = 0,
            UseDuplexForAll = 1,
            UseDuplexForRequired = 2
        }
    }
}
