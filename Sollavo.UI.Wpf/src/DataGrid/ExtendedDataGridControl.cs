/*
 * Extends the WPF DataGrid with a draggable line at the edge of its fixed columns, drawn by two
 * adorners added when the grid first loads. The line's x is the row-header offset plus the widths
 * of the visible fixed columns; UpdateLine recomputes it after layout passes, while the
 * mouse-preview overrides move it during a drag tracked by _dragging. Dropping the line sets
 * FrozenColumnCount and snaps the line back to a column edge. The navigation methods move and
 * focus the current cell among visible columns in display order. PersistSettings and ApplySettings
 * copy a layout into and out of a repository entry found by the grid's setting key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Sollavo.UI.Wpf.DataGrid
{
    /// <summary>
    /// Data grid with a line after its fixed (frozen) columns that the user can drag to fix more
    /// or fewer columns, cell-by-cell navigation, and the reading and applying of user layouts
    /// (ExtendedDataGridSettingsRepository). LineChanged is raised whenever the line moves: when
    /// the fixed columns change or change width.
    /// </summary>
    public class ExtendedDataGridControl : System.Windows.Controls.DataGrid, ILineAdornedElement
    {
        /// <summary>
        /// How close (in pixels) to the line a press starts dragging it.
        /// </summary>
        private const double LineGripDistance = 3;

        /// <summary>
        /// The line's geometry, in grid coordinates, which the adorners draw; X1 and X2 are kept
        /// equal so it stays vertical.
        /// </summary>
        private readonly Line _line = new Line { Width = 2 };
        /// <summary>
        /// Guards against adding the adorners again when Loaded fires more than once.
        /// </summary>
        private bool _adornersAdded;
        /// <summary>
        /// True between a press near the line and the release; while set, layout passes do not move
        /// the line.
        /// </summary>
        private bool _dragging;

        public ExtendedDataGridControl()
        {
            LineBackgroundBrush = SystemColors.ControlBrush;
            LineBorderBrush = SystemColors.ControlDarkBrush;
            LineGripBrush = SystemColors.ControlDarkDarkBrush;

            Loaded += OnLoaded;
            // LayoutUpdated follows every layout pass, so resizing or reordering columns moves the
            // line.
            LayoutUpdated += (s, e) => UpdateLine();
        }

        #region ILineAdornedElement

        public event EventHandler LineChanged;

        public event EventHandler<EventArgs<bool>> LineDragged;

        public Line Line => _line;

        public UIElement ReferenceElement => this;

        public Brush LineBackgroundBrush { get; set; }

        public Brush LineBorderBrush { get; set; }

        public Brush LineGripBrush { get; set; }

        #endregion

        protected virtual void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_adornersAdded)
            {
                return;
            }

            // Without an adorner layer nothing is added and _adornersAdded stays false. A later
            // Loaded can try again, and presses near the line are not captured meanwhile.
            var layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
            {
                return;
            }

            layer.Add(new SimpleLineAdorner(this));
            layer.Add(new SimpleDragLineAdorner(this));
            _adornersAdded = true;
            UpdateLine();
        }

        #region line

        /// <summary>
        /// The line stands after the last fixed column, across the whole height of the grid.
        /// </summary>
        private double GetLineX()
        {
            // For example, a 20-pixel header offset with two fixed columns 100 and 50 wide puts
            // the line at 170.
            return CellsPanelHorizontalOffset + DisplayedColumns().Take(FrozenColumnCount).Sum(c => c.ActualWidth);
        }

        private void UpdateLine()
        {
            // During a drag the pointer owns the line position; recomputing it here would pull the
            // line back to the old edge.
            if (_dragging)
            {
                return;
            }

            var x = GetLineX();
            var height = ActualHeight;
            // LayoutUpdated fires often, so LineChanged is raised only when the position or height
            // actually changed.
            if (_line.X1 == x && _line.X2 == x && _line.Y2 == height)
            {
                return;
            }

            _line.X1 = _line.X2 = x;
            _line.Y1 = 0;
            _line.Y2 = height;
            OnLineChanged();
        }

        protected virtual void OnLineChanged()
        {
            LineChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnLineDragged(bool dragging)
        {
            LineDragged?.Invoke(this, new EventArgs<bool>(dragging));
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var x = e.GetPosition(this).X;
            // The drag starts only if the mouse is captured. Marking the event handled keeps the
            // grid from also selecting or sorting on this press.
            if (_adornersAdded && Math.Abs(x - GetLineX()) <= LineGripDistance && CaptureMouse())
            {
                _dragging = true;
                OnLineDragged(true);
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (_dragging)
            {
                // The line follows the pointer but cannot go left of the first column's edge, and
                // listeners are told on each move.
                _line.X1 = _line.X2 = Math.Max(CellsPanelHorizontalOffset, e.GetPosition(this).X);
                OnLineDragged(true);
                e.Handled = true;
                return;
            }

            base.OnPreviewMouseMove(e);
        }

        /// <summary>
        /// Dropping the line fixes every column whose middle lies left of it.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!_dragging)
            {
                base.OnPreviewMouseLeftButtonUp(e);
                return;
            }

            // Cleared first, so the UpdateLine below is not skipped and can snap the line to a
            // column edge.
            _dragging = false;
            ReleaseMouseCapture();

            var x = e.GetPosition(this).X;
            var left = CellsPanelHorizontalOffset;
            var count = 0;
            // A column becomes fixed when its middle is at or left of the drop point. With offset
            // 20 and widths 100, 50 and 80, a drop at 150 fixes two columns (middles 70 and 145),
            // and the third (middle 210) stops the loop.
            foreach (var column in DisplayedColumns())
            {
                if (left + column.ActualWidth / 2 > x)
                {
                    break;
                }
                left += column.ActualWidth;
                count++;
            }

            FrozenColumnCount = count;
            OnLineDragged(false);
            // Layout runs first so the line is measured against the new fixed columns; in the
            // example above it snaps to 170.
            UpdateLayout();
            UpdateLine();
            e.Handled = true;
        }

        #endregion

        #region navigation and editing

        /// <summary>
        /// Starts editing the current cell; false when there is no current cell or the grid
        /// refuses (read-only cell, or an edit that cannot end).
        /// </summary>
        public bool TryBeginEdit()
        {
            // Without a current cell there is nothing to edit.
            if (!CurrentCell.IsValid)
            {
                return false;
            }

            try
            {
                // BeginEdit can throw instead of returning false, and both outcomes are reported
                // as false here.
                return BeginEdit();
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>
        /// Moves the current cell one step: Next and Previous go along the row and wrap to the
        /// next or previous row, Up and Down change row. At the first or last cell nothing moves.
        /// </summary>
        public void NavigateDirection(FocusNavigationDirection direction)
        {
            // Positions are taken among visible columns in display order; a current cell in a
            // hidden column gives index -1 and nothing moves.
            var columns = DisplayedColumns().ToList();
            if (!CurrentCell.IsValid || columns.Count == 0)
            {
                return;
            }

            var columnIndex = columns.IndexOf(CurrentCell.Column);
            var rowIndex = Items.IndexOf(CurrentCell.Item);
            if (columnIndex < 0 || rowIndex < 0)
            {
                return;
            }

            switch (direction)
            {
                case FocusNavigationDirection.Next:
                case FocusNavigationDirection.Right:
                    // Right stops at the row's last column, while Next wraps: with three columns,
                    // Next from the last cell of row 4 goes to the first cell of row 5.
                    if (++columnIndex >= columns.Count)
                    {
                        if (direction == FocusNavigationDirection.Right) return;
                        columnIndex = 0;
                        rowIndex++;
                    }
                    break;
                case FocusNavigationDirection.Previous:
                case FocusNavigationDirection.Left:
                    if (--columnIndex < 0)
                    {
                        if (direction == FocusNavigationDirection.Left) return;
                        columnIndex = columns.Count - 1;
                        rowIndex--;
                    }
                    break;
                case FocusNavigationDirection.Up:
                    rowIndex--;
                    break;
                case FocusNavigationDirection.Down:
                    rowIndex++;
                    break;
                // First and Last jump to the grid's corners. Any other direction keeps both
                // indices, so the same cell is simply committed and refocused.
                case FocusNavigationDirection.First:
                    columnIndex = 0;
                    rowIndex = 0;
                    break;
                case FocusNavigationDirection.Last:
                    columnIndex = columns.Count - 1;
                    rowIndex = Items.Count - 1;
                    break;
            }

            // Moving past the first or last row, including a wrap from either end, changes
            // nothing.
            if (rowIndex < 0 || rowIndex >= Items.Count)
            {
                return;
            }

            // Any edit in progress is committed before the current cell leaves it.
            CommitEdit();
            var item = Items[rowIndex];
            var column = columns[columnIndex];
            CurrentCell = new DataGridCellInfo(item, column);
            // Outside cell selection, the selected row follows the current cell.
            if (SelectionUnit != DataGridSelectionUnit.Cell)
            {
                SelectedItem = item;
            }
            ScrollIntoView(item, column);
            FocusCurrentCell();
        }

        /// <summary>
        /// Gives keyboard focus to the current cell, bringing it into view first when its row is
        /// not realized.
        /// </summary>
        public void FocusCurrentCell()
        {
            if (!CurrentCell.IsValid)
            {
                return;
            }

            // Rows that are not realized have no cell element yet; scrolling and a layout pass
            // create one, and the lookup is tried once more.
            var cell = GetCell(CurrentCell);
            if (cell == null)
            {
                ScrollIntoView(CurrentCell.Item, CurrentCell.Column);
                UpdateLayout();
                cell = GetCell(CurrentCell);
            }

            if (cell != null)
            {
                cell.Focus();
            }
        }

        private static DataGridCell GetCell(DataGridCellInfo cellInfo)
        {
            // Cell content is null for a row without a container; otherwise the content's parent
            // is the DataGridCell.
            var content = cellInfo.Column.GetCellContent(cellInfo.Item);
            return content == null ? null : content.Parent as DataGridCell;
        }

        public void ResetScrollToHome()
        {
            // Scrolls the ScrollViewer that UIHelper.FindChild returns to its top-left corner; if
            // none is found nothing happens.
            var scrollViewer = UIHelper.FindChild<ScrollViewer>(this, null);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToHome();
            }
        }

        #endregion

        #region settings

        /// <summary>
        /// Writes the parts of the current layout named by settings into the repository, under
        /// this grid's setting key.
        /// </summary>
        public void PersistSettings(ExtendedDataGridSettingsRepository repository, UserSettings settings)
        {
            // A null key is stored under the empty string, and the entry is created on first save.
            var key = this.GetSettingKey() ?? string.Empty;
            ExtendedDataGridSettings gridSettings;
            if (!repository.Settings.TryGetValue(key, out gridSettings))
            {
                gridSettings = new ExtendedDataGridSettings();
                repository.Settings[key] = gridSettings;
            }

            // Position, visibility and width are saved together: asking for any of them rebuilds
            // the whole column list.
            if (Includes(settings, UserSettings.ColumnPosition | UserSettings.ColumnVisibility | UserSettings.ColumnWidth))
            {
                gridSettings.Columns.Clear();
                foreach (var column in Columns)
                {
                    var columnKey = column.GetSettingKey();
                    // Columns without a setting key cannot be found again by ApplySettings, so
                    // they are not saved.
                    if (string.IsNullOrEmpty(columnKey))
                    {
                        continue;
                    }
                    gridSettings.Columns.Add(new ExtendedDataGridColumnSettings
                    {
                        Key = columnKey,
                        DisplayIndex = column.DisplayIndex,
                        Visibility = column.Visibility,
                        Width = column.Width
                    });
                }
            }

            if (Includes(settings, UserSettings.FixedColumnCount))
            {
                gridSettings.FixedColumnCount = FrozenColumnCount;
            }

            if (Includes(settings, UserSettings.Sort))
            {
                // Only the first sorted column is saved, by its setting key. When no column is
                // sorted, the stored sort becomes null, which clears any sort saved before.
                var sorted = Columns.FirstOrDefault(c => c.SortDirection.HasValue);
                gridSettings.Sort = sorted == null
                    ? (SortDescription?)null
                    : new SortDescription(sorted.GetSettingKey(), sorted.SortDirection.Value);
            }
        }

        /// <summary>
        /// Applies the parts named by settings of this grid's stored layout. Columns are found by
        /// setting key; stored columns the grid no longer has are passed over.
        /// </summary>
        public void ApplySettings(ExtendedDataGridSettingsRepository repository, UserSettings settings)
        {
            // With no repository or no stored entry for this grid's key, the grid keeps its
            // current layout.
            if (repository == null)
            {
                return;
            }

            ExtendedDataGridSettings gridSettings;
            if (!repository.Settings.TryGetValue(this.GetSettingKey() ?? string.Empty, out gridSettings))
            {
                return;
            }

            // When two columns share a key, the first in Columns receives the stored settings.
            var columnsByKey = new Dictionary<string, DataGridColumn>();
            foreach (var column in Columns)
            {
                var columnKey = column.GetSettingKey();
                if (!string.IsNullOrEmpty(columnKey) && !columnsByKey.ContainsKey(columnKey))
                {
                    columnsByKey.Add(columnKey, column);
                }
            }

            foreach (var stored in gridSettings.Columns)
            {
                DataGridColumn column;
                // Stored columns the grid no longer has are skipped, and grid columns missing from
                // the store keep their current values.
                if (stored.Key == null || !columnsByKey.TryGetValue(stored.Key, out column))
                {
                    continue;
                }
                if (Includes(settings, UserSettings.ColumnVisibility))
                {
                    column.Visibility = stored.Visibility;
                }
                if (Includes(settings, UserSettings.ColumnWidth))
                {
                    column.Width = stored.Width;
                }
            }

            if (Includes(settings, UserSettings.ColumnPosition))
            {
                // Set in ascending order so each column lands where it was stored.
                foreach (var stored in gridSettings.Columns.OrderBy(c => c.DisplayIndex))
                {
                    DataGridColumn column;
                    // Stored indices outside the current column count are skipped, since
                    // DisplayIndex must be within 0 and Columns.Count - 1.
                    if (stored.Key != null && columnsByKey.TryGetValue(stored.Key, out column)
                        && stored.DisplayIndex >= 0 && stored.DisplayIndex < Columns.Count)
                    {
                        column.DisplayIndex = stored.DisplayIndex;
                    }
                }
            }

            if (Includes(settings, UserSettings.FixedColumnCount) && gridSettings.FixedColumnCount >= 0)
            {
                // Capped at the column count, so a stored 5 on a grid with 3 columns fixes 3.
                FrozenColumnCount = Math.Min(gridSettings.FixedColumnCount, Columns.Count);
            }

            if (Includes(settings, UserSettings.Sort) && gridSettings.Sort.HasValue)
            {
                ApplySort(gridSettings.Sort.Value);
            }
        }

        private void ApplySort(SortDescription sort)
        {
            // Every column's sort glyph and the view's sort are cleared first, so at most one sort
            // is in force afterwards; an empty property name leaves the grid unsorted.
            foreach (var column in Columns)
            {
                column.SortDirection = null;
            }

            Items.SortDescriptions.Clear();
            if (string.IsNullOrEmpty(sort.PropertyName))
            {
                return;
            }

            var sortColumn = Columns.FirstOrDefault(c => c.GetSettingKey() == sort.PropertyName);
            // The view sorts by the column's SortMemberPath when it has one, since the stored name
            // is a setting key that may be a header or an explicit key rather than a property
            // path.
            var propertyName = sortColumn != null && !string.IsNullOrEmpty(sortColumn.SortMemberPath) ? sortColumn.SortMemberPath : sort.PropertyName;
            Items.SortDescriptions.Add(new SortDescription(propertyName, sort.Direction));
            if (sortColumn != null)
            {
                sortColumn.SortDirection = sort.Direction;
            }
        }

        private static bool Includes(UserSettings settings, UserSettings part)
        {
            // True when settings shares a flag with part, or any flag with UserSettings.All.
            return (settings & UserSettings.All) != 0 || (settings & part) != 0;
        }

        #endregion

        private IEnumerable<DataGridColumn> DisplayedColumns()
        {
            // Columns whose Visibility is Hidden or Collapsed are left out; the rest come in
            // on-screen order, which the line position, the drop count and navigation all rely on.
            return Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex);
        }
    }
}
