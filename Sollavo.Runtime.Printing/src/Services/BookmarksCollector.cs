/*
 * Gathers bookmark entries page by page as a paginator reports each page, keeping them in call
 * order for later reading through Bookmarks.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Models;

    public class BookmarksCollector : IDocumentPageInfoCollector
    {      
        /// <summary>
        /// Grows by one entry per bookmarked item on each CollectInfo call and nothing removes
        /// entries, so collecting the same page twice stores it twice.
        /// </summary>
        private readonly List<BookmarkWithReference> _bookmarks;

        public IEnumerable<BookmarkWithReference> Bookmarks
        {
            get 
            {
                return _bookmarks;
            }
        }

        public BookmarksCollector()
        {
            _bookmarks = new List<BookmarkWithReference>();
        }

        public void CollectInfo(int pageNumber, IDocumentPage documentPage)
        {
            // Only items whose key carries bookmark data qualify; each is recorded with the given
            // page number and the Y position of its value.
            var bookmarkedItems = from item in documentPage.Items
                    where item.Key.BookmarkData != null
                    select item;

            foreach (var item in bookmarkedItems)
            {
                _bookmarks.Add(new BookmarkWithReference(item.Key.BookmarkData, pageNumber, item.Value.Y));
            }
        }
    }
}
