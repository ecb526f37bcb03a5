/*
 * Presents a run of consecutive pages from an inner paginator, starting at a fixed page, as a
 * DocumentPaginator whose length is found while pages are fetched. Each GetPage passes the page's
 * items to the info collector and then looks ahead. The run continues while the next page holds
 * any item that can't be rendered directly. It ends at the first page whose items all can, or at
 * the end of the inner document.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    public class ConsecutiveNonRenderingPaginatorProxy : DocumentPaginator, IDocumentPaginatorSource
    {
        private readonly IDocumentPaginator _inner;
        private readonly int _firstPageNumber;
        private readonly IDocumentPageInfoCollector _pageInfoCollector;
        private bool _isPageCountValid;
        private int _pageCount;

        public ConsecutiveNonRenderingPaginatorProxy(IDocumentPaginator paginator, int firstPageNumber, IDocumentPageInfoCollector pageInfoCollector)
        {
            _inner = paginator;
            _isPageCountValid = false;
            // Starts at one so a caller asks for the first page; PageCount stays provisional until
            // IsPageCountValid turns true.
            _pageCount = 1;
            _firstPageNumber = firstPageNumber;
            _pageInfoCollector = pageInfoCollector;
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Local index 0 maps to inner page _firstPageNumber; for example, first page 4 and
            // pageNumber 2 read inner page 6.
            var actualPageNumber = _firstPageNumber + pageNumber;
            _pageInfoCollector.CollectInfo(actualPageNumber, _inner.GetDocumentPage(actualPageNumber));
            var page = _inner.DocumentPaginator.GetPage(actualPageNumber);

            if (actualPageNumber + 1 < _inner.PageCount)
            {
                var globalPage = _inner.GetDocumentPage(actualPageNumber + 1);

                // One more page is offered while the next page still has an item without direct
                // rendering; All is true on an empty item list, so an empty next page ends the
                // run.
                if (!globalPage.Items.All(i => i.Key.SupportsDirectRendering))
                {
                    _pageCount++;
                }
                else
                {
                    _isPageCountValid = true;
                    _pageCount = pageNumber + 1;
                }
            }
            else
            {
                _isPageCountValid = true;
                _pageCount = pageNumber + 1;
            }

            return page;
        }

        public override bool IsPageCountValid
        {
            get { return _isPageCountValid; }
        }

        public override int PageCount
        {
            get { return _pageCount; }
        }

        public override Size PageSize
        {
            get
            {
                return _inner.DocumentPaginator.PageSize;
            }
            set
            {
                _inner.DocumentPaginator.PageSize = value;
            }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return this; }
        }

        public DocumentPaginator DocumentPaginator
        {
            get { return this; }
        }
    }
}
