/*
 * Lays out one band of sheet rows for display by reading a stream of cell infos, ordered by row
 * and then column, and turning them into laid-out cells in a keyed destination collection.
 * GenerateRows keeps one enumerator across every row it handles. For each row it first adds cells
 * left of the visible columns whose text can spill into view, then the visible cells with
 * merged-range handling, then right-aligned cells beyond the right edge. The static SetClipRegions
 * and SetCenters run afterwards over the laid-out cells. They set each cell's text rectangle by
 * extending an "open" cell's text over empty neighbours, up to the next content cell or the
 * viewport edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Formatting;
using Sollavo.Core;
using Sollavo.Core.Layout;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Presentation.Layout
{
    public class RowLayoutEngine
    {
        /// <summary>
        /// Used only to resolve a source cell's bound element when deciding whether the cell has
        /// contents.
        /// </summary>
        private readonly ICalcModelAdaptor _calcModelAdaptor;
        private readonly IValueFormattingServices _formattingServices;
        /// <summary>
        /// Sheet layout used to look up cells by position outside the source stream, the sheet's
        /// merged and center-across ranges, and the column count that bounds scans to the right.
        /// </summary>
        private readonly ISheetLayout _owner;
        private readonly IEnumerable<MatrixCellPresentationCellInfo> _source; // in viewer layout engine, query is defer executed
        /// <summary>
        /// Its Column1 and Column2 bound the cells taken from the source. Cells outside those
        /// columns enter the output only through ScanLeft and ScanRight.
        /// </summary>
        private readonly MatrixRange _visibleRange;
         
        /// <summary>
        /// Reading state shared by every GenerateRow call of one GenerateRows pass. The source is
        /// read once, forward, so cells skipped for one row are never seen again.
        /// </summary>
        private MatrixCellPresentationCellInfo _current;
        private int _currentRowSection;
        /// <summary>
        /// True when the first source cell read for the current row lies in a different row section
        /// than the one read for the previous row. Merged cells that started above the row are then
        /// emitted again.
        /// </summary>
        private bool _isNewRowSection;
        private IEnumerator<MatrixCellPresentationCellInfo> _sourceEnum;
        private bool _sourceHasCurrent;

        public RowLayoutEngine(ISheetLayout owner, ICalcModelAdaptor calcModelAdaptor, IEnumerable<MatrixCellPresentationCellInfo> source, MatrixRange visibleRange, IValueFormattingServices formattingServices)
        {
            _owner = owner;
            _formattingServices = formattingServices;
            _calcModelAdaptor = calcModelAdaptor;
            _source = source;
            _visibleRange = visibleRange;
        }

        /// <summary>
        /// Advances the shared enumerator. When the source is exhausted, _current keeps its last
        /// value and only _sourceHasCurrent records that nothing is left.
        /// </summary>
        private bool MoveNext()
        {
            _sourceHasCurrent = _sourceEnum.MoveNext();
            if (_sourceHasCurrent)
            {
                _current = _sourceEnum.Current;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restarts reading from the first source cell. The -1 section makes the first row read
        /// differ from any non-negative section number, so that row counts as a new section.
        /// </summary>
        private void Initialize()
        {
            _sourceEnum = _source.GetEnumerator();
            MoveNext();
            _currentRowSection = -1;
            _isNewRowSection = true;
        }
         
        /// <summary>
        /// Content test for an already laid-out cell: it has formatted text, or its bound element
        /// exists and holds a non-empty value. A missing bound element counts as empty.
        /// </summary>
        private static bool HasContents(LayedOutMatrixCell cell)
        {
            return (cell.FormattedText?.Text != null) || cell.BoundElement?.Value.IsEmpty == false;
        }

        /// <summary>
        /// Resolves the element bound to the cell for the cell's own record number. No element, or
        /// an empty value, means the cell has no contents.
        /// </summary>
        private bool HasContents(MatrixCellPresentationCellInfo cpi)
        {
            int recordNum = cpi.Layout.Id.RecordNum;
            IRuntimeElement boundElement = _calcModelAdaptor.ResolveEffectiveElement(cpi.Presentation.BoundCellId, recordNum, out _);
            return boundElement != null && !boundElement.Value.IsEmpty;
        }

        private bool IsMergedOrHasContents(MatrixCellPresentationCellInfo cpi)
        {
            return cpi.Presentation.IsMerged || HasContents(cpi);
        }

        /// <summary>
        /// Finds the merged range holding the presentation position and shifts it into view
        /// coordinates. Example: range rows 5-6, columns 2-4, with presentation position (5,3) and
        /// view position (10,3), is offset by 5 rows and 0 columns, giving rows 10-11, columns 2-4.
        /// Returns InvalidRange when no merged range contains the position.
        /// </summary>
        private MatrixRange GetMergedRange(MatrixPos viewPos, MatrixPos presentationPos)
        {
            foreach (MatrixRange range in _owner.Sheet.MergedRanges)
            {
                if (range.Contains(presentationPos))
                {
                    return range.Offset(viewPos.Row - presentationPos.Row, viewPos.Column - presentationPos.Column);
                }
            }
            return MatrixRange.InvalidRange;
        }
         
        /// <summary>
        /// For General alignment, text counts as numeric when the unformatted text parses as a
        /// double in the current culture. "12.5" qualifies, while "abc" and null text do not.
        /// </summary>
        private static bool HasNumericContent(IMatrixCellPresentation cell)
        {
            IFormattedText formattedText = cell.GetFormattedText(false);
            return formattedText != null && double.TryParse(formattedText.Text, out double _);
        }

        /// <summary>
        /// Decides whether a cell's text grows leftwards. General defers to the numeric test, and
        /// any alignment value outside the listed cases throws.
        /// </summary>
        private static bool IsRightAligned(IMatrixCellPresentation cell)
        {
            switch (cell.CellFormat.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Center:
                case HorizontalAlignment.CenterAcrossCells:
                    return false;
                case HorizontalAlignment.General:
                    return HasNumericContent(cell);
                case HorizontalAlignment.Right:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Rows are processed in ascending order because the shared enumerator only moves forward.
        /// Calling it again restarts the source from its first cell.
        /// </summary>
        public void GenerateRows(int firstRow, int lastRow, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            Initialize();
            for (int r = firstRow; r <= lastRow; r++)
            {
                GenerateRow(r, dest);
            }
        }

        /// <summary>
        /// Handles one view row in three steps: left spill-in, visible cells, right spill-in. When
        /// the source is exhausted before row r, nothing at all is produced for the row, not even
        /// by the scans.
        /// </summary>
        private void GenerateRow(int r, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            // Drops source cells from rows above r. A cell on a later row stays current for a
            // later call.
            while (_sourceHasCurrent && _current.Layout.ViewPosition.Row < r)
            {
                MoveNext();
            }
            if (!_sourceHasCurrent)
            {
                return;
            }

            // The section is taken from the first source cell at or after row r, which may lie on
            // a later row.
            if (_currentRowSection != _current.Layout.Id.RowPos.Section)
            {
                _currentRowSection = _current.Layout.Id.RowPos.Section;
                _isNewRowSection = true;
            }
            else
            {
                _isNewRowSection = false;
            }

            // Look to the left for right aligned cells that output at at least radius left
            ScanLeft(r, dest);

            // inMerged and mergedRange track the merged range last emitted on this row, so that
            // the other cells it covers are consumed without output.
            bool inMerged = false;
            MatrixRange mergedRange = MatrixRange.InvalidRange;

            // The last cell emitted on this row, which decides whether ScanRight runs.
            // inThisSector lets the loop read past the visible right edge while a center-across
            // run continues.
            LayedOutMatrixCell lastCenteredOpen = null;
            bool inThisSector = false;

            // Initialize with current = first cell
            while (_sourceHasCurrent && _current.Layout.ViewPosition.Row == r && (_current.Layout.ViewPosition.Column <= _visibleRange.Column2 || inThisSector))
            {
                // The loop takes cells of row r up to the visible right edge, and further only
                // while inThisSector is set.
                IMatrixCellPresentation currentPresentation = _current.Presentation;

                bool skip = false;
                // A cell inside the merged range already handled is skipped. The first cell
                // outside the range ends merged mode and is processed normally.
                if (inMerged)
                {
                    if (mergedRange.Contains(_current.Layout.ViewPosition))
                    {
                        skip = true;
                    }
                    else
                    {
                        inMerged = false; // no longer in merged cell, process this cell, too
                    }
                }
                // A center-across run ends at the first cell with another alignment. If that cell
                // lies beyond the visible edge, it is consumed without output and the loop
                // condition stops the row on the next pass.
                if (inThisSector && currentPresentation.CellFormat.HorizontalAlignment != HorizontalAlignment.CenterAcrossCells)
                {
                    // Require loop to check if merged
                    inThisSector = false;
                    if (_current.Layout.ViewPosition.Column > _visibleRange.Column2)
                    {
                        skip = true; // Dont process this cell
                    }
                }

                if (!skip)
                {
                    // Merged cells are emitted once per range, as one laid-out cell covering the
                    // whole range.
                    if (currentPresentation.IsMerged)
                    {
                        mergedRange = GetMergedRange(_current.Layout.ViewPosition, currentPresentation.CellPosition);
                        inMerged = true;
                        // A range that began on an earlier row is emitted only in a new row
                        // section. Otherwise it was already emitted on its first row.
                        if (_isNewRowSection || mergedRange.Row1 == r) // not in center cells and on right row
                        {
                            // Reading from the range's top-left cell, the current cell supplies
                            // the data. Otherwise the base cell at the range's top-left is fetched
                            // from the owner.
                            if (_current.Layout.ViewPosition == mergedRange.Cell1)
                            {
                                lastCenteredOpen = ToLayoutCell(_current, r, mergedRange, dest);
                            }
                            else
                            {
                                // The laid-out item is then keyed by the base cell's id, not by
                                // the current cell's id.
                                MatrixCellPresentationCellInfo baseCell = _owner.GetMatrixCell(mergedRange.Cell1);
                                if (baseCell.Layout.Id.InSameBlock(_current.Layout.Id)) // dont output if base cell is in another section
                                {
                                    lastCenteredOpen = ToLayoutCell(baseCell, r, mergedRange, dest);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Not merged, consider last open closed earlier
                        lastCenteredOpen = ToLayoutCell(_current, r, _current.Layout.ViewPosition.AsRange(), dest);
                    }

                    // Only a processed cell can start a center-across run. Skipped cells leave
                    // inThisSector unchanged.
                    inThisSector = currentPresentation.CellFormat.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells;
                }

                // Advances as MoveNext does, consuming the cell whether or not it was emitted.
                _sourceHasCurrent = _sourceEnum.MoveNext();
                if (_sourceHasCurrent)
                {
                    _current = _sourceEnum.Current;
                }
            }

            // ScanRight is skipped when the right edge is already covered, either by a merged
            // range reaching Column2 or beyond, or by a non-center-across cell with contents whose
            // range reaches Column2.
            bool goToNextRow = true;
            if (lastCenteredOpen != null)
            {
                var lastOpen = lastCenteredOpen;
                // Checks that the last emitted cell belongs to the merged range still being
                // tracked.
                if (inMerged && mergedRange.Contains(lastCenteredOpen.KeyPosition.PresentationModelPosition))
                {
                    if (mergedRange.Column2 >= _visibleRange.Column2)
                    {
                        goToNextRow = false;
                    }
                }
                else if (lastCenteredOpen.Range.Column2 >= _visibleRange.Column2 && HasContents(lastOpen) && lastOpen.CellPresentation.CellFormat.HorizontalAlignment != HorizontalAlignment.CenterAcrossCells)
                {
                    goToNextRow = false;
                }
            }

            if (goToNextRow)
            {
                ScanRight(r, dest);
            }
        }
         
        /// <summary>
        /// Sets the horizontal text center of every cell that has text. Merged and center-across
        /// cells centre on their text rectangle, which can be wider than the cell. Other cells
        /// centre on their own bounds. Call it after SetClipRegions, which sets those rectangles.
        /// </summary>
        public static void SetCenters(IEnumerable<LayedOutMatrixCell> cells)
        {
            foreach (LayedOutMatrixCell cell in cells.Where(c => c.HasText))
            {
                if (cell.IsMerged)
                {
                    cell.TextHorizontalCenter = cell.TextRect.HorizontalCenter();
                    cell.ModelTextHorizontalCenter = cell.ModelTextRect.HorizontalCenter();
                }
                else if (cell.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells)
                {
                    cell.TextHorizontalCenter = cell.TextRect.HorizontalCenter();
                    cell.ModelTextHorizontalCenter = cell.ModelTextRect.HorizontalCenter();
                }
                else
                {
                    cell.TextHorizontalCenter = cell.ScreenLocation.HorizontalCenter();
                    cell.ModelTextHorizontalCenter = cell.ModelDimensions.HorizontalCenter();
                }
            }
        }

        /// <summary>
        /// Ends the text extent of the open cell at the left edge of current, then opens current
        /// when setAsOpen is true. Example: open TextRect.Left 100 and current ScreenLocation.Left
        /// 250 give a width of 150. Word-wrapped text, and text in a center-across run, keep their
        /// width.
        /// </summary>
        private static void CloseLastOpen(ref LayedOutMatrixCell lastOpen, ref bool inCenterAcrossCells, LayedOutMatrixCell current, bool setAsOpen)
        {
            // CellPresentation.WordWrap may be true from autocenter, so use cached FormattedHeight which already accounted for it
            if (lastOpen != null)
            {
                if (lastOpen.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells)
                {
                    // For an open center-across cell, only the Alt rectangles are stretched. The
                    // main rectangles keep the center-across range.
                    lastOpen.AltModelTextRect = new RectDimension {Left = lastOpen.AltModelTextRect.Left, Top = lastOpen.ModelDimensions.Top, Width = current.ModelDimensions.Left - lastOpen.AltModelTextRect.Left, Height = lastOpen.ModelDimensions.Height };
                    lastOpen.AltTextRect = new RectInt {Left = lastOpen.AltTextRect.Left, Top = lastOpen.ScreenLocation.Top, Width = current.ScreenLocation.Left - lastOpen.AltTextRect.Left, Height = lastOpen.ScreenLocation.Height };
                }
                else
                {
                    lastOpen.ModelTextRect = new RectDimension {Left = lastOpen.ModelTextRect.Left, Top = lastOpen.ModelDimensions.Top, Width = inCenterAcrossCells || lastOpen.WordWrap ? lastOpen.ModelTextRect.Width : current.ModelDimensions.Left - lastOpen.ModelTextRect.Left, Height = lastOpen.ModelDimensions.Height };
                    lastOpen.TextRect = new RectInt {Left = lastOpen.TextRect.Left, Top = lastOpen.ScreenLocation.Top, Width = inCenterAcrossCells || lastOpen.WordWrap ? lastOpen.TextRect.Width : current.ScreenLocation.Left - lastOpen.TextRect.Left, Height = lastOpen.ScreenLocation.Height };
                }
            }

            // The run flag is always cleared here. Callers that need it set it again after this
            // call.
            inCenterAcrossCells = false;
            lastOpen = setAsOpen ? current : null;
        }

        /// <summary>
        /// Expects cells ordered by KeyRow and then left to right within each row. For each row it
        /// tracks the open cell whose text may still grow to the right. It also tracks the right
        /// edge of the last cell with contents, which is where center- and right-aligned text may
        /// start.
        /// </summary>
        public static void SetClipRegions(ISheetLayout sheet, IEnumerable<LayedOutMatrixCell> cells, IViewportMapping viewportMapping)
        {
            // An empty sequence leaves every cell untouched and skips FinishRow.
            IEnumerator<LayedOutMatrixCell> cellEnum = cells.GetEnumerator();
            if (!cellEnum.MoveNext())
            {
                return;
            }

            LayedOutMatrixCell lastOpen;
            bool inCenterAcrossCells;
            // Each outer pass handles one row. The inner loop stops on the first cell of the next
            // row without advancing, so that cell is read again as the first cell of the new pass.
            for(;;)
            { 
                int row = cellEnum.Current.KeyRow;
                // At the start of a row the left limit is zero, so center- or right-aligned text
                // can reach back to the row's start.
                Dimension rightOfLast = Dimension.Zero;
                int rightOfLastBumpedOffset = 0;
                lastOpen = null;
                inCenterAcrossCells = false;
                bool nextRow = false;
                // When the sheet defines explicit center-across ranges, they set the text
                // rectangle directly. Otherwise the extent is built by the empty-cell extension
                // below.
                bool hasCenterAcorssCells = sheet.Sheet.CenterAcrossRanges.Any();
                do
                {
                    var cell = cellEnum.Current;
                    // A cell from a later row ends this row, so the open cell is finished against
                    // the viewport edge.
                    if (cell.KeyRow > row)
                    {
                        FinishRow(lastOpen, inCenterAcrossCells, viewportMapping);
                        nextRow = true;
                        break;
                    }

                    // A merged cell closes the open cell without opening itself. Its text is
                    // confined to its own bounds and becomes the new left limit.
                    if (cell.IsMerged)
                    {
                        CloseLastOpen(ref lastOpen, ref inCenterAcrossCells, cell, false);

                        cell.TextRect = cell.ScreenLocation;
                        cell.ModelTextRect = cell.ModelDimensions;

                        cell.AltTextRect = cell.TextRect;
                        cell.AltModelTextRect = cell.ModelTextRect;

                        cell.TextHorizontalCenter = cell.ScreenLocation.Left + cell.ScreenLocation.Width / 2;
                        cell.ModelTextHorizontalCenter = cell.ModelDimensions.Left + cell.ModelDimensions.Width / 2;
                        
                        // The +1 keeps later text one pixel right of this cell's right edge.
                        rightOfLast = cell.ModelDimensions.Right();
                        rightOfLastBumpedOffset = cell.ScreenLocation.Right() + 1; // dont overlap borders
                    }
                    else if (cell.HasContent)
                    {
                        // The alignment sets where the text may begin and whether the cell stays
                        // open to grow to the right.
                        switch (cell.HorizontalAlignment)
                        {
                            // search right/down t - more content limit
                            case HorizontalAlignment.Left:
                                // Left-aligned text starts at the cell's own left edge and stays
                                // open, so it can run over empty cells to the right.
                                cell.TextRect = cell.ScreenLocation;
                                cell.ModelTextRect = cell.ModelDimensions;
                                CloseLastOpen(ref lastOpen, ref inCenterAcrossCells, cell, true);
                                break;

                            // search left - new horizontal alignment limit 
                            // search right/down - more content limit
                            case HorizontalAlignment.Center:
                                // Centered text may reach left to just past the last content cell
                                // and also stays open to grow to the right.
                                cell.TextRect = cell.ScreenLocation.WithLeft(rightOfLastBumpedOffset);
                                cell.ModelTextRect = cell.ModelDimensions.WithLeft(rightOfLast);
                                CloseLastOpen(ref lastOpen, ref inCenterAcrossCells, cell, true);
                                break;

                            // search left- more content or new horizontal alignment
                            // search right/down - new horizontal alignment limit
                            case HorizontalAlignment.Right:
                                // Right-aligned text may reach left to just past the last content
                                // cell but is not opened, so it never grows to the right.
                                cell.TextRect = cell.ScreenLocation.WithLeft(rightOfLastBumpedOffset);
                                cell.ModelTextRect = cell.ModelDimensions.WithLeft(rightOfLast);
                                CloseLastOpen(ref lastOpen, ref inCenterAcrossCells, cell, false);
                                break;

                            // search left - clip to extents until empty
                            // search right/down- clip to extents until empty
                            case HorizontalAlignment.CenterAcrossCells:
                                // With explicit ranges, the text rectangle is the first range
                                // whose screen top-left matches this cell's top-left. When no
                                // range matches, the rectangles keep their earlier values.
                                if (hasCenterAcorssCells)
                                { 
                                    var centerRanges = from c in sheet.Sheet.CenterAcrossRanges
                                                       select new { c, screenLocation = sheet.MatrixRangeToScreenLocation(c) } into a
                                                       where a.screenLocation.Top == cell.ScreenLocation.Top
                                                       where a.screenLocation.Left == cell.ScreenLocation.Left
                                                       select new Tuple<MatrixRange, RectInt>(a.c, a.screenLocation);
                                    if (centerRanges.Any())
                                    {
                                        var range = centerRanges.First();
                                        cell.TextRect = range.Item2;
                                        cell.ModelTextRect = sheet.MatrixRangeToModelDimensions(range.Item1);
                                    }
                                }
                                else
                                {
                                    cell.TextRect = cell.ScreenLocation;
                                    cell.ModelTextRect = cell.ModelDimensions;
                                }
                                // The Alt rectangles record the free space around the text: from
                                // just past the last content cell, and then grown to the right
                                // like an open cell.
                                cell.AltTextRect = cell.ScreenLocation.WithLeft(rightOfLastBumpedOffset);
                                cell.AltModelTextRect = cell.ModelDimensions.WithLeft(rightOfLast);
                                CloseLastOpen(ref lastOpen, ref inCenterAcrossCells, cell, true);
                                // The run flag is set only without explicit ranges, so the
                                // empty-cell branch below extends this cell instead.
                                if (!hasCenterAcorssCells)
                                {
                                    inCenterAcrossCells = true; // new variable used only for center across cells
                                }
                                break;

                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                        rightOfLast = cell.ModelDimensions.Right();
                        rightOfLastBumpedOffset = cell.ScreenLocation.Right() + 1; // dont overlap borders
                    }
                    else if (inCenterAcrossCells && !hasCenterAcorssCells)
                    {
                        // Empty cell extends the open center across cells text
                        if (cell.CellPresentation.CellFormat.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells)
                        {
                            // An empty cell also marked center-across widens the run's main text
                            // rectangle to this cell's right edge. On screen the +1 makes the
                            // width reach that edge inclusively.
                            lastOpen.ModelTextRect = new RectDimension()
                            {
                                Left = lastOpen.ModelTextRect.Left,
                                Top = lastOpen.ModelDimensions.Top,
                                Width = cell.ModelDimensions.Right() - lastOpen.ModelTextRect.Left,
                                Height = lastOpen.ModelDimensions.Height,
                            };

                            lastOpen.TextRect = new RectInt
                            {
                                Left = lastOpen.TextRect.Left,
                                Top = lastOpen.ScreenLocation.Top,
                                Width = cell.ScreenLocation.Right() - lastOpen.TextRect.Left + 1, // don't touch border
                                Height = lastOpen.ScreenLocation.Height,
                            };
                        }

                        // Every empty cell in the run, whatever its alignment, widens the Alt
                        // rectangles.
                        lastOpen.AltModelTextRect = new RectDimension()
                        {
                            Left = lastOpen.AltModelTextRect.Left,
                            Top = lastOpen.ModelDimensions.Top,
                            Width = cell.ModelDimensions.Right() - lastOpen.AltModelTextRect.Left,
                            Height = lastOpen.ModelDimensions.Height,
                        };

                        lastOpen.AltTextRect = new RectInt
                        {
                            Left = lastOpen.AltTextRect.Left,
                            Top = lastOpen.ScreenLocation.Top,
                            Width = cell.ScreenLocation.Right() - lastOpen.AltTextRect.Left + 1, // don't touch border
                            Height = lastOpen.ScreenLocation.Height,
                        };
                    }

                } while (cellEnum.MoveNext());

                // The enumeration ended inside the row, so the loop stops and the last row is
                // finished below.
                if (!nextRow)
                {
                    break;
                }
            }
            FinishRow(lastOpen, inCenterAcrossCells, viewportMapping); // finish last row
        }

        /// <summary>
        /// Stretches the row's still-open cell to the right edge of the viewport. Word-wrapped
        /// cells keep their own width.
        /// </summary>
        private static void FinishRow(LayedOutMatrixCell lastOpen, bool inCenterAcrossCells, IViewportMapping viewportMapping)
        {
            if (lastOpen != null)
            {
                // Skipped for center-across cells, whose main rectangle is the range or run
                // already set.
                if (!inCenterAcrossCells && lastOpen.HorizontalAlignment != HorizontalAlignment.CenterAcrossCells)
                {
                    // Example: ModelTextRect.Left 40 and a model viewport right edge of 300 give a
                    // width of 260.
                    lastOpen.ModelTextRect = new RectDimension()
                    {
                        Left = lastOpen.ModelTextRect.Left,
                        Top = lastOpen.ModelDimensions.Top,
                        Width = lastOpen.WordWrap ? lastOpen.ModelDimensions.Width : viewportMapping.ModelViewport.Right() - lastOpen.ModelTextRect.Left,
                        Height = lastOpen.ModelDimensions.Height,
                    };

                    lastOpen.TextRect = new RectInt
                    {
                        Left = lastOpen.TextRect.Left,
                        Top = lastOpen.ScreenLocation.Top,
                        Width = lastOpen.WordWrap ? lastOpen.TextRect.Width : viewportMapping.DeviceViewport.Right() - lastOpen.TextRect.Left,
                        Height = lastOpen.ScreenLocation.Height,
                    };
                }

                // A center-across cell instead extends its Alt rectangles to the viewport edge.
                if (lastOpen.HorizontalAlignment == HorizontalAlignment.CenterAcrossCells)
                {
                    lastOpen.AltModelTextRect = new RectDimension()
                    {
                        Left = lastOpen.AltModelTextRect.Left,
                        Top = lastOpen.ModelDimensions.Top,
                        Width = lastOpen.WordWrap ? lastOpen.ModelDimensions.Width : viewportMapping.ModelViewport.Right() - lastOpen.AltModelTextRect.Left,
                        Height = lastOpen.ModelDimensions.Height,
                    };

                    lastOpen.AltTextRect = new RectInt
                    {
                        Left = lastOpen.AltTextRect.Left,
                        Top = lastOpen.ScreenLocation.Top,
                        Width = lastOpen.WordWrap ? lastOpen.TextRect.Width : viewportMapping.DeviceViewport.Right() - lastOpen.AltTextRect.Left,
                        Height = lastOpen.ScreenLocation.Height,
                    };

                 }
            }
        }
         
        /// <summary>
        /// Fills or reuses the destination item keyed by the cell's layout id, so repeated calls
        /// for one id overwrite the same item. A single-cell range copies the cell's own geometry,
        /// while a larger range is spanned by GetMergedCellLayout.
        /// </summary>
        private LayedOutMatrixCell ToLayoutCell(MatrixCellPresentationCellInfo cellInfo, int keyRow, MatrixRange range, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            LayedOutMatrixCell layedOutCell;
            // Cells added by ScanLeft and ScanRight, and non-merged visible cells, arrive here as
            // single-cell ranges.
            if (range.IsSingleCell)
            {
                layedOutCell = dest.GetOrCreateItem(cellInfo.Layout.Id);
                layedOutCell.RecordNumber = cellInfo.Layout.Id.RecordNum;
                layedOutCell.KeyRow = keyRow;
                layedOutCell.Range = range;
                layedOutCell.CellPresentation = cellInfo.Presentation;
                layedOutCell.ModelDimensions = cellInfo.Layout.ModelDimensions;
                layedOutCell.ModelTextRect = layedOutCell.ModelDimensions;
                layedOutCell.ScreenLocation = cellInfo.Layout.ScreenLocation;
                layedOutCell.PrintLocation = cellInfo.Layout.PrintLocation;
                layedOutCell.IsMerged = false;
            }
            else
            {
                layedOutCell = GetMergedCellLayout(cellInfo, keyRow, range, dest);
            }

            // These are resolved from the presentation stored on the item. For merged ranges this
            // is the top-left base cell's presentation.
            layedOutCell.VerticalAlignment = layedOutCell.CellPresentation.VerticalAlignmentResolve();
            layedOutCell.WordWrap = layedOutCell.CellPresentation.WordWrapResolve();
            layedOutCell.OcrAlignment = layedOutCell.CellPresentation.OcrAlignmentResolve();

            // Both updates run after every layout field above is assigned.
            layedOutCell.UpdateBinding();

            layedOutCell.UpdateFormattedText();

            return layedOutCell;
        }

        /// <summary>
        /// Builds one laid-out cell spanning the whole merged range. Its bounds run from the
        /// top-left visible cell to the bottom-right one, and its formatting comes from the range's
        /// top-left cell.
        /// </summary>
        private LayedOutMatrixCell GetMergedCellLayout(MatrixCellPresentationCellInfo cellInfo, int keyRow, MatrixRange range, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            
            VisibleCellInfo topLeftCell;
            VisibleCellInfo bottomRightCellInfo;
            // Reuses the given cell's layout for whichever corner it occupies and asks the owner
            // for the other corner or corners.
            if (range.Cell1 == cellInfo.Layout.ViewPosition)
            {
                topLeftCell = cellInfo.Layout;
                bottomRightCellInfo = _owner.GetVisibleCellInfo(range.Cell2);
            }
            else if (range.Cell2 == cellInfo.Layout.ViewPosition)
            {
                topLeftCell = _owner.GetVisibleCellInfo(range.Cell1);
                bottomRightCellInfo = cellInfo.Layout;
            }
            else
            {
                topLeftCell = _owner.GetVisibleCellInfo(range.Cell1);
                bottomRightCellInfo = _owner.GetVisibleCellInfo(range.Cell2);
            }

            int left = topLeftCell.ScreenLocation.Left;
            int top = topLeftCell.ScreenLocation.Top;
            // Screen widths include both edge pixels. Example: left 100 and a bottom-right Right()
            // of 249 give a width of 150.
            RectInt screenLocation = new RectInt
            {
                Left = left,
                Top = top,
                Width = bottomRightCellInfo.ScreenLocation.Right() - left + 1,
                Height = bottomRightCellInfo.ScreenLocation.Bottom() - top + 1,
            };

            Dimension modelLeft = topLeftCell.ModelDimensions.Left;
            Dimension modelTop = topLeftCell.ModelDimensions.Top;
            // Model extents are plain differences of edges, without the pixel +1 used on screen.
            RectDimension modelDimensions = new RectDimension
            {
                Left=modelLeft,
                Top=modelTop,
                Width = bottomRightCellInfo.ModelDimensions.Right() - modelLeft,
                Height=bottomRightCellInfo.ModelDimensions.Bottom()-modelTop,
            };
            
            // Text, format and the merged flag come from the top-left cell whenever the given cell
            // is elsewhere in the range.
            var baseCell = cellInfo.Presentation;
            if (cellInfo.Layout.ViewPosition != range.Cell1)
            {
                baseCell = _owner.GetMatrixCellPresentationFromViewPos(range.Cell1);
            }

            // The print rectangle is taken from the far edges, the left plus the width and the top
            // plus the height of the bottom-right cell.
            RectFloat printLocation = new RectFloat(
                topLeftCell.PrintLocation.Left,
                topLeftCell.PrintLocation.Top,
                bottomRightCellInfo.PrintLocation.Left + bottomRightCellInfo.PrintLocation.Width - topLeftCell.PrintLocation.Left,
                bottomRightCellInfo.PrintLocation.Top + bottomRightCellInfo.PrintLocation.Height - topLeftCell.PrintLocation.Top);
             
            // The item key is the given cell's id, even when its presentation came from the base
            // cell.
            LayedOutMatrixCell layedOutCell = dest.GetOrCreateItem(cellInfo.Layout.Id);
            layedOutCell.RecordNumber = cellInfo.Layout.Id.RecordNum;
            layedOutCell.KeyRow = keyRow;
            layedOutCell.Range = range;
            layedOutCell.CellPresentation = baseCell;
            layedOutCell.ModelDimensions = modelDimensions;
            layedOutCell.ModelTextRect = modelDimensions;
            layedOutCell.ScreenLocation = screenLocation;
            layedOutCell.PrintLocation = printLocation;
            layedOutCell.IsMerged = baseCell.IsMerged;
            return layedOutCell;
        }

        /// <summary>
        /// Moves pos to the next column on the same row that has a cell, up to the sheet's last
        /// column. Columns without a cell are passed over. pos is changed only on success.
        /// </summary>
        private bool TryGetNextMatrixCellToRight(ref MatrixPos pos, out MatrixCellPresentationCellInfo cell)
        {
            var nextPos = pos.ToRight;
            // The scan stops once the column passes the owner's positioned column count.
            while (nextPos.Column <= _owner.PositionedCols.Count)
            {
                MatrixCellPresentationCellInfo cellInfo = _owner.GetMatrixCell(nextPos); // stop on radius
                if (cellInfo != null)
                {
                    cell = cellInfo;
                    pos = nextPos;
                    return true;
                }
                nextPos = nextPos.ToRight;
            }
            cell = null;
            return false;
        }

        // for print only - screen does interpolate

        private void ScanRight(int r, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            // Looks right of the visible edge for the first cell that has contents or is merged.
            // Only when that cell is right-aligned, whose text grows leftwards into view, are it
            // and every cell between it and the edge emitted.
            bool hasRightAlignedCell = false;
            MatrixPos pos = new MatrixPos(r, _visibleRange.Column2);
            MatrixCellPresentationCellInfo cell;
            // Cells without a presentation, or without contents, are passed over. Merged cells and
            // non-right-aligned content end the search with nothing emitted.
            while (TryGetNextMatrixCellToRight(ref pos, out cell))
            {
                IMatrixCellPresentation cellPresentation = cell.Presentation;
                if (cellPresentation != null)
                {
                    if (cellPresentation.IsMerged)
                    {
                        break; // quit
                    }

                    if (HasContents(cell))
                    {
                        // Unlike ScanLeft, only explicit Right alignment counts here. General
                        // numeric text does not.
                        if (cellPresentation.CellFormat.HorizontalAlignment != HorizontalAlignment.Right)
                        {
                            break; // quit
                        }
                        hasRightAlignedCell = true;
                        break;
                    }
                }
            }
            if (hasRightAlignedCell)
            {
                // pos now holds the found cell. The walk restarts at the edge and, after its last
                // step, also emits the cell at pos.
                var cell2 = new MatrixPos(r, _visibleRange.Column2);
                while (cell2 < pos && TryGetNextMatrixCellToRight(ref cell2, out cell))
                {
                    if (cell.Presentation != null)
                    {
                        ToLayoutCell(cell, cell2.Row, cell2.AsRange(), dest);
                    }
                }
            }
        }

        /// <summary>
        /// Looks left of the visible columns for text that can spill right into view. On finding
        /// the nearest cell with non-right-aligned contents, it emits that cell and every cell from
        /// it up to the visible range.
        /// </summary>
        private void ScanLeft(int r, IWrinkle<LayedOutMatrixCell, ViewPosId> dest)
        {
            // A merged cell or content in the first visible column would cover any spill-in, so
            // the scan is skipped. The test reads whatever source cell is current after
            // GenerateRow advanced to row r.
            bool scanForRightAlignedText = true;
            if (_sourceHasCurrent)
            {
                bool currentIsFirstColumn = _current.Layout.ViewPosition.Column == _visibleRange.Column1;
                if (currentIsFirstColumn && IsMergedOrHasContents(_current))
                {
                    scanForRightAlignedText = false;
                }
            }

            if (!scanForRightAlignedText)
            {
                return;
            }
            
            MatrixPos rightPrevious = new MatrixPos(r, _visibleRange.Column1); // radius left of last processed cell between 2 rows
            // Searches leftwards to column 1. When nothing qualifies, rightPrevious ends at column
            // 1, and every cell from there to the visible edge is emitted.
            while(rightPrevious.Column > 1)
            {
                rightPrevious = rightPrevious.ToLeft;
                MatrixCellPresentationCellInfo infoCell = _owner.GetMatrixCell(rightPrevious);
                if (infoCell != null && infoCell.Presentation != null)
                {
                    var cell = infoCell.Presentation;
                    // A merged cell or right-aligned text nearest the edge blocks the scan, and
                    // nothing is emitted.
                    if (cell.IsMerged)
                    {
                        return;
                    }
                    if (HasContents(infoCell))
                    {
                        if (IsRightAligned(cell))
                        {
                            return;
                        }
                        break;
                    }
                }
            }

            // Emits cells, including empty ones, from the found column rightward until the
            // position enters the visible range.
            while (!_visibleRange.Contains(rightPrevious))
            {
                MatrixCellPresentationCellInfo infoCell = _owner.GetMatrixCell(rightPrevious);
                if (infoCell != null && infoCell.Presentation != null)
                {
                    ToLayoutCell(infoCell, rightPrevious.Row, rightPrevious.AsRange(), dest);
                }
                rightPrevious = rightPrevious.ToRight;
            }
        }
    }
}
