/*
 * Pairs a bookmark with the page number and vertical offset where it sits; only the bookmark can
 * be replaced after construction, while the position stays fixed.
 */
namespace Sollavo.Runtime.Printing.Models
{
    public class BookmarkWithReference
    {
        public BookmarkWithReference(BookmarkData bookmarkData, int pageNo, double verticalOffset)
        {
            BookmarkData = bookmarkData;
            PageNo = pageNo;
            VerticalOffset = verticalOffset;
        }

        public BookmarkData BookmarkData { get; set; }

        public int PageNo { get; private set; }
        public double VerticalOffset { get; private set; }

    }
}
