/*
 * Splits a list of sheet items into printed pages and keeps the result as `SheetPage` objects.
 * `ComputePageCount` first works out the printable cell range and the print-title header items. It
 * then builds a list of page cell ranges, each with an X and Y print scale, from the sheet's
 * manual row and column page breaks. Where breaks are absent on an axis, it measures item
 * positions against the viewport scaled by the print scale. `PaginateByPageBreaks` turns those
 * ranges into pages, setting `PageNo` and `PrintOffset` on the items and adding copied header
 * items to every page after the first. `GetPage` runs the computation on demand.
 */
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Core.Matrix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace Sollavo.Runtime.Presentation.Layout.Paginator
{
    public class SheetPaginator: IDisposable
    {
        /// <summary>
        /// Copied into a new list at construction; the geometric paginator and
        /// `PaginateByPageBreaks` set `PageNo` and `PrintOffset` on these items.
        /// </summary>
        private ICollection<ISheetItem> _items;
        /// <summary>
        /// Size of one printed page in sheet coordinates; it is the unit for page budgets and
        /// margins.
        /// </summary>
        private RectInt _viewPort;
        private ISheetLayout _sheetLayout;
        private readonly FormAgencyLevel _formLevel;
        /// <summary>
        /// Filled only by `ComputePageCount`; `PageCount` and `Pages` read it as it stands, so they
        /// show nothing until a computation has run.
        /// </summary>
        private List<ISheetPage> _pages;

        /// <summary>
        /// Set from the result of `PaginateByPageBreaks`; `GetPage` recomputes while it is false.
        /// </summary>
        public bool IsPagesCountValid { get; private set; }
        public int PageCount
        {
            get { return _pages.Count(); }
        }

        public IEnumerable<ISheetPage> Pages
        {
            get { return _pages; }
        }

        public SheetPaginator(IEnumerable<ISheetItem> elements, RectInt viewPort, ISheetLayout sheetLayout, FormAgencyLevel formLevel)
        {
            _items = elements.ToList();
            _viewPort = viewPort;
            _sheetLayout = sheetLayout;
            _formLevel = formLevel;

            _pages = new List<ISheetPage>();
            IsPagesCountValid = false;
        }

        /// <summary>
        /// Rebuilds `_pages` from scratch and returns whether pagination finished; an empty item
        /// list yields one blank page numbered with scales of 1.
        /// </summary>
        public bool ComputePageCount()
        {
            _pages.Clear();
            IsPagesCountValid = false;
            if (_items.IsEmpty())
            {
                _pages.Add(new SheetPage(Enumerable.Empty<ISheetItem>(), 1, 1));
                return true;
            }

            // Only the first print area drives titles and scaling, even when the sheet defines
            // several.
            ISheetPrintArea printArea = null;
            if (_sheetLayout != null && _sheetLayout.Sheet != null && _sheetLayout.Sheet.PrintAreas != null)
            {
                printArea = _sheetLayout.Sheet.PrintAreas.Items.FirstOrDefault();
            }

            MatrixRange printableArea = GetPrintableArea(_sheetLayout);

            // Item1 holds the items of the first print-title range and Item2 those of the second,
            // both clipped to the printable area.
            Tuple<ICollection<ISheetItem>, ICollection<ISheetItem>> headerItems = GetHeaderItems(printArea, printableArea, _items);

            // Width comes from the Item1 titles and height from the Item2 titles; pages after the
            // first band on an axis reserve this space.
            Size headerSize = new Size(GetWidth(headerItems.Item1), GetHeight(headerItems.Item2));

            bool rowsMissing;
            bool columnsMissing;
            List<Tuple<MatrixRange, double, double>> pageRanges = GetPageRanges(_sheetLayout, printableArea, headerSize, out rowsMissing, out columnsMissing);

            // Manual breaks give no ranges, or cover only one axis, so item geometry is measured
            // to supply the missing axis.
            if (pageRanges == null || rowsMissing || columnsMissing)
            {
                // Extent from the sheet origin to the furthest right and bottom item edges, used
                // to pick a fit-to-page scale.
                Size printSize = new Size(_items.Select(i => i.Location.Right).DefaultIfEmpty().Max(), _items.Select(i => i.Location.Bottom).DefaultIfEmpty().Max());
                var scale = GetPrintScale(printSize);
                List<Tuple<MatrixRange, double, double>> secondPageRanges = GetPageRanges(_sheetLayout, printableArea, _items, _viewPort, headerSize, scale.Item1, scale.Item2);

                if (pageRanges == null)
                {
                    pageRanges = secondPageRanges;
                }
                else
                {
                    // Row bands come from whichever source has real row breaks, and column bands
                    // likewise from whichever has column breaks.
                    var rowRanges = rowsMissing ? GetRowRanges(secondPageRanges) : GetRowRanges(pageRanges);
                    var columnRanges = columnsMissing ? GetColumnRanges(secondPageRanges) : GetColumnRanges(pageRanges);
                    // Cross product in row-major order: each row band is paired with every column
                    // band, taking X scale from the column band and Y scale from the row band.
                    pageRanges = (from row in rowRanges
                                  from column in columnRanges
                                  let row1 = row.Item1.Cell1.Row
                                  let column1 = column.Item1.Cell1.Column
                                  let row2 = row.Item1.Cell2.Row
                                  let column2 = column.Item1.Cell2.Column
                                  let scaleX = column.Item2
                                  let scaleY = row.Item3
                                  select new Tuple<MatrixRange, double, double>(new MatrixRange(row1, column1, row2, column2), scaleX, scaleY))
                        .ToList();
                }
            }

            return IsPagesCountValid = PaginateByPageBreaks(pageRanges, _items, _viewPort, headerItems);
        }

        /// <summary>
        /// Zero-based page lookup that computes pages first if they are not yet valid; an index
        /// outside the pages throws.
        /// </summary>
        public ISheetPage GetPage(int page)
        {
            if (!IsPagesCountValid)
            {
                ComputePageCount();
            }

            if (page < 0 || page >= _pages.Count())
            {
                throw new IndexOutOfRangeException("Request for a page that does not map to underlying set of pages");
            }

            return _pages[page];
        }

        /// <summary>
        /// Returns the X and Y scale factors for content of the given size, based on the first
        /// print area's page limits and options.
        /// </summary>
        private Tuple<double, double> GetPrintScale(Size printSize)
        {
           ISheetPrintArea printArea = null;
            if (_sheetLayout != null && _sheetLayout.Sheet != null && _sheetLayout.Sheet.PrintAreas != null)
            {
                printArea = _sheetLayout.Sheet.PrintAreas.Items.FirstOrDefault();
            }

            PageCategory pageCategory = PageCategoryResolver.GetPageCategory(printArea);

            // Without a print area the limit is one page in each direction.
            int printAreaPagesTall = printArea == null ? 1 : printArea.PagesTall;
            int printAreaPagesWide = printArea == null ? 1 : printArea.PagesWide;

            if ((_formLevel == FormAgencyLevel.State || _formLevel == FormAgencyLevel.Federal) &&
                (pageCategory == PageCategory.Worksheet ||
                 pageCategory == PageCategory.Statement ||
                 pageCategory == PageCategory.Report))
            {
                //Allow forms to be tall but never wide.
                printAreaPagesTall = 999;
            }
            else if (pageCategory == PageCategory.Report)
            {
                //Allow reports to be printed tall or wide.
                printAreaPagesWide = printAreaPagesTall = 99;
            }

            // Fit-to-pages shrinks only an axis whose content exceeds the allowed page count times
            // the viewport size; otherwise the print area's percentage scale, or 1, applies.
            bool fitPagesChecked = printArea != null && (printArea.Options & PrintAreaOptions.FitPages) != 0;
            double printHeight = printSize.Height;
            double printWidth = printSize.Width;
            int maxPrintHeight = _viewPort.Height * printAreaPagesTall;
            int maxPrintWidth = _viewPort.Width * printAreaPagesWide;

            // E.g. viewport width 800, one page wide, content 1000 wide, fit on: 800/1000 - 0.01 =
            // 0.79. With fit off and `PrintScale` 75, the result is 0.75.
            double printScaleX = fitPagesChecked && printWidth > maxPrintWidth ? maxPrintWidth / printWidth - 0.01 : printArea != null ? (double)printArea.PrintScale / 100 : 1;
            double printScaleY = fitPagesChecked && printHeight > maxPrintHeight ? maxPrintHeight / printHeight - 0.01 : printArea != null ? (double)printArea.PrintScale / 100 : 1;

            return new Tuple<double, double>(printScaleX, printScaleY);
        }

        /// <summary>
        /// Keeps the first range seen for each distinct start and end row pair, in input order. For
        /// ranges laid out row by row this gives one entry per row band, carrying that band's first
        /// scales.
        /// </summary>
        private IEnumerable<Tuple<MatrixRange, double, double>> GetRowRanges(IEnumerable<Tuple<MatrixRange, double, double>> ranges)
        {
            List<Tuple<MatrixRange, double, double>> result = new List<Tuple<MatrixRange, double, double>>();
            foreach (var range in ranges)
            {
                // Ignore ranges spanning the same rows.
                if (result.FirstOrDefault(r => r.Item1.Cell1.Row == range.Item1.Cell1.Row && r.Item1.Cell2.Row == range.Item1.Cell2.Row) == null)
                {
                    result.Add(range);
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the first range seen for each distinct start and end column pair, giving one entry
        /// per column band.
        /// </summary>
        private IEnumerable<Tuple<MatrixRange, double, double>> GetColumnRanges(IEnumerable<Tuple<MatrixRange, double, double>> ranges)
        {
            List<Tuple<MatrixRange, double, double>> result = new List<Tuple<MatrixRange, double, double>>();
            foreach (var range in ranges)
            {
                // Ignore ranges spanning the same columns.
                if (result.FirstOrDefault(r => r.Item1.Cell1.Column == range.Item1.Cell1.Column && r.Item1.Cell2.Column == range.Item1.Cell2.Column) == null)
                {
                    result.Add(range);
                }
            }

            return result;
        }

        /// <summary>
        /// Parses `PrintTitles` into two cell ranges, in the form of the sample below; any other
        /// shape returns null.
        /// </summary>
        private static Tuple<MatrixRange, MatrixRange> GetHeaderRange(ISheetPrintArea printArea)
        {
            //            $'Sample 1'!$A$1:$A$5,$'Sample 1'!$C$5:$IV$6
            if (printArea == null || string.IsNullOrWhiteSpace(printArea.PrintTitles))
            {
                return null;
            }
            // Splits only on commas followed by an even number of single quotes, so commas inside
            // a quoted sheet name do not split.
            string[] areaRange = Regex.Split(printArea.PrintTitles, ",(?=(?:[^']*'[^']*')*[^']*$)", RegexOptions.None, Constants.RegexTimeout);
            // No split point found, bail
            if (areaRange.Length != 2)
            {
                return null;
            }

            // Everything after the `!` is the cell range; without a `!`, `IndexOf` returns -1 and
            // the whole part is used.
            int leftBracketIndex = areaRange[0].IndexOf('!');
            string[] rangeStrings = areaRange[0].Substring(leftBracketIndex + 1).Split(':');
            if (rangeStrings.Length != 2)
            {
                return null;
            }

            MatrixPos cell1;
            if (!MatrixPos.TryParse(rangeStrings[0], out cell1))
            {
                return null;
            }
            MatrixPos cell2;
            if (!MatrixPos.TryParse(rangeStrings[1], out cell2))
            {
                return null;
            }

            leftBracketIndex = areaRange[1].IndexOf('!');
            rangeStrings = areaRange[1].Substring(leftBracketIndex + 1).Split(':');
            if (rangeStrings.Length != 2)
            {
                return null;
            }

            MatrixPos cell3;
            if (!MatrixPos.TryParse(rangeStrings[0], out cell3))
            {
                return null;
            }
            MatrixPos cell4;
            if (!MatrixPos.TryParse(rangeStrings[1], out cell4))
            {
                return null;
            }

            return new Tuple<MatrixRange, MatrixRange>(new MatrixRange(cell1, cell2), new MatrixRange(cell3, cell4));
        }

        /// <summary>
        /// Returns no header items when there are no parseable titles; otherwise it returns the
        /// items whose cell lies inside each title range clipped to the printable area.
        /// </summary>
        private static Tuple<ICollection<ISheetItem>, ICollection<ISheetItem>> GetHeaderItems(ISheetPrintArea printArea, MatrixRange printAreaRange, ICollection<ISheetItem> sheetItems)
        {
            Tuple<MatrixRange, MatrixRange> headerRange = GetHeaderRange(printArea);
            if (headerRange == null)
            {
                return new Tuple<ICollection<ISheetItem>, ICollection<ISheetItem>>(Enumerable.Empty<ISheetItem>().ToList(), Enumerable.Empty<ISheetItem>().ToList());
            }

            MatrixRange printableVerticalHeaderRange = printAreaRange.Intersection(headerRange.Item1);
            MatrixRange printableHorizontalHeaderRange = printAreaRange.Intersection(headerRange.Item2);
            var verticalItems = sheetItems.Where(item => printableVerticalHeaderRange.Contains(item.MatrixPosition)).ToList();
            var horizontalItems = sheetItems.Where(item => printableHorizontalHeaderRange.Contains(item.MatrixPosition)).ToList();
            return new Tuple<ICollection<ISheetItem>, ICollection<ISheetItem>>(verticalItems, horizontalItems);
        }

        /// <summary>
        /// Gives the header items for one page: `PageNo` is set on the objects `ShallowCopy`
        /// returns. Page 0 and an empty list get nothing, because the first page already shows the
        /// titles in place.
        /// </summary>
        private static IEnumerable<ISheetItem> CloneHeaderItems(ICollection<ISheetItem> headerItems, int pageNo)
        {
            if (headerItems.Count > 0 && pageNo > 0)
            {
                List<ISheetItem> items = headerItems.Select(h => h.ShallowCopy()).ToList();
                items.ForEach(i => i.PageNo = pageNo);
                return items;
            }

            return Enumerable.Empty<ISheetItem>();
        }

        /// <summary>
        /// Vertical span from the smallest `Top` to the largest `Bottom`, e.g. tops 10 and 40 with
        /// bottoms 30 and 70 give 60. Null or empty gives 0.
        /// </summary>
        private static double GetHeight(ICollection<ISheetItem> items)
        {
            if (items == null)
            {
                return 0d;
            }

            if (items.IsEmpty())
            {
                return 0d;
            }

            double minY = items.Min(h => h.Location.Top);
            double maxY = items.Max(h => h.Location.Bottom);
            return maxY - minY;
        }

        /// <summary>
        /// Horizontal span from the smallest `Left` to the largest `Right`; null or empty gives 0.
        /// </summary>
        private static double GetWidth(ICollection<ISheetItem> items)
        {
            if (items == null)
            {
                return 0d;
            }

            if (items.IsEmpty())
            {
                return 0d;
            }

            double minX = items.Min(h => h.Location.Left);
            double maxX = items.Max(h => h.Location.Right);
            return maxX - minX;
        }

        /// <summary>
        /// Defaults to cell (1,1) through the sheet limit. When print areas exist, it uses the
        /// smallest expanded `Cell1` and the largest expanded `Cell2` in `MatrixPos` ordering.
        /// </summary>
        private static MatrixRange GetPrintableArea(ISheetLayout sheetLayout)
        {
            MatrixPos cell1 = new MatrixPos(1, 1);
            MatrixPos cell2 = sheetLayout.Sheet.SheetLimit.Cell2;
            if (sheetLayout.Sheet.PrintAreas.Items.Any()) // If we have a print areas, compute bounding box of all print areas
            {
                List<MatrixRange> printAreaRanges = sheetLayout.Sheet.PrintAreas.Items.Select(i => sheetLayout.ExpandPrintArea(i.PrintArea)).ToList();
                cell1 = printAreaRanges.Min(a => a.Cell1);
                cell2 = printAreaRanges.Max(a => a.Cell2);
            }

            return new MatrixRange(cell1, cell2);
        }

        /// <summary>
        /// Builds page ranges from manual page breaks. The out flags stay true whenever null is
        /// returned, so the caller falls back on both axes.
        /// </summary>
        private List<Tuple<MatrixRange, double, double>> GetPageRanges(ISheetLayout sheetLayout, MatrixRange printArea, Size headerSize, out bool rowsMissing, out bool columnsMissing)
        {
            rowsMissing = true;
            columnsMissing = true;
            if (sheetLayout == null || sheetLayout.Sheet == null)
            {
                return null;
            }

            // Each break value is the first row or column of a new band, so a band ends one before
            // it.
            List<int> rowBreaks = sheetLayout.Sheet.RowPageBreaks.ToList();
            List<int> columnBreaks = sheetLayout.Sheet.ColPageBreaks.ToList();
            if (rowBreaks.Count == 0 && columnBreaks.Count == 0)
            {
                return null;
            }

            var result = new List<Tuple<MatrixRange, double, double>>();
            MatrixPos start = printArea.Cell1;
            MatrixPos end = printArea.Cell2;
            // The loop runs one more time than there are breaks so the band after the last break
            // reaches the print area end. E.g. print rows 1-30 with row breaks 11 and 21 give
            // bands 1-10, 11-20 and 21-30.
            for (int row = 0; row <= rowBreaks.Count; ++row)
            {
                //last iteration.
                int bottom = row == rowBreaks.Count ? end.Row : Math.Min(end.Row, rowBreaks[row] - 1);
                // A band that ends above its start row adds no page. This happens when
                // breaks fall before the print area or are repeated.
                if (bottom < start.Row)
                {
                    continue;
                }

                for (int column = 0; column <= columnBreaks.Count; ++column)
                {
                    //last iteration.
                    int right = column == columnBreaks.Count ? end.Column : Math.Min(end.Column, columnBreaks[column] - 1);
                    if (right < start.Column)
                    {
                        continue;
                    }

                    MatrixRange range = new MatrixRange(start, new MatrixPos(bottom, right));
                    List<ISheetItem> itemsInRange = _items.Where(i => range.Contains(i.MatrixPosition)).ToList();
                    // Bands after the first on each axis add the header size, since repeated
                    // titles will be drawn there; the scale is then computed per page.
                    var pageSize = new Size(GetWidth(itemsInRange) + (column == 0 ? 0d : headerSize.Width),
                                            GetHeight(itemsInRange) + (row == 0 ? 0d : headerSize.Height));

                    var scale = GetPrintScale(pageSize);
                    result.Add(new Tuple<MatrixRange, double, double>(range, scale.Item1, scale.Item2));
                    //last iteration, we are done processing cells in this row
                    if (right == end.Column)
                    {
                        break;
                    }

                    // The next column band starts after this one. Once a row is done, the column
                    // start is reset to the print area's first column for the next row.
                    start = new MatrixPos(start.Row, right + 1);
                }

                // The next row band starts below this one and at the print area's first column.
                start = new MatrixPos(bottom + 1, printArea.Cell1.Column);
            }

            // Set only after ranges were built, so the caller can tell which axis had breaks.
            rowsMissing = rowBreaks.Count == 0;
            columnsMissing = columnBreaks.Count == 0;
            return result;
        }

        /// <summary>
        /// Builds page ranges from item geometry: cells are added to a page until an item's edge
        /// passes the current right or bottom margin scaled by the print scale.
        /// </summary>
        private static List<Tuple<MatrixRange, double, double>> GetPageRanges(ISheetLayout sheetLayout, MatrixRange printArea, IEnumerable<ISheetItem> items, RectInt viewPort, Size headerSize, double printScaleX, double printScaleY)
        {
            if (sheetLayout == null || sheetLayout.Sheet == null)
            {
                return null;
            }

            List<Tuple<MatrixRange, double, double>> result = new List<Tuple<MatrixRange, double, double>>();
            int pageNumber = 0;
            double bottomMargin = viewPort.Height;
            double rightMargin = viewPort.Width;
            MatrixPos start = printArea.Cell1;
            MatrixPos end = printArea.Cell2;
            MatrixRange printAreaRange = new MatrixRange(start, end);

            List<ISheetItem> theItems = items.Where(i => printAreaRange.Contains(i.MatrixPosition)).ToList();
            // -1 marks an item not yet placed on a page; the loop runs until every item in the
            // print area has a page.
            theItems.ForEach(i => i.PageNo = -1);

            while (theItems.LastOrDefault(i => i.PageNo == -1) != null)
            {
                Point headerOffset = new Point(0, 0);
                // Pages that do not start at the print area's first row or column leave room for
                // the title height or width.
                if (start.Row != printArea.Cell1.Row)
                {
                    headerOffset.Y = headerSize.Height;
                }

                if (start.Column != printArea.Cell1.Column)
                {
                    headerOffset.X = headerSize.Width;
                }

                // An unplaced item whose bottom, plus header offset, is past `bottomMargin /
                // printScaleY` overflows the page. E.g. height 1000 at scale 0.8 allows bottoms up
                // to 1250. The topmost such item sets the break row.
                List<ISheetItem> pageItemsBelowBottomMargin = theItems
                    .Where(i => i.PageNo == -1 && i.Location.BottomRight.Y + headerOffset.Y > (bottomMargin / printScaleY))
                    .OrderBy(i => i.Location.TopLeft.Y)
                    .ToList();
                // The leftmost unplaced item past the right margin sets the break column.
                ISheetItem itemBelowBottomMargin = theItems.Where(i => i.PageNo == -1 && i.Location.BottomRight.X + headerOffset.X > (rightMargin / printScaleX))
                    .OrderBy(i => i.Location.TopLeft.X)
                    .ToList().FirstOrDefault();

                ISheetItem itemOfInterest = pageItemsBelowBottomMargin.FirstOrDefault();
                int row = 1;
                int column = 1;
                int bottom = end.Row;
                int right = end.Column;
                // A page ends one column before the overflowing item, and one row before the
                // overflowing row, clamped at 1. With no overflow it runs to the print area end.
                if (itemBelowBottomMargin != null)
                {
                    column = itemBelowBottomMargin.MatrixPosition.Column;
                    right = column > 1 ? column - 1 : 1;
                }

                if (itemOfInterest != null)
                {
                    row = itemOfInterest.MatrixPosition.Row;
                    bottom = row > 1 ? row - 1 : 1;
                }

                MatrixRange pageRange = new MatrixRange(start.Row, start.Column, bottom, right);
                result.Add(new Tuple<MatrixRange, double, double>(pageRange, printScaleX, printScaleY));
                List<ISheetItem> itemsInPage = theItems.Where(i => i.PageNo == -1 && pageRange.Contains(i.MatrixPosition)).ToList();
                // When no unplaced item falls in the new range, the loop would make no progress,
                // so the result becomes one range from (1,1) and ends.
                if (!itemsInPage.Any())
                {
                    //Page[s] with only headers on it.
                    result.Clear();
                    MatrixRange matrixRange = new MatrixRange(1, 1, bottom, right);
                    result.Add(new Tuple<MatrixRange, double, double>(matrixRange, printScaleX, printScaleY));
                    return result;
                }

                // A horizontal overflow continues in the same row band at the overflowing column;
                // otherwise the next page starts at the break row and the first print column.
                if (itemBelowBottomMargin != null)
                {
                    start = new MatrixPos(start.Row, column);
                }
                else
                {
                    start = new MatrixPos(row, printArea.Cell1.Column);
                }

                itemsInPage.ForEach(i => i.PageNo = pageNumber);
                pageNumber++;
                // Margins move one viewport beyond the screen edge of the page's last cell. After
                // a row band finishes, the right margin resets to one viewport width.
                if (itemBelowBottomMargin != null)
                {
                    rightMargin = sheetLayout.MatrixPosToScreenLocation(pageRange.Cell2).Left + sheetLayout.MatrixPosToScreenLocation(pageRange.Cell2).Width + viewPort.Width;
                }
                else
                {
                    rightMargin = viewPort.Width;
                    bottomMargin = sheetLayout.MatrixPosToScreenLocation(pageRange.Cell2).Top + sheetLayout.MatrixPosToScreenLocation(pageRange.Cell2).Height + viewPort.Height;
                }
            }

            return result;
        }

        /// <summary>
        /// Requires a non-empty `pageRanges`, since it takes the first range. Ranges holding no
        /// items are skipped and do not use up a page number.
        /// </summary>
        private bool PaginateByPageBreaks(List<Tuple<MatrixRange, double, double>> pageRanges, ICollection<ISheetItem> itemsToPaginate, RectInt viewPort, Tuple<ICollection<ISheetItem>, ICollection<ISheetItem>> headerItems)
        {
            double pageOffsetX = 0;
            double pageOffsetY = 0;
            int pageNo = 0;
            MatrixRange previousRange = pageRanges.First().Item1;

            double vHeaderWidth = GetWidth(headerItems.Item1);
            double hHeaderHeight = GetHeight(headerItems.Item2);

            // Smallest left and top of the two title groups, used to pull copied titles to the
            // page's top and left edges.
            double minVHeaderLeft = headerItems.Item1.IsEmpty() ? 0 : headerItems.Item1.Min(h => h.Location.X);
            double minHHeaderTop = headerItems.Item2.IsEmpty() ? 0 : headerItems.Item2.Min(h => h.Location.Y);
            // Items in both title groups, the corner where title rows and columns meet; they are
            // copied only when a page gets both kinds of titles.
            IEnumerable<ISheetItem> ADBItems = headerItems.Item1.Where(h => headerItems.Item2.Contains(h));
            foreach (Tuple<MatrixRange, double, double> rangeTuple in pageRanges)
            {
                MatrixRange pageRange = rangeTuple.Item1;
                Point headerOffset = new Point(0, 0);
                List<ISheetItem> headersForPage = null;
                List<ISheetItem> itemsOnPage = itemsToPaginate.Where(item => pageRange.Contains(item.MatrixPosition)).ToList();
                if (itemsOnPage.Count != 0)
                {
                    if (pageNo != 0)
                    {
                        // Item2 titles whose column falls in this page's columns and that are not
                        // already on the page; if any exist, page content moves down by the title
                        // height.
                        List<ISheetItem> verticalHeaders = headerItems.Item2.Where(i => i.MatrixPosition.Column >= pageRange.Cell1.Column &&
                        i.MatrixPosition.Column <= pageRange.Cell2.Column && !itemsOnPage.Contains(i)).ToList();
                        if (verticalHeaders.Any())
                        {
                            headerOffset.Y = hHeaderHeight;
                        }

                        // Item1 titles whose row falls in this page's rows and are not already on
                        // the page; if any exist, content moves right by the title width.
                        List<ISheetItem> horizontalHeaders = headerItems.Item1.Where(i => i.MatrixPosition.Row >= pageRange.Cell1.Row &&
                        i.MatrixPosition.Row <= pageRange.Cell2.Row && !itemsOnPage.Contains(i)).ToList();
                        if (horizontalHeaders.Any())
                        {
                            headerOffset.X = vHeaderWidth;
                        }

                        // A page that starts right after the previous page's last column shifts
                        // left by its leftmost item. One that starts right after the previous last
                        // row resets X and shifts up by its topmost item. Any other step keeps the
                        // previous offsets.
                        if (previousRange.Cell2.Column + 1 == pageRange.Cell1.Column)
                        {
                            pageOffsetX = itemsOnPage.Count != 0 ? itemsOnPage.Min(i => i.Location.TopLeft.X) : viewPort.Width;
                        }
                        else if (previousRange.Cell2.Row + 1 == pageRange.Cell1.Row)
                        {
                            pageOffsetX = 0;
                            pageOffsetY = itemsOnPage.Count != 0 ? itemsOnPage.Min(i => i.Location.TopLeft.Y) : viewPort.Height;
                        }

                        IEnumerable<ISheetItem> cloneVerticalHeaders = CloneHeaderItems(verticalHeaders.ToList(), pageNo);
                        if (!cloneVerticalHeaders.IsEmpty())
                        {
                            // Copied titles follow the page's horizontal shift and are moved up to
                            // the top edge.
                            cloneVerticalHeaders.ForEach(h => h.PrintOffset = new Point(-pageOffsetX + headerOffset.X, -minHHeaderTop));
                        }

                        IEnumerable<ISheetItem> cloneHorizontalHeaders = CloneHeaderItems(horizontalHeaders.ToList(), pageNo);
                        if (!cloneHorizontalHeaders.IsEmpty())
                        {
                            // Copied side titles are moved to the left edge and follow the page's
                            // vertical shift.
                            cloneHorizontalHeaders.ForEach(h => h.PrintOffset = new Point(-minVHeaderLeft, -pageOffsetY + headerOffset.Y));
                        }
                        IEnumerable<ISheetItem> adbHeaders = !cloneVerticalHeaders.IsEmpty() && !cloneHorizontalHeaders.IsEmpty()
                                ? CloneHeaderItems(ADBItems.ToList(), pageNo)
                                : Enumerable.Empty<ISheetItem>();

                        headersForPage = cloneVerticalHeaders.Concat(cloneHorizontalHeaders).Concat(adbHeaders).
                            ToList();
                    }

                    itemsOnPage.ForEach(i =>
                        {
                            // E.g. page offset X 800 and title width 120 give an offset of -680,
                            // so an item at X 800 ends up at 120.
                            i.PrintOffset = new Point(-pageOffsetX + headerOffset.X, -pageOffsetY + headerOffset.Y);
                            i.PageNo = pageNo;
                        });

                    if (headersForPage != null)
                    {
                        itemsOnPage = itemsOnPage.Concat(headersForPage).ToList();
                    }

                    // Page scales come from the range tuple: Item2 is the X scale and Item3 the Y
                    // scale.
                    _pages.Add(new SheetPage(itemsOnPage, rangeTuple.Item2, rangeTuple.Item3));
                    pageNo++;
                    previousRange = pageRange;
                }
            }

            return true;
        }

        /// <summary>
        /// Drops all references and clears the pages; members that read `_pages` or `_items` cannot
        /// be used afterwards.
        /// </summary>
        public void Dispose()
        {
            _sheetLayout = null;
            if (_pages != null)
            {
                _pages.Clear();
                _pages = null;
            }
            _items = null;
        }
    }
}
