/*
 * Turns a DataTable into a series of printable page visuals, tiling it across pages both by
 * columns and by rows. CreatePrintableItems must run first: it fixes the page size, margins and
 * available area that every layout step reads. PaginateTable then builds one element per cell
 * through the cell callback and measures them all once in a temporary grid. It splits the columns
 * into page-wide slices, shrinking everything by one scale factor when a page limit is set, and
 * then walks the rows in bands that fit the page height. Each band emits one bordered grid per
 * column slice, and each grid is wrapped as a PrintableVisual named with its page number.
 */
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Presentation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace Sollavo.Runtime.Printing.Models
{
    /// <summary>
    /// Carries the print metadata that is copied onto every generated page, along with the table
    /// layout options.
    /// </summary>
    public class MultiPagePrintableReport : IMultiPagePrintableItem,IIsFormSource, IPrintableWatermarkSupport
    {
        /// <summary>
        /// Page padding built from the horizontal and vertical margins, and set together with
        /// _pageSize each time CreatePrintableItems runs.
        /// </summary>
        private Thickness _margin;
        private Size _pageSize;
        private readonly double _hMargin;
        private readonly double _vMargin;
        /// <summary>
        /// Width of the page minus its left and right margins, against which column slices and the
        /// stretched grid width are measured.
        /// </summary>
        private double _availableWidth;
        /// <summary>
        /// Height of the page minus its top and bottom margins, against which each row band is
        /// filled.
        /// </summary>
        private double _availableHeight;
        private readonly DataTable _dataTable;
        /// <summary>
        /// Maximum number of column slices wanted; null means columns are laid out at full size
        /// with no page limit.
        /// </summary>
        private readonly int? _limitPages;
        /// <summary>
        /// Called with the zero-based row index, column index and cell value, and returns the
        /// element that shows that cell.
        /// </summary>
        private readonly Func<int, int, object, FrameworkElement> _cellGeneratorCallback;
        private readonly ResourceDictionary _resouceDictionary;
        private MultiPagePrintableReportFontStyle _headerStyle;
        private MultiPagePrintableReportFontStyle _contentStyle;
        private MultiPagePrintableReportFontStyle _titleStyle;

        public BookmarkData BookmarkData { get; set; }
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

        public string DuplexGroupName { get; set; }

        public MultiPagePrintableReportFontStyle TitleStyle
        {
            get { return _titleStyle; }
            set { _titleStyle = value; }
        }

        public MultiPagePrintableReportFontStyle HeaderStyle
        {
            get { return _headerStyle; }
            set { _headerStyle = value; }
        }

        public MultiPagePrintableReportFontStyle ContentStyle
        {
            get { return _contentStyle; }
            set { _contentStyle = value; }
        }

        /// <summary>
        /// Half of each spacing goes on every side of a cell, so neighbouring cells end up a full
        /// spacing apart (10 gives 5 + 5).
        /// </summary>
        public double HorizontalSpacing { get; set; }
        public double VerticalSpacing { get; set; }
        public bool AddHeaderBottomLine { get; set; }
        public bool ShowHeadersOnEachSetOfPages { get; set; }
        public bool HideHeaders { get; set; }
        public bool ShowTitleOnEachSetOfPages { get; set; }
        public bool HideTitle { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Stretch makes each page grid fill the available width, with columns shared in proportion
        /// to their measured widths; any other value keeps the measured widths in pixels.
        /// </summary>
        public HorizontalAlignment HorizontalTableAlignment { get; set; }
        public bool ShouldPrintLandscape { get; set; }

        /// <summary>
        /// Chains to the main constructor with a null callback, then replaces it with one that
        /// shows each value as its ToString text in the content style.
        /// </summary>
        public MultiPagePrintableReport(DataTable dataTable, string name, int? limitPages = null, double hMargin = 48, double vMargin = 48,bool shouldPrintLandscape = false)
            : this(dataTable, name, null, null, limitPages, hMargin, vMargin, shouldPrintLandscape)
        {
            _cellGeneratorCallback = (row, column, data) =>
            {
                return CreateTextBlock(data.ToString(), _contentStyle, false);
            };
        }

        /// <summary>
        /// Each value goes into a ContentControl, so WPF content presentation decides its look,
        /// with the resource dictionary set on every page grid available to it.
        /// </summary>
        public MultiPagePrintableReport(DataTable dataTable, string name, ResourceDictionary resourceDictionary, int? limitPages = null, double hMargin = 48, double vMargin = 48,bool shouldPrintLandscape = false)
            : this(dataTable, name, null, resourceDictionary, limitPages, hMargin, vMargin, shouldPrintLandscape)
        {
            _cellGeneratorCallback = (row, column, data) => { return new ContentControl { Content = data }; };
        }

        public MultiPagePrintableReport(DataTable dataTable, string name, Func<int, int, object, FrameworkElement> cellGeneratorCallBack, ResourceDictionary resourceDictionary = null, int? limitPages = null, double hMargin = 48, double vMargin = 48, bool shouldPrintLandscape = false)
        {
            // A limit below one is treated as no limit, so GroupColumnsInPages never tries to fit
            // the table into zero pages.
            if (limitPages.HasValue && limitPages.Value < 1) limitPages = null;

            _resouceDictionary = resourceDictionary;
            _cellGeneratorCallback = cellGeneratorCallBack;
            _dataTable = dataTable;
            _hMargin = hMargin;
            _vMargin = vMargin;
            _limitPages = limitPages;
            _headerStyle = new MultiPagePrintableReportFontStyle()
            {
                FontFamily = "Arial",
                FontSize = 17,
                FontStyle = FontStyles.Normal,
                FontWeight = FontWeights.Bold,
                ForegroundBrush = new SolidColorBrush(Colors.Black),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            _contentStyle = new MultiPagePrintableReportFontStyle()
            {
                FontFamily = "Arial",
                FontSize = 14,
                FontStyle = FontStyles.Normal,
                FontWeight = FontWeights.Normal,
                ForegroundBrush = new SolidColorBrush(Colors.Black),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            _titleStyle = new MultiPagePrintableReportFontStyle()
            {
                FontFamily = "Arial",
                FontSize = 21,
                FontStyle = FontStyles.Normal,
                FontWeight = FontWeights.Bold,
                ForegroundBrush = new SolidColorBrush(Colors.Black),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            HorizontalSpacing = VerticalSpacing = 10;
            AddHeaderBottomLine = true;
            ShowHeadersOnEachSetOfPages = true;

            // By default headers repeat on every band of pages and the title is hidden.
            HideHeaders = false;
            ShowTitleOnEachSetOfPages = false;
            HideTitle = true;
            Title = string.Empty;
            HorizontalTableAlignment = HorizontalAlignment.Stretch;

            Name = name;
            AgencyType = FormAgencyLevel.None;
            GroupCategory = PrintGroupCategory.Unknown;
            ShouldPrintLandscape = shouldPrintLandscape;

        }

        /// <summary>
        /// Builds a TextBlock in the given style; the optional margin adds half of each spacing on
        /// every side.
        /// </summary>
        private TextBlock CreateTextBlock(string text, MultiPagePrintableReportFontStyle style, bool includeSpacings = true)
        {
            var tb = new TextBlock()
            {
                Text = text,
                FontFamily = new FontFamily(style.FontFamily),
                FontSize = style.FontSize,
                FontStyle = style.FontStyle,
                FontWeight = style.FontWeight,
                Foreground = style.ForegroundBrush,
                HorizontalAlignment = style.HorizontalAlignment,
                VerticalAlignment = style.VerticalAlignment,
            };

            if(includeSpacings)
                tb.Margin = new Thickness(HorizontalSpacing / 2, VerticalSpacing / 2, HorizontalSpacing / 2, VerticalSpacing / 2);

            return tb;
        }

        /// <summary>
        /// Columns get pixel or star widths from colWidths, or Auto when colWidths is null, which
        /// is how the measuring grid lets each column take its natural size.
        /// </summary>
        private void CreateColumnDefinitions(Grid grid, int columns, bool useTheEntirePageWidth, double[] colWidths, double usedScale)
        {
            // The grid is sized to the available area divided by the scale, so after the
            // LayoutTransform it fills the area exactly; for example 720 wide at scale 0.75
            // becomes 960 units.
            if(useTheEntirePageWidth)
            {
                grid.Width = _availableWidth * 1.0 / usedScale;
                grid.Height = _availableHeight * 1.0 / usedScale;
            }

            for (int i = 0; i < columns; i++)
            {
                var col = new ColumnDefinition
                {
                    MaxWidth = _availableWidth,
                    Width = colWidths != null ? new GridLength(colWidths[i], useTheEntirePageWidth ? GridUnitType.Star : GridUnitType.Pixel) : GridLength.Auto,
                };
                grid.ColumnDefinitions.Add(col);
            }
        }

        /// <summary>
        /// rowHeights, when given, must hold at least rows + additionalRows entries, with the title
        /// and header rows first.
        /// </summary>
        private void CreateRowDefinitions(Grid grid, int rows, int additionalRows, double[] rowHeights)
        {
            for (int i = 0; i < rows + additionalRows; i++)
            {
                var row = new RowDefinition
                {
                    Height = rowHeights != null ? new GridLength(rowHeights[i], GridUnitType.Pixel) : GridLength.Auto,
                    MaxHeight = _availableHeight
                };
                grid.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// Goes in row 0 and spans the columns already defined, so column definitions must be
        /// created before this call.
        /// </summary>
        private void CreateTitle(Grid grid)
        {
            var title = CreateTextBlock(Title, _titleStyle);
            Grid.SetRow(title, 0);
            Grid.SetColumn(title, 0);
            Grid.SetColumnSpan(title, grid.ColumnDefinitions.Count);
            grid.Children.Add(title);
        }

        /// <summary>
        /// The header for table column startColumn + i lands in grid column i, so a column slice
        /// starts at grid column 0 on every page.
        /// </summary>
        private void CreateHeaders(Panel grid, int startColumn, int noOfColumns, int rowOffset, DataTable table)
        {
            for (int i = 0; i < noOfColumns; i++)
            {
                var headerTextBlock = CreateTextBlock(table.Columns[i + startColumn].ColumnName, _headerStyle);
                grid.Children.Add(headerTextBlock);
                Grid.SetColumn(headerTextBlock, i);
                Grid.SetRow(headerTextBlock, rowOffset);

                if (AddHeaderBottomLine)
                {
                    // A line one unit high along the bottom of the header cell, stretched across
                    // its column.
                    var headerLine = new Border
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        Height = 1,
                        Width = double.NaN,
                        BorderBrush = _headerStyle.ForegroundBrush,
                        Background = _headerStyle.ForegroundBrush
                    };
                    grid.Children.Add(headerLine);
                    Grid.SetColumn(headerLine, i);
                    Grid.SetRow(headerLine, rowOffset);
                }
            }
        }

        /// <summary>
        /// allElements is indexed [column, row]; the start values pick the block to copy, and the
        /// offsets move it past the title and header rows.
        /// </summary>
        private void AddDataInGrid(Panel grid, int startRow, int noOfRows, int startColumn, int noOfColumns, int rowOffset, int colOffset, UIElement[,] allElements)
        {
            for (int i = 0; i < noOfRows; i++)
            {
                for (int j = 0; j < noOfColumns; j++)
                {
                    var element = allElements[j + startColumn, i + startRow];
                    grid.Children.Add(element);

                    Grid.SetColumn(element, j + colOffset);
                    Grid.SetRow(element, i + rowOffset);
                }
            }
        }

        /// <summary>
        /// Greedily packs columns from left to right until their scaled total would exceed the
        /// available width. The loop runs one step past the end to flush the last group. Example:
        /// widths 300, 300, 300 with 720 available at scale 1 give page 0 = (start 0, count 2) and
        /// page 1 = (start 2, count 1).
        /// </summary>
        private Dictionary<int, Tuple<int, int>> GroupColumnsInPagesWithScale(double[] colWidths, double scale)
        {
            var result = new Dictionary<int, Tuple<int, int>>();
            int start = 0;
            int pageNo = 0;
            double sumWidth = 0;
            for (int i = 0; i <= colWidths.Length; i++)
            {
                if (i != colWidths.Length)
                {
                    sumWidth += colWidths[i];
                }
                if (sumWidth * scale > _availableWidth || i == colWidths.Length)
                {
                    // Closes the group before column i, and column i then opens the next group
                    // with its own width as the running sum.
                    result.Add(pageNo++, new Tuple<int, int>(start, i - start));
                    if (i != colWidths.Length)
                    {
                        sumWidth = colWidths[i];
                    }
                    start = i;
                }
            }

            return result;
        }

        /// <summary>
        /// With no page limit the result is returned at scale 1. Otherwise the code searches for
        /// the largest scale whose slice count equals the limit. Example: three 300-wide columns,
        /// 720 available and a limit of 1 give scales 1, 0.5, 0.75, 1, 0.75, 0.875, 0.75, 0.8125
        /// and so on, which settles just under 0.8 (900 × 0.8 = 720).
        /// </summary>
        private Dictionary<int, Tuple<int, int>> GroupColumnsInPages(double[] colWidths, out double usedScale)
        {
            usedScale = 1;
            var result = GroupColumnsInPagesWithScale(colWidths, 1);
            if (_limitPages.HasValue)
            {
                var scale = 1d; //initial scale is 1
                var delta = 0.5;//initial delta is 0.5
                int? minAdequateNumberOfPages = null;
                while (true)
                {
                    // Too many slices: shrink the scale, and halve the step so later probes land
                    // between the last two tried values.
                    if (result.Count > _limitPages.Value)
                    {
                        scale -= delta;
                        delta /= 2;
                    }
                    else if (result.Count < _limitPages.Value)
                    {
                        if (scale == 1)
                        {
                            break;//can't expand a page over 100% for readability
                        }
                        scale += delta;
                        delta /= 2;
                    }
                    else
                    {
                        // The count matches. A larger scale is tried only while the last slice
                        // keeps at least as many columns as the best seen so far; otherwise the
                        // code steps back. The search stops at full size or once the step is 0.001
                        // or less.
                        int columnsOnLastPages = result.Last().Value.Item2;
                        if (!minAdequateNumberOfPages.HasValue || columnsOnLastPages >= minAdequateNumberOfPages.Value)
                        {
                            if (scale == 1 || delta <= 0.001)
                                break;
                            minAdequateNumberOfPages = columnsOnLastPages;
                            scale += delta;
                        }
                        else if (columnsOnLastPages < minAdequateNumberOfPages.Value)
                        {
                            scale -= delta;
                        }
                    }
                    result = GroupColumnsInPagesWithScale(colWidths, scale);
                }
                usedScale = scale;
            }

            return result;
        }

        /// <summary>
        /// Every cell element is created once and later moved into exactly one page grid, because
        /// the row bands and column slices do not overlap.
        /// </summary>
        private IEnumerable<Visual> PaginateTable(DataTable table, Func<int, int, object, FrameworkElement> cellGeneratorCallBack, ResourceDictionary resourceDictionary = null)
        {
            var columns = table.Columns.Count;
            var rows = table.Rows.Count;
            // Indexed [column, row], which matches the way AddDataInGrid reads it.
            var allElements = new UIElement[columns, rows];

            // first add all data in a grid to calculate element size
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    var el = cellGeneratorCallBack(i, j, table.Rows[i][j]);
                    // Overrides any margin the callback set, so measured sizes include the cell
                    // spacing.
                    el.Margin = new Thickness(HorizontalSpacing / 2, VerticalSpacing / 2, HorizontalSpacing / 2, VerticalSpacing / 2);
                    allElements[j, i] = el;
                }

            }

            var tempGrid = new Grid();
            if (resourceDictionary != null)
            {
                tempGrid.Resources = resourceDictionary;
            }
            // Auto columns and rows, with row 0 for the title, row 1 for the headers and data from
            // row 2, so the measured sizes follow the content.
            CreateColumnDefinitions(tempGrid, columns, false, null, 1);
            CreateRowDefinitions(tempGrid, rows,2, null);
            CreateTitle(tempGrid);
            CreateHeaders(tempGrid, 0, columns, 1, table);
            AddDataInGrid(tempGrid, 0, rows, 0, columns, 2, 0, allElements);

            // Measuring with effectively unlimited space lets every column and row take its
            // natural size, and the Arrange step fills in the ActualWidth and ActualHeight values
            // read next.
            tempGrid.Measure(new Size(double.MaxValue, double.MaxValue));
            tempGrid.Arrange(new Rect(0, 0, tempGrid.DesiredSize.Width, tempGrid.DesiredSize.Height));

            double[] widths = tempGrid.ColumnDefinitions.Select(col => col.ActualWidth).ToArray();

            double usedScale;
            var columnsOnPages = GroupColumnsInPages(widths, out usedScale);

            // Index 0 is the title height, index 1 the header height, and data row r is at index r
            // + 2.
            double[] rowHeights = tempGrid.RowDefinitions.Select(row => row.ActualHeight).ToArray();


            //now that we have all the information let us repeat the process to add it in many grids
            List<Visual> pageVisuals = new List<Visual>();
            var titleHeight = rowHeights[0];
            var headersHeight = rowHeights[1];

            var currPage = 0;

            // The cell elements are detached here because a WPF element can have only one parent,
            // and they must be added to the page grids next.
            tempGrid.Children.Clear();
            var scaleTransform = new ScaleTransform(usedScale, usedScale);

            // startRowIndex is an index into rowHeights, so the row count is shifted by the same 2
            // to compare in that index space; for example 5 data rows give bands over indexes 2 to
            // 6.
            int startRowIndex = 2;
            rows += startRowIndex;

            // A do-while always produces at least one band, so an empty table still yields pages
            // that hold only the title and headers.
            do
            {
                var maxNoOfRows = 0;
                var addTitle = !HideTitle && (currPage == 0 || ShowTitleOnEachSetOfPages);
                var addHeaders = !HideHeaders && (currPage == 0 || ShowHeadersOnEachSetOfPages);

                var additionalRows = (addHeaders ? 1 : 0) + (addTitle ? 1 : 0);

                // Rows are added while the scaled height fits; for example 960 available, scale 1,
                // headers 30 and rows of 40 take 23 rows (30 + 920 = 950), because a 24th row
                // would reach 990.
                var currentHeight = (addHeaders ? headersHeight : 0) + (addTitle ? titleHeight : 0);
                for (int i = startRowIndex; i < rowHeights.Length; i++)
                {
                    currentHeight += rowHeights[i];
                    // A row that alone exceeds the page height still gets a band of its own, so
                    // startRowIndex always advances and the loop ends.
                    if ((currentHeight * usedScale) > _availableHeight && maxNoOfRows > 0)
                        break;

                    maxNoOfRows++;
                }

                // Pages come out band by band, and within each band one page per column slice from
                // left to right, which sets the order of the page numbers.
                foreach (var columnsOnPage in columnsOnPages)
                {
                    var currentGrid = new Grid();
                    if (resourceDictionary != null)
                    {
                        currentGrid.Resources = resourceDictionary;
                    }
                    var targetColumnsWidth = new double[columnsOnPage.Value.Item2];
                    System.Array.Copy(widths, columnsOnPage.Value.Item1, targetColumnsWidth, 0, targetColumnsWidth.Length);

                    CreateColumnDefinitions(currentGrid, columnsOnPage.Value.Item2, HorizontalTableAlignment == HorizontalAlignment.Stretch, targetColumnsWidth, usedScale);

                    // Holds the optional title and header heights followed by this band's measured
                    // data row heights, so each page keeps the heights found in the measuring
                    // pass.
                    var targetRowHeights = new double[maxNoOfRows + additionalRows];
                    var startRow = 0;

                    if (addTitle)
                        targetRowHeights[startRow++] = titleHeight;
                    if (addHeaders)
                        targetRowHeights[startRow++] = headersHeight;
                    System.Array.Copy(rowHeights, startRowIndex, targetRowHeights, startRow, maxNoOfRows);

                    CreateRowDefinitions(currentGrid, maxNoOfRows, additionalRows, targetRowHeights);

                    if (addTitle)
                        CreateTitle(currentGrid);
                    if (addHeaders)
                        CreateHeaders(currentGrid, columnsOnPage.Value.Item1, columnsOnPage.Value.Item2, addTitle ? 1 : 0, table);

                    // startRowIndex - 2 converts the rowHeights index back to a data row index
                    // into allElements.
                    AddDataInGrid(currentGrid, startRowIndex - 2, maxNoOfRows, columnsOnPage.Value.Item1, columnsOnPage.Value.Item2, additionalRows, 0, allElements);
                    currentGrid.HorizontalAlignment = HorizontalTableAlignment;
                    // One ScaleTransform is shared by every page grid, so all pages print at the
                    // same scale.
                    currentGrid.LayoutTransform = scaleTransform;

                    // The border is sized to the full page and its padding holds the margins, so
                    // the grid is laid out within the available area.
                    var border = new Border()
                    {
                        Padding = _margin,
                        BorderThickness = new Thickness(0),
                        Width = _pageSize.Width,
                        Height = _pageSize.Height
                    };

                    var gr = new Grid();
                    gr.Children.Add(currentGrid);

                    border.Child = gr;

                    // adds preffered margins

                    border.Arrange(new Rect(0, 0, _pageSize.Width, _pageSize.Height));
                    pageVisuals.Add(border);

                }
                currPage++;
                // Moves to the first row that did not fit; a band always takes at least one row,
                // so the index always advances.
                startRowIndex += maxNoOfRows;
            } while (startRowIndex < rows);

            return pageVisuals;
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems()
        {
            return CreatePrintableItems(PrintLayout.DefaultPrintLayout);
        }

        public IEnumerable<IPrintableItem> CreatePrintableItems(IPrintLayout printLayout)
        {
            if (ShouldPrintLandscape)
            {
                // When printing in landscape, the page size below is read from a
                // PrintLayoutTransposed wrapper around the given layout.
                printLayout = new PrintLayoutTransposed(printLayout);
            }
            _pageSize = printLayout.GetDeviceViewport().Size;
            _margin = new Thickness(_hMargin, _vMargin, _hMargin, _vMargin);
            // For example, a 816 × 1056 viewport with the default margins of 48 leaves 720 × 960.
            _availableWidth = _pageSize.Width - _margin.Left - _margin.Right;
            _availableHeight = _pageSize.Height - _margin.Top - _margin.Bottom;

            var pageNumber = 0;
            // PaginateTable builds all visuals before returning. Names are assigned as the
            // sequence is enumerated: the first page keeps Name, and later ones read "Name (page
            // 3)" and so on.
            return PaginateTable(_dataTable, _cellGeneratorCallback, _resouceDictionary)
                    .Select(v => new
                    {
                        v = v,
                        pageName = ++pageNumber == 1 ? Name : "{0} (page {1})".FormatWith(Name, pageNumber),
                    })
                    .Select(b => new PrintableVisual(b.pageName, b.v, ShouldPrintLandscape, Nickname, AgencyType)
                    {
                        PageCategory = PageCategory,
                        GroupCategory = GroupCategory,
                        ShouldPrint = ShouldPrint,
                        ShouldPrintWatermarks = ShouldPrintWatermarks,
                        CustomWatermark = CustomWatermark,
                        DuplexGroupName = DuplexGroupName,
                        AutosizeUserCells = AutosizeUserCells,
                        BookmarkData = this.BookmarkData,
                    });
        }
        /// <summary>
        /// The report is not tied to a form, table or sheet, so these members return fixed values.
        /// </summary>
        public FormSource FormSource { get { return FormSource.NotApplicable; } }
        public string TableName { get { return null; } }
        public string SheetName { get { return null; } }
    }

    /// <summary>
    /// A set of font settings that CreateTextBlock applies to the title, header and cell text
    /// blocks.
    /// </summary>
    public class MultiPagePrintableReportFontStyle
    {
        public string FontFamily { get; set; }
        public FontWeight FontWeight { get; set; }
        public FontStyle FontStyle { get; set; }
        public double FontSize { get; set; }
        public Brush ForegroundBrush { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
    }
}
