/*
 * Wraps a factory for paginated WPF content as a multi-page printable item. Each enumeration of
 * CreatePrintableItems asks the factory for a paginator built against the print layout. When the
 * landscape callback returns true, that layout is first wrapped in a PrintLayoutTransposed. It
 * then yields one PrintableVisual per page and copies this item's print settings onto each.
 * Rendered pages are kept in a list that Clear later disposes, so the owner should call Clear once
 * those visuals are done with.
 */
using System;
using System.Collections.Generic;
using System.Printing;
using System.Windows.Documents;
using Sollavo.Core;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Printing.Models
{
    public class PrintableDocumentSource : IMultiPagePrintableItem, IPrintableWatermarkSupport, IClearable
    {
        /// <summary>
        /// Called again on every enumeration with the layout in effect; a null result makes the
        /// enumeration yield nothing.
        /// </summary>
        private readonly Func<IPrintLayout, IDocumentPaginatorSource> _getDocumentSource;
        /// <summary>
        /// Optional; when null the item is treated as portrait.
        /// </summary>
        private readonly Func<bool> _isLandscape;
        /// <summary>
        /// Pages rendered by every enumeration so far, owned here until Clear disposes them;
        /// enumerating twice renders and stores the pages twice.
        /// </summary>
        private readonly List<DocumentPage> _pages;

        public PrintableDocumentSource(string itemName, PageCategory pageCategory, PrintGroupCategory groupCategory, 
            Func<IPrintLayout, IDocumentPaginatorSource> getDocumentSource, string nickname = "", Func<bool> isLandscape = null,
            FormAgencyLevel formAgencyLevel = default(FormAgencyLevel))
        {
            Name = itemName;
            Nickname = nickname;
            PageCategory = pageCategory;
            _getDocumentSource = getDocumentSource;
            _isLandscape = isLandscape;

            AgencyType = formAgencyLevel;
            // Watermark settings are copied onto each visual as it is yielded, so changing them
            // afterwards does not reach visuals already created.
            ShouldPrintWatermarks = false;
            GroupCategory = groupCategory;
            CustomWatermark = null;
            _pages = new List<DocumentPage>();
        }

        public BookmarkData BookmarkData { get; set; }
        public string DuplexGroupName { get; set; }
        public string Name { get; private set; }
        public string Nickname { get; private set; }
        public bool ShouldPrint { get; set; }
        public bool AutosizeUserCells { get; set; }
        public PageCategory PageCategory { get; private set; }
        public FormAgencyLevel AgencyType { get; private set; }
        public PrintGroupCategory GroupCategory { get; private set; }
        public DuplexPrintOption DuplexPrintOption { get; set; }
        public bool ShouldPrintWatermarks { get; set; }
        public LayedOutTextWatermark CustomWatermark { get; set; }

        public IEnumerable<IPrintableItem> CreatePrintableItems()
        {
            // Uses the default print layout rather than a device-specific one.
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }

        /// <summary>
        /// An iterator: nothing runs, not even the factory, until the result is enumerated.
        /// </summary>
        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            bool isLandscape = _isLandscape != null && _isLandscape();
            var layout = isLandscape
                ? new PrintLayoutTransposed(printLayout)
                : printLayout;

            var paginator = _getDocumentSource(layout);
            if (paginator == null)
            {
                yield break;
            }

            // Forces pagination to finish so PageCount covers the whole document before the loop
            // reads it.
            paginator.DocumentPaginator.ComputePageCount();
            for (int i = 0; i < paginator.DocumentPaginator.PageCount; i++)
            {
                var page = paginator.DocumentPaginator.GetPage(i);
                // Stops at the first missing page instead of skipping it, so no later pages are
                // yielded.
                if (page == null || page == DocumentPage.Missing)
                {
                    yield break;
                }

                // Each visual is named by appending the zero-based page index, so an item named
                // Bill yields Bill0, Bill1 and so on.
                yield return new PrintableVisual(Name + i, page.Visual, isLandscape, "", AgencyType)
                {
                    PageCategory = this.PageCategory, 
                    GroupCategory = GroupCategory,
                    ShouldPrintWatermarks = ShouldPrintWatermarks,
                    CustomWatermark = CustomWatermark,
                    ShouldPrint = ShouldPrint,
                    DuplexGroupName = DuplexGroupName,
                    AutosizeUserCells = AutosizeUserCells,
                    BookmarkData = BookmarkData
                };
                // This runs only when the consumer asks for the next item, after it has received
                // the visual.
                _pages.Add(page);
            }
        }

        public void Clear()
        {
            // Disposes the pages whose visuals were handed out in the yielded PrintableVisual
            // objects.
            _pages.ForEach(p => p.Dispose());
            _pages.Clear();
        }

        /// <summary>
        /// A document source is not a form, so it reports no form source, table or sheet.
        /// </summary>
        public FormSource FormSource { get { return Models.FormSource.NotApplicable; } }
        public string TableName => null;
        public string SheetName => null;
    }
}
