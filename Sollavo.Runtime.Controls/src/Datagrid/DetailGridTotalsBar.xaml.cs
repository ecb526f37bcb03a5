/*
 * Keeps a bar of per-column totals, or a row of grouped header captions, lined up under or over a
 * WPF DataGrid. AddColumns rebuilds two layout grids, one for frozen columns and one for scrolling
 * columns, binds each ColumnDefinition width to the matching DataGrid column's ActualWidth, and
 * then fills them with total cells or header captions. RefreshTotals takes a snapshot of the
 * grid's view rows and filter, sums the numeric RuntimeValues of each totalable column on a
 * background task, and sends the formatted results back through the Dispatcher. Each new refresh
 * cancels the previous one through the shared token source. Horizontal scrolling is mirrored
 * between the grid's ScrollViewer and the bar, and a flag holds back one direction of that
 * mirroring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.UI.Wpf;

namespace Sollavo.Runtime.Controls.Datagrid
{

    public partial class DetailGridTotalsBar : UserControl
    {
        /// <summary>
        /// UpdateTotalCell defines a named rule on this engine and then asks
        /// _valueFormattingService to format with that rule, so both must share the same engine
        /// instance, as the constructor arranges.
        /// </summary>
        private readonly IFormattingEngine _formattingEngine;
        private readonly IValueFormattingServices _valueFormattingService;

        /// <summary>
        /// Filled lazily by TargetGridScrollViewer and never looked up again once found, so a later
        /// change of TargetGrid keeps the first viewer.
        /// </summary>
        private ScrollViewer _targetGridScrollViewer;
        /// <summary>
        /// Name given to the descriptor that AddIndexColumn creates; RefreshTotals2 skips a column
        /// of this name once the index column exists.
        /// </summary>
        private const string IndexColumnName = "IndexColumn";

        /// <summary>
        /// AddFooterTextBlock and AddHeaderTextBlock look up positions by Name in this collection
        /// and compare against its count, so it should hold the same top-level descriptors that are
        /// passed to AddColumns.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(IEnumerable<IColumnDescriptor>), typeof(DetailGridTotalsBar), new UIPropertyMetadata(Enumerable.Empty<IColumnDescriptor>()));

        public IEnumerable<IColumnDescriptor> Columns
        {
            get { return (IEnumerable<IColumnDescriptor>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Most methods dereference this without a null check, so it must be set before Loaded
        /// fires and before AddColumns is called.
        /// </summary>
        public static readonly DependencyProperty TargetGridProperty =
            DependencyProperty.Register("TargetGrid", typeof(DataGrid), typeof(DetailGridTotalsBar), new UIPropertyMetadata(null));

        public DataGrid TargetGrid
        {
            get { return (DataGrid)GetValue(TargetGridProperty); }
            set { SetValue(TargetGridProperty, value); }
        }

        public static readonly DependencyProperty IsDeferScrollingProperty =
            DependencyProperty.Register("IsDeferScrolling", typeof(bool), typeof(DetailGridTotalsBar), new FrameworkPropertyMetadata(false));

        public bool IsDeferScrolling
        {
            get { return (bool)GetValue(IsDeferScrollingProperty); }
            set { SetValue(IsDeferScrollingProperty, value); }
        }

        /// <summary>
        /// Read only in UpdateTotalCell. AffectsRender causes a redraw, but no callback reformats
        /// the existing text, so a change shows only after the next refresh.
        /// </summary>
        public static readonly DependencyProperty EnableHackForDollarFillFormattingProperty =
            DependencyProperty.Register("EnableHackForDollarFillFormatting", typeof(bool), typeof(DetailGridTotalsBar), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool EnableHackForDollarFillFormatting
        {
            get { return (bool)GetValue(EnableHackForDollarFillFormattingProperty); }
            set { SetValue(EnableHackForDollarFillFormattingProperty, value); }
        }

        /// <summary>
        /// Searches TargetGrid's visual tree and takes the first ScrollViewer found. When none is
        /// found it returns null and searches again on the next access, because the cache fills
        /// only on success.
        /// </summary>
        private ScrollViewer TargetGridScrollViewer
        {
            get
            {
                if (_targetGridScrollViewer == null)
                {
                    var children = UIHelper.FindChildren<ScrollViewer>(TargetGrid);
                    if (children != null && children.Count() > 0)
                    {
                        _targetGridScrollViewer = children.First();
                    }
                }
                return _targetGridScrollViewer;
            }
        }

        public static readonly DependencyProperty IsHeaderProperty =
            DependencyProperty.Register("IsHeader", typeof(bool), typeof(DetailGridTotalsBar), new FrameworkPropertyMetadata(false));
        
        public bool IsHeader
        {
            get { return (bool)GetValue(IsHeaderProperty); }
            set { SetValue(IsHeaderProperty, value); }
        }

        public DetailGridTotalsBar()
        {
            InitializeComponent();

            _formattingEngine = new FormattingEngine();
            _valueFormattingService = new ValueFormattingServices(_formattingEngine);

            // The grid's visual tree and its ScrollViewer are searched here, once the control is
            // loaded, rather than in the constructor.
            Loaded += (s, e) =>
            {
                var tgsv = TargetGridScrollViewer;
                if (tgsv != null)
                {
                    tgsv.ScrollChanged += TargetGrid_ScrollChanged;
                }

                // In header mode the horizontal scrollbar is hidden on svf; in totals mode it is
                // hidden on the target grid. Either way only one horizontal scrollbar shows, and
                // the scroll handlers keep the two sides in step.
                if (IsHeader)
                {
                    svf.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
                else
                {
                    TargetGrid.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }

                svf.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

                // Uses whatever totalsControls holds now; if AddColumns has not run yet, there are
                // no totalable entries and no cell is written.
                RefreshTotals();
            };
        }

        /// <summary>
        /// Maps each leaf descriptor to its dollar-sign and total TextBlocks. AddFooterTextBlock
        /// fills it and AddColumns clears it. Dictionary.Add throws on a duplicate descriptor key.
        /// </summary>
        private readonly Dictionary<IColumnDescriptor, TotalEntry> totalsControls = new Dictionary<IColumnDescriptor, TotalEntry>();

        /// <summary>
        /// Full rebuild: the map and both grids are cleared before the column definitions and cells
        /// are recreated, so a second call replaces the content rather than adding to it.
        /// </summary>
        public void AddColumns(IEnumerable<IColumnDescriptor> columns)
        {
            totalsControls.Clear();

            gridFooter.ColumnDefinitions.Clear();
            gridFooter.Children.RemoveRange(0, gridFooter.Children.Count);

            frozenGridFooter.ColumnDefinitions.Clear();
            frozenGridFooter.Children.RemoveRange(0, frozenGridFooter.Children.Count);

            // Column definitions for every DataGrid column are created first, so the cells added
            // next have columns to be placed in.
            LinkBindingsToDgHeaders();
            
            if (IsHeader)
            {
                AddChildrenToComplexHeaders(columns);
            }
            else
            {
                // currentIndex is passed by ref so that recursion into nested descriptors keeps
                // numbering across groups; groups [A,B] and [C] give A=0, B=1, C=2.
                var currentIndex = 0;
                AddChildrenToTotalsBar(columns, ref currentIndex);
            }
        }

        private void LinkBindingsToDgHeaders()
        {
            // The index i decides the target grid: with FrozenColumnCount 2, columns 0 and 1 go to
            // frozenGridFooter and column 2 becomes the first definition of gridFooter.
            for (var i = 0; i < TargetGrid.Columns.Count(); i++)
            {
                AddBinding(TargetGrid.Columns[i], i, InsertIntoAppropriateGrid);
            }
        }

        /// <summary>
        /// The insert step is passed in, so the same binding code serves both appending
        /// (InsertIntoAppropriateGrid) and prepending (InsertIndex).
        /// </summary>
        private void AddBinding(DataGridColumn c, int columnIndex, Action<ColumnDefinition, int> insertColDef)
        {
            // Runs once per bound column, so LinkBindingsToDgHeaders refreshes the grid's items
            // once for each DataGrid column.
            TargetGrid.Items.Refresh();
            // Bind ActualWidth of each datagrid column to the width of the corresponding column of the grid underneath
            var binding = new Binding { Source = c, Path = new PropertyPath("ActualWidth"), Mode = BindingMode.OneWay };
            var colDef = new ColumnDefinition();
            // The binding is one-way: resizing a DataGrid column resizes the bar column, but not
            // the other way round.
            colDef.SetBinding(ColumnDefinition.WidthProperty, binding);
            insertColDef(colDef, columnIndex);
        }

        private void InsertIntoAppropriateGrid(ColumnDefinition colDef, int columnIndex)
        {
            if (columnIndex < TargetGrid.FrozenColumnCount)
            {
                frozenGridFooter.ColumnDefinitions.Add(colDef);
            }
            else
            {
                gridFooter.ColumnDefinitions.Add(colDef);
            }
        }

        /// <summary>
        /// Prepends instead of appending, so the new definition becomes column 0 of whichever grid
        /// is chosen; AddIndexColumn uses it.
        /// </summary>
        private void InsertIndex(ColumnDefinition colDef, int columnIndex)
        {
            if (columnIndex < TargetGrid.FrozenColumnCount)
            {
                frozenGridFooter.ColumnDefinitions.Insert(0, colDef);
            }
            else
            {
                gridFooter.ColumnDefinitions.Insert(0, colDef);
            }
        }

        /// <summary>
        /// Shared by RefreshTotals, RefreshTotals2 and CancelTotalsRefresh; replaced on every
        /// refresh after the old source has been cancelled.
        /// </summary>
        private CancellationTokenSource ts;
        /// <summary>
        /// Raised by svf_ScrollChanged for the duration of its call into the grid; in totals mode
        /// TargetGrid_ScrollChanged does not push offsets back while it is set.
        /// </summary>
        private bool _isChangingScroll;       
        public void CancelTotalsRefresh()
        {
            ts?.Cancel();
        }
        /// <summary>
        /// The old token is cancelled before a new one is made, so an earlier running task that
        /// next checks its token returns without writing totals.
        /// </summary>
        public void RefreshTotals()
        {
            if (ts != null)
            {
                ts.Cancel();
            }
            ts = new CancellationTokenSource();
            var ct = ts.Token;
            // The totalable entries are copied to a list on the UI thread, so the background task
            // does not enumerate the dictionary while AddColumns may clear it.
            var totalables = totalsControls.Where(t => t.Key.IsTotalable).ToList();
            
            // The state argument is built on the UI thread: the default view's rows are copied
            // with ToList and the grid's Filter predicate is captured, so the background loop
            // reads a fixed list.
            Task.Factory.StartNew((refreshTotalsParam) =>
            {
                try
                {
                    var param = (RefreshTotalsParam)refreshTotalsParam;

                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    
                    // Count of totalable columns, not of grid columns; totals[i] and
                    // columnNames[i] follow the order of totalables.
                    var columns = totalables.Count();

                    var totals = new decimal[columns];
                    var columnNames = new string[columns];

                    for (var i = 0; i < columns; i++)
                    {
                        columnNames[i] = totalables[i].Key.Name;
                    }

                    while (param.Enumerator.MoveNext())
                    {
                        var row = param.Enumerator.Current as DetailRowView;
                        // A null filter counts every row; otherwise only rows the predicate
                        // accepts are summed.
                        if (param.Filter == null || param.Filter(row))
                        {
                            for (var i = 0; i < columns; i++)
                            {
                                if (ct.IsCancellationRequested)
                                {
                                    return;
                                }
                                
                                var currentValue = row[columnNames[i]] as RuntimeValue;
                                // Only set, non-blank, numeric values are added; cells holding 10,
                                // an empty value and 2.5 give 12.5.
                                if (currentValue.IsSet && !string.IsNullOrWhiteSpace(currentValue.AsString) && currentValue.IsNumeric)
                                {
                                    totals[i] += currentValue.AsDecimal;
                                }
                            }
                            // Cancellation is checked after every cell and again after every row,
                            // so a newer refresh stops this one partway through the rows.
                            if (ct.IsCancellationRequested)
                            {
                                return;
                            }
                        }
                    }

                    // Each cell update is a separate synchronous Dispatcher.Invoke, so the
                    // background thread waits for the UI thread once per column.
                    foreach (var totalControl in totalables)
                    {
                        // Finds the column's position by name, ignoring case; columnNames was
                        // filled from totalables in order, so this gives back that column's sum.
                        var totalIndex = columnNames.IndexOf(totalControl.Key.Name, StringComparison.OrdinalIgnoreCase);
                        Dispatcher.Invoke(() =>
                        {
                            UpdateTotalCell(totalControl, totals[totalIndex]);
                        });
                    }
                }
                catch (Exception)
                {
                    // pass, Likely already disposed
                }
            }, new RefreshTotalsParam(CollectionViewSource.GetDefaultView(TargetGrid.Items).Cast<object>().ToList().GetEnumerator(), TargetGrid.Items.Filter), ts.Token);
        }

        /// <summary>
        /// Runs on the UI thread. Without a ValueFormat, or when DefineRule returns false, the text
        /// stays empty rather than showing the raw number. Each call redefines the same named rule
        /// before formatting.
        /// </summary>
        private void UpdateTotalCell(KeyValuePair<IColumnDescriptor, TotalEntry> totalControl, decimal total)
        {
            ValueFormat valueFormat = totalControl.Key.ValueFormat;

            var formattedTotal = string.Empty;

            if (valueFormat != null && _formattingEngine.DefineRule("DataGridFormattingRule", valueFormat.Format))
            {
                formattedTotal = _valueFormattingService.FormatValue("DataGridFormattingRule",
                    RuntimeValue.Create(total).Variant).Text;
            }

            // With the flag on and a format containing "$[Fill:", a result of "$1,234.00" shows
            // the "$" in the left Auto column and "1,234.00" right-aligned in the star column.
            if (EnableHackForDollarFillFormatting && valueFormat != null && valueFormat.Format.Contains("$[Fill:") && formattedTotal.StartsWith("$"))
            {
                totalControl.Value.DollarSign.Visibility = Visibility.Visible;
                totalControl.Value.Total.Text = formattedTotal.Substring(1);
            }
            else
            {
                totalControl.Value.DollarSign.Visibility = Visibility.Collapsed;
                totalControl.Value.Total.Text = formattedTotal;
            }
        }

        /// <summary>
        /// Works differently from RefreshTotals: it reads totalsControls from the background
        /// thread, walks the live view enumerator once per totalable column through GetTotal, and
        /// skips the index column.
        /// </summary>
        public void RefreshTotals2()
        {
            if (ts != null)
            {
                ts.Cancel();
            }
            ts = new CancellationTokenSource();
            var ct = ts.Token;
            Task.Factory.StartNew((enumerator) =>
            {
                try
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    foreach (var total in totalsControls) // for each control containing a total
                    {
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }
                        if (total.Key.IsTotalable)
                        {
                            if (_hasIndexColumn && total.Key.Name == IndexColumnName)
                            {
                                continue;
                            }

                            var totalVal = GetTotal(total.Key.Name, enumerator as IEnumerator, ct);
                            // A zero sum, including the 0 GetTotal returns on cancellation, leaves
                            // the cell's previous text unchanged.
                            if (totalVal != 0)
                            {
                                Dispatcher.Invoke(() =>
                                {

                                    UpdateTotalCell(total, totalVal);
                                });
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // pass, Likely already disposed
                }
            }, CollectionViewSource.GetDefaultView(TargetGrid.Items).GetEnumerator(), ts.Token);
        }

        /// <summary>
        /// Reset rewinds the shared enumerator so each column sums from the first row; on
        /// cancellation the method returns 0.
        /// </summary>
        private decimal GetTotal(string name, IEnumerator rows, CancellationToken token)
        {
            rows.Reset();
            var total = 0.0M;
            while (rows.MoveNext()) // for each row
            {
                if (token.IsCancellationRequested)
                {
                    return 0;
                }
                var value = (rows.Current as DetailRowView)[name] as RuntimeValue; // add value to total 
                if (value.IsSet && !string.IsNullOrWhiteSpace(value.AsString) && value.IsNumeric)
                {
                    total += value.AsDecimal;
                }
            }
            return total;
        }

        /// <summary>
        /// Moves every existing child one column to the right to free column 0; column definitions
        /// are not touched, since InsertIndex adds the extra one.
        /// </summary>
        private void ShiftColsByOne(Grid grid)
        {
            var cols = grid.Children.GetEnumerator();
            while (cols.MoveNext())
            {
                var child = cols.Current as UIElement;
                var colIndex = Grid.GetColumn(child);
                Grid.SetColumn(child, colIndex + 1);
            }
        }

        /// <summary>
        /// Works on the frozen grid whenever any columns are frozen. It binds the new width to
        /// TargetGrid's first column, prepends a definition and adds a non-totalable cell at column
        /// 0. A later AddColumns clears the grids and removes that cell.
        /// </summary>
        public void AddIndexColumn()
        {
            if (TargetGrid.FrozenColumnCount != 0)
            {
                ShiftColsByOne(frozenGridFooter);
            }
            else
            {
                ShiftColsByOne(gridFooter);
            }
            AddBinding(TargetGrid.Columns.First(), 0, InsertIndex);
            var col = new DetailColumnDescriptor
            {
                IsTotalable = false,
                Name = IndexColumnName
            };
            AddFooterTextBlock(col, 0);
            _hasIndexColumn = true;
        }

        /// <summary>
        /// Read only by RefreshTotals2; AddColumns does not reset it.
        /// </summary>
        private bool _hasIndexColumn;

        /// <summary>
        /// Depth-first flattening: a descriptor with children adds only its leaves, so group
        /// parents get no footer cell.
        /// </summary>
        private void AddChildrenToTotalsBar(IEnumerable<IColumnDescriptor> cols, ref int currentIndex)
        {
            foreach (var column in cols)
            {
                if (column.ColumnDescriptors.Any())
                {
                    AddChildrenToTotalsBar(column.ColumnDescriptors, ref currentIndex);
                }
                else
                {
                    AddFooterTextBlock(column, currentIndex);
                    currentIndex++;
                }
            }
        }
     
        /// <summary>
        /// Turns a flat leaf index into a column of the frozen or scrolling grid: with
        /// FrozenColumnCount 2, index 1 goes to frozen column 1 and index 4 to scrolling column 2.
        /// </summary>
        private void AddFooterTextBlock(IColumnDescriptor column, int columnIndex)
        {
            var isFrozen = TargetGrid.FrozenColumnCount > columnIndex;
            var gridColIndex = isFrozen ? columnIndex : columnIndex - TargetGrid.FrozenColumnCount;
            Border b;
            // The position among the top-level Columns decides whether a group comes just before;
            // a nested leaf that is not in Columns gets -1 and takes the else branch.
            var colIndex = Columns.ToList().FindIndex(c => c.Name == column.Name);
            if (colIndex > 0 && Columns.ToList()[colIndex - 1].ColumnDescriptors.Count() > 0)
            {
                b = new Border { BorderThickness = new Thickness(1, 0, 0, 0), BorderBrush = Brushes.LightGray };
            }
            else
            {
                b = new Border { BorderThickness = new Thickness(1, 0, 0, 1), BorderBrush = Brushes.Transparent };
            }

            // Create total grid for this column
            var totalGrid = new Grid();
            // The Auto column holds the optional "$" and the star column holds the right-aligned
            // total.
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

            var tbDollarSign = new TextBlock
            {
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(5, 5, 5, 5),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Text = "$",
                Visibility = Visibility.Collapsed
            };

            var tbtotal = new TextBlock
            {
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(5, 5, 5, 5),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(tbtotal, 1);

            totalGrid.Children.Add(tbDollarSign);
            totalGrid.Children.Add(tbtotal);

            // Registered by descriptor instance so the refresh methods can reach this cell's
            // TextBlocks.
            totalsControls.Add(column, new TotalEntry(tbDollarSign, tbtotal));

            // Overrides the thickness and brush chosen above: every footer cell gets a LightGray
            // left and bottom edge, plus a right edge when gridColIndex equals Columns.Count(),
            // for example column 3 when Columns holds 3.
            b.BorderThickness = gridColIndex == Columns.Count() ? new Thickness(1, 0, 1, 1) : new Thickness(1, 0, 0, 1);
            b.BorderBrush = Brushes.LightGray;

            // The border is added before the totals grid in the same column, so the totals are
            // drawn on top of it.
            if (isFrozen)
            {
                frozenGridFooter.Children.Add(b);
                Grid.SetColumn(b, gridColIndex);
                frozenGridFooter.Children.Add(totalGrid);
                Grid.SetColumn(totalGrid, gridColIndex);
            }
            else
            {
                gridFooter.Children.Add(b);
                Grid.SetColumn(b, gridColIndex);
                gridFooter.Children.Add(totalGrid);
                Grid.SetColumn(totalGrid, gridColIndex);
            }
        }

        /// <summary>
        /// Only top-level descriptors get a header cell, and the index advances by the number of
        /// direct children: [G(A,B), C] puts G at 0 spanning 2 and C at 2.
        /// </summary>
        private void AddChildrenToComplexHeaders(IEnumerable<IColumnDescriptor> columns)
        {
            var currentIndex = 0;
            foreach (var column in columns)
            {
                AddHeaderTextBlock(column, currentIndex);

                if (column.ColumnDescriptors.Count() > 0)
                {
                    currentIndex += column.ColumnDescriptors.Count();
                }
                else
                {
                    currentIndex++;
                }
            }
        }

        /// <summary>
        /// A group gets its caption from the first Headers entry and a gray border; a plain column
        /// gets an empty TextBlock with a transparent border, still placed so that spacing matches
        /// the grid below.
        /// </summary>
        private void AddHeaderTextBlock(IColumnDescriptor column, int columnIndex)
        {
            var isFrozen = TargetGrid.FrozenColumnCount > columnIndex;
            var gridColIndex = isFrozen ? columnIndex : columnIndex - TargetGrid.FrozenColumnCount;
            Border b;
            var colIndex = Columns.ToList().FindIndex(c => c.Name == column.Name);
            if (colIndex > 0 && Columns.ToList()[colIndex - 1].ColumnDescriptors.Count() > 0)
            {
                b = new Border { BorderThickness = new Thickness(1, 0, 0, 0), BorderBrush = Brushes.LightGray };
            }
            else
            {
                b = new Border { BorderThickness = new Thickness(1, 1, 0, 0), BorderBrush = Brushes.Transparent };
            }

            var t = new TextBlock();
            if (column.ColumnDescriptors != null && column.ColumnDescriptors.Count() > 0)
            {
                t.Text = column.Headers.First();
                b.BorderThickness = gridColIndex == Columns.Count() ? new Thickness(1, 1, 1, 0) : new Thickness(1, 1, 0, 0);
                b.BorderBrush = Brushes.LightGray;
            }

            t.HorizontalAlignment = HorizontalAlignment.Center;
            t.VerticalAlignment = VerticalAlignment.Center;
            if (isFrozen)
            {
                frozenGridFooter.Children.Add(b);
                Grid.SetColumn(b, gridColIndex);
                // The span is the child count, at least 1, so a plain column fills exactly its own
                // cell.
                Grid.SetColumnSpan(b, Math.Max(column.ColumnDescriptors.Count(), 1));
                frozenGridFooter.Children.Add(t);
                Grid.SetColumn(t, gridColIndex);
                Grid.SetColumnSpan(t, Math.Max(column.ColumnDescriptors.Count(), 1));
            }
            else
            {
                gridFooter.Children.Add(b);
                Grid.SetColumn(b, gridColIndex);
                Grid.SetColumnSpan(b, Math.Max(column.ColumnDescriptors.Count(), 1));
                gridFooter.Children.Add(t);
                Grid.SetColumn(t, gridColIndex);
                Grid.SetColumnSpan(t, Math.Max(column.ColumnDescriptors.Count(), 1));
            }
        }

        /// <summary>
        /// Only totals mode pushes the bar's offset to the grid; header mode and infinite offset or
        /// viewport values are ignored.
        /// </summary>
        private void svf_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (IsHeader || double.IsInfinity(e.HorizontalOffset) || double.IsInfinity(e.ViewportWidth))
            {
                return;
            }

            _isChangingScroll = true;
            ScrollToHorizontalOffset(e.HorizontalOffset);
            _isChangingScroll = false;
        }

        /// <summary>
        /// Does nothing when no ScrollViewer was found in the target grid.
        /// </summary>
        public void ScrollToHorizontalOffset(double offset)
        {
            if (TargetGridScrollViewer != null)
            {
                TargetGridScrollViewer.ScrollToHorizontalOffset(offset);
            }
        }

        /// <summary>
        /// First resizes the bar to match the visible scrolling area, then mirrors the grid's
        /// horizontal offset onto svf.
        /// </summary>
        private void TargetGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (double.IsInfinity(e.HorizontalOffset) || double.IsInfinity(e.ViewportWidth))
            {
                return;
            }

            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null)
            {
                // Only columns with a HeaderTemplate count toward this width sum.
                var totalColumnWidths = TargetGrid.Columns.Where(col => col.HeaderTemplate != null)
                    .Sum(col => col.ActualWidth);
                
                double barWidth;
                // When the columns fit, width is extent minus the frozen offset; otherwise it is
                // viewport minus that offset, so viewport 800, offset 150 and columns 1000 give
                // 650.
                if (totalColumnWidths <= scrollViewer.ViewportWidth)
                {
                    barWidth = scrollViewer.ExtentWidth - TargetGrid.NonFrozenColumnsViewportHorizontalOffset;
                }
                else
                {
                    barWidth = scrollViewer.ViewportWidth - TargetGrid.NonFrozenColumnsViewportHorizontalOffset;
                }

                // A width of zero or less is ignored and the previous width is kept.
                if (barWidth > 0.0)
                {
                    svf.Width = barWidth;
                }
            }

            // An event with an offset under 1 and no horizontal change, such as a size-only change
            // at the left edge, does not scroll.
            if (e.HorizontalOffset < 1 && e.HorizontalChange.Equals(0))
            {
                return;
            }

            // Nothing is done when svf is already at the grid's offset.
            if (scrollViewer.HorizontalOffset == svf.HorizontalOffset)
            {
                return;
            }

            // Header mode always follows the grid; totals mode follows unless svf_ScrollChanged is
            // pushing its own offset.
            if (IsHeader)
            {
                svf.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
            else
            {
                if (!_isChangingScroll) svf.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        /// <summary>
        /// Bundles the enumerator and the filter into the single state object that
        /// Task.Factory.StartNew accepts.
        /// </summary>
        private class RefreshTotalsParam
        {
            public IEnumerator Enumerator { get; private set; }
            public Predicate<object> Filter { get; private set; }

            public RefreshTotalsParam(IEnumerator enumerator, Predicate<object> filter)
            {
                Enumerator = enumerator;
                Filter = filter;
            }
        }

        /// <summary>
        /// Holds the two TextBlocks of one footer cell; UpdateTotalCell toggles DollarSign's
        /// visibility and sets Total's text.
        /// </summary>
        private class TotalEntry
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification="<Pending>")]
            public readonly TextBlock DollarSign;
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification="<Pending>")]
            public readonly TextBlock Total;

            public TotalEntry(TextBlock dollarSign, TextBlock total)
            {
                DollarSign = dollarSign;
                Total = total;
            }
        }
    }
}
