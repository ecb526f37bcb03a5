/*
 * Turns raw WPF keyboard, text, mouse-button and mouse-wheel events on a spreadsheet-style sheet
 * into selection changes, edits, checkbox toggles, zoom and scroll changes, and moves between
 * cells and sheets. Input events enter through the overridden handlers, which call into the sheet
 * view model for hit testing, selection and editing. Navigation comes in three kinds: plain
 * adjacent moves, a search for the nearest navigable cell in a direction, and tab-order movement,
 * and all three end in SetNavigationSelection. Two instance flags carry state between events: one
 * so a checkbox flipped on mouse-down is not flipped again on mouse-up, and one that swallows a
 * single key press.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;
using Gibraltar.Agent;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    /// <summary>
    /// Keyboard and mouse handler for a SheetViewModel. It keeps per-instance state between events,
    /// so one instance should serve one stream of input. Flags such as AllowSelectionOfUnboundCells
    /// and AllowEditOfUnboundCells come from the base class and decide whether clicks and arrows
    /// may land on cells with no bound data.
    /// </summary>
    public class ClientAppSheetUiEventHandler : SheetUiEventHandlerBase<SheetViewModel>
    {
        /// <summary>
        /// Text that toggles a boolean cell instead of being typed into it. Matching ignores case,
        /// so "x", "X", "y", "Y" and a single space all flip the value.
        /// </summary>
        private readonly HashSet<string> _sets = new(["X", " ", "Y"], StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set when MouseButtonDown has already flipped an overridable checkbox. The following
        /// LeftButtonUp then skips its own flip, so one click changes the value once. It is reset
        /// at the start of every button press.
        /// </summary>
        private bool _checkOverridenHandled = false;
        /// <summary>
        /// One-shot flag set by IgnoreNextKeyDown and cleared by the next PreviewKeyDown, which
        /// then does nothing.
        /// </summary>
        private bool _ignoreNextKeyDown = false;

        /// <summary>
        /// Toggles the active edit control's boolean value after a click. It acts only when the
        /// control is a boolean model, and does nothing when the mouse-down of the same click
        /// already toggled an overridable cell. A rich edit control is toggled only when pt falls
        /// inside it; any other boolean control is toggled wherever the click landed.
        /// </summary>
        protected void FlipValueIfCheckBox(SheetViewModel context, Point pt)
        {
            var control = context.ActiveEditControl;
            if (control is { IsBooleanModel: true })
            {
                // Skip the toggle when the mouse-down handler already flipped this overridable
                // checkbox, so the value does not flip back.
                if (context.SelectedCellPresentation != null
                        && context.SelectedCellPresentation.LockState == CellPresentationLockState.Overridable
                        && _checkOverridenHandled)
                {
                    return;
                }

                // click outside checkbox when clicked the cell
                if (control is RichEditViewModel edit && edit.Contains(pt) || control is not RichEditViewModel)
                {
                    // Because && binds tighter than ||, this line is reached for a
                    // non-RichEditViewModel control, or for a rich edit whose bounds contain pt.
                    control.SetValue(!control.BooleanValue, false);
                }
            }
        }

        /// <summary>
        /// Routes typed text into the active cell editor. It first starts an edit, then either
        /// toggles a boolean cell or forwards each character to the editor.
        /// </summary>
        public override void TextInput(SheetViewModel sheetModel, TextCompositionEventArgs e)
        {
            // Null or empty text, and a lone ESC character (code 27), are left unhandled so other
            // handlers can still act on them.
            if (e == null || string.IsNullOrEmpty(e.Text) || (e.Text.Length == 1 && (e.Text.ToCharArray())[0] == 27))
            {
                return; // nothing interesting to do
            }

            // If the cell cannot enter edit mode, the event stays unhandled and the text is
            // dropped here.
            if (!sheetModel.BeginEdit())
            {
                return; // can't edit this cell!
            }

            // The event is marked handled before the control check, so once editing starts the
            // text never reaches other handlers, even when no edit control exists.
            e.Handled = true;
            var control = sheetModel.ActiveEditControl;
            if (control == null)
            {
                return;
            }

            // Boolean cells take no text: a toggle character from _sets flips the value, and any
            // other text is swallowed.
            if (control.IsBooleanModel)
            {
                if (_sets.Contains(e.Text))
                {
                    control.SetValue(!control.BooleanValue, false);
                }

                return;
            }

            // Formula entry is blocked by dropping the whole input when it begins with "=" and the
            // sheet disallows formulas. Text such as "a=b" still passes because only the first
            // character is checked.
            if (!sheetModel.AllowFormulaInput && e.Text.StartsWith("="))
            {
                return;
            }

            // Characters are sent one at a time, so multi-character compositions reach the editor
            // in their original order.
            foreach (var ch in e.Text)
            {
                control.SendChar(ch);
            }
        }

        /// <summary>
        /// Makes the next PreviewKeyDown a no-op. Only one key is skipped, however many times this
        /// is called before it.
        /// </summary>
        public void IgnoreNextKeyDown()
        {
            _ignoreNextKeyDown = true;
        }

        /// <summary>
        /// Maps navigation and command keys before the focused control sees them. Handled is set
        /// only for keys this handler acts on, so unlisted keys, F2, and unmodified PageUp/PageDown
        /// still reach the control.
        /// </summary>
        public override void PreviewKeyDown(SheetViewModel sheetModel, KeyEventArgs e)
        {
            // Consuming the flag here means exactly one key press is ignored, and that press is
            // not marked handled.
            if (_ignoreNextKeyDown)
            {
                _ignoreNextKeyDown = false;
                return;
            }

            switch (e.Key)
            {
                // Tab and Enter share one path: both move along the tab order, and Shift reverses
                // it inside NavigateTab.
                case Key.Tab:
                case Key.Enter:
                    e.Handled = true;
                    NavigateTab(sheetModel);
                    break;

                // Backspace and Delete both clear the whole cell value rather than a single
                // character.
                case Key.Back:
                case Key.Delete:
                    e.Handled = true;
                    DeleteFieldValue(sheetModel);
                    break;

                // F2 starts editing but leaves the event unhandled, so the control still receives
                // the key.
                case Key.F2:
                    sheetModel.BeginEdit();
                    break;
                // Escape is swallowed without any action, which stops it from reaching the focused
                // control.
                case Key.Escape:
                    e.Handled = true;
                    break;
                case Key.Left:
                    e.Handled = true;
                    NavigateLeft(sheetModel);
                    break;
                case Key.Up:
                    e.Handled = true;
                    NavigateUp(sheetModel);
                    break;
                case Key.Right:
                    e.Handled = true;
                    NavigateRight(sheetModel);
                    break;
                case Key.Down:
                    e.Handled = true;
                    NavigateDown(sheetModel);
                    break;
                // The modifier test is an exact match, so Ctrl+Shift+PageDown does not switch
                // sheets.
                case Key.Next: // page down
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        e.Handled = true;
                        MoveNextSheet(sheetModel);
                    }
                    break;

                case Key.Prior: // page up
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        e.Handled = true;
                        MovePrevSheet(sheetModel);
                    }
                    break;

                // Shift+F9 only sends a debug command naming "DumpPrecedents" to the view model;
                // what it does is decided there.
                case Key.F9:
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        e.Handled = true;
                        DumpPrecedents(sheetModel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Asks the active form view to activate the sheet before this one. A null model, form set
        /// or active form view makes this a silent no-op.
        /// </summary>
        public static void MovePrevSheet(SheetViewModel model)
        {
            if (model == null || model.FormsetViewModel == null || model.FormsetViewModel.ActiveFormView == null)
            {
                return;
            }

            model.FormsetViewModel.ActiveFormView.SetActiveView(FocusNavigationDirection.Previous, model);
        }

        /// <summary>
        /// Mirror of MovePrevSheet that activates the following sheet, with the same null guards.
        /// </summary>
        public static void MoveNextSheet(SheetViewModel model)
        {
            if (model == null || model.FormsetViewModel == null || model.FormsetViewModel.ActiveFormView == null)
            {
                return;
            }

            model.FormsetViewModel.ActiveFormView.SetActiveView(FocusNavigationDirection.Next, model);
        }

        /// <summary>
        /// Clears the cell by starting an edit and setting the editor text to empty. If the edit
        /// cannot start, or there is no edit control, the value is left unchanged.
        /// </summary>
        private static void DeleteFieldValue(SheetViewModel sheetModel)
        {
            if (!sheetModel.BeginEdit())
            {
                return;
            }

            var control = sheetModel.ActiveEditControl;
            if (control == null)
            {
                return;
            }

            control.Text = string.Empty;
        }

        private void DumpPrecedents(SheetViewModel context)
        {
            context.SendDebugCommand("DumpPrecedents");
        }

        /// <summary>
        /// With Ctrl held, each wheel event changes zoom by a fixed 0.1; otherwise it scrolls
        /// vertically by a fixed 0.5. The size of Delta is ignored and only its sign counts.
        /// </summary>
        public override void MouseWheel(SheetViewModel context, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                //zoom in or out
                var doubleValue = context.ZoomScrollBar.Value + (e.Delta > 0 ? .1 : -.1);
                // Clamp to the scrollbar's bounds. For example, with Maximum 2.0 and Value 1.95,
                // one wheel-up gives 2.05, which is set back to 2.0.
                if (doubleValue < context.ZoomScrollBar.Minimum)
                {
                    doubleValue = context.ZoomScrollBar.Minimum;
                }

                if (doubleValue > context.ZoomScrollBar.Maximum)
                {
                    doubleValue = context.ZoomScrollBar.Maximum;
                }

                context.ZoomScrollBar.Value = doubleValue;
            }
            else
            {
                // Scrolling is inverted relative to Delta: a positive Delta lowers the scrollbar
                // value by 0.5, and a negative one raises it.
                var doubleValue = context.VerticalScrollBar.Value + (e.Delta > 0 ? -.5 : .5);
                if (doubleValue < context.VerticalScrollBar.Minimum)
                {
                    doubleValue = context.VerticalScrollBar.Minimum;
                }

                if (doubleValue > context.VerticalScrollBar.Maximum)
                {
                    doubleValue = context.VerticalScrollBar.Maximum;
                }

                context.VerticalScrollBar.Value = doubleValue;
            }
        }

        /// <summary>
        /// The checkbox toggle runs before the base handling of the button release.
        /// </summary>
        public override void LeftButtonUp(SheetViewModel context, MouseButtonEventArgs e, Point pt)
        {
            FlipValueIfCheckBox(context, pt);
            base.LeftButtonUp(context, e, pt);
        }

        /// <summary>
        /// Both left and right presses share MouseButtonDown with editing enabled, so a right click
        /// selects and may start an edit in the same way.
        /// </summary>
        public override void LeftButtonDown(SheetViewModel model, MouseButtonEventArgs e, Point pt)
        {
            MouseButtonDown(model, e, pt);
        }

        public override void RightButtonDown(SheetViewModel context, MouseButtonEventArgs e, Point pt)
        {
            MouseButtonDown(context, e, pt);
        }

        /// <summary>
        /// Handles a press: it selects the hit cell (or redirects to a tab-order cell), may open a
        /// link stored in the selected element's metadata, and may start editing. It may also flip
        /// an overridable checkbox and set _checkOverridenHandled for the release that follows.
        /// </summary>
        protected void MouseButtonDown(SheetViewModel model, MouseButtonEventArgs e, Point pt, bool startEditing = true)
        {
            // The flag is reset on every press, so it only links a press to its own release.
            _checkOverridenHandled = false;
            // HitTestCell returns the cell presentation under pt, which may be null, and reports
            // the matrix position and range through out parameters.
            var pos = model.HitTestCell(pt, out var matrixPos, out var matrixRange);

            if (!model.IsHidden)
            {
                // if were on a non printable cell
                if (pos == null || pos.BoundCellId == null || pos.LockState == CellPresentationLockState.Unlocked)
                {
                    //added for schedule A not needing tab navigation to be locked
                    if (!AllowSelectionOfUnboundCells)
                    {
                        // On a visible sheet, a click on a null, unbound or Unlocked cell does not
                        // select that cell. If the hit range is valid, selection jumps to a
                        // tab-order cell; in every case the handler returns without marking the
                        // event handled.
                        if (!matrixRange.Invalid)
                        {
                            var ordered = GetOrderedPositions(model, false);
                            if (ordered.Count == 0)
                            {
                                return;
                            }

                            var last = ordered.Last();
                            // Picks the first tab-order entry at or after the click in
                            // row-then-column order, wrapping to the first entry when the click
                            // lies after the last one. For example, with ordered
                            // (2,1),(2,5),(4,3): a click at (2,3) gives (2,5), and a click at
                            // (5,0) is after (4,3), so it gives (2,1).
                            var first = matrixPos.Row > last.Row || (matrixPos.Row == last.Row && matrixPos.Column > last.Column)
                                ? ordered.First()
                                : ordered.FirstOrDefault(x => (x.Row == matrixPos.Row && x.Column >= matrixPos.Column) || x.Row > matrixPos.Row);

                            if (!first.Invalid)
                            {
                                SetNavigationSelection(model, first, true);
                            }
                        }

                        return;
                    }
                }
            }

            var target = pos as IPositionedCellPresentation;

            // Shift is tested first, so Shift+Ctrl extends the selection rather than adding to it.
            // The modifier tests are bitwise, so other keys held alongside do not matter.
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                model.Selection.ExtendSelection(matrixPos);
            }
            else if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (target != null)
                {
                    model.Selection.AddSelection(target, false);
                }
                else
                {
                    model.Selection.AddSelection(matrixRange, false);
                }
            }
            else
            {
                if (target != null)
                {
                    model.Selection.SetSelection(target);
                }
                else
                {
                    // unbound - then don't set anything but the range?
                    model.Selection.SetSelection(matrixRange);
                }
            }

            // The check uses the element selected by the lines above. Every press, including right
            // clicks, opens a Url stored in that element's metadata.
            if (model.SelectedActiveModelElement != null && model.SelectedActiveModelElement.Metadata.HasValue(StandardRuntimeMetadata.Url))
            {
                var linkUrl = model.SelectedActiveModelElement.Metadata.GetValue(StandardRuntimeMetadata.Url).ToString();
                try
                {
                    // Only absolute http, https or mailto links are opened, through the shell. Any
                    // exception from starting the process is logged in a queue and not rethrown,
                    // so the click handling carries on.
                    if (TryGetLinkUri(linkUrl, out var linkUri))
                    {
                        Process.Start(new ProcessStartInfo(linkUri.AbsoluteUri) { UseShellExecute = true });
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, LogWriteMode.Queued, "ClientAppSheetUiEventHandler", "MouseButtonDown", "Process.Start");
                }
            }

            if (CanStartEditing(model, startEditing))
            {
                // In Sollavo.DataWorkbench, Begin Edit will return true only when the user clicks
                // on the current cell. Thus, the click that transitions the user to the cell will
                // just make the cell current. The following click - if the user clicks at the cell - will
                // invoke the enter key behavior and close the checkbox control.
                if (model.BeginEdit())
                {
                    // Only an overridable checkbox that is not yet overridden is flipped here. The
                    // flag then makes the matching LeftButtonUp skip its own flip.
                    if (IsCheckBoxReadyForOverridden(model))
                    {
                        FlipValueIfCheckBox(model, pt);
                        _checkOverridenHandled = true;
                    }
                }
            }

            // Reached for every press that was not redirected above. It keeps the press from
            // reaching other handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Double click always asks to start editing.
        /// </summary>
        public override void MouseDoubleClick(SheetViewModel model, MouseButtonEventArgs e, Point pt)
        {
            MouseDoubleClick(model, e, pt, true);
        }

        /// <summary>
        /// Selects the hit cell and starts editing it. For a null, unbound or Unlocked cell it does
        /// nothing and leaves the event unhandled, unless AllowEditOfUnboundCells is set. Unlike
        /// MouseButtonDown, it ignores modifier keys and never redirects to another cell.
        /// </summary>
        protected void MouseDoubleClick(SheetViewModel model, MouseButtonEventArgs e, Point pt, bool startEditing = true)
        {
            var pos = model.HitTestCell(pt, out _, out var range);

            // if were on a non printable or history dependant cell
            if (pos == null || pos.BoundCellId == null || pos.LockState == CellPresentationLockState.Unlocked)
            {
                //added for schedule A not needing tab navigation to be locked
                if (!AllowEditOfUnboundCells)
                {
                    return;
                }
            }

            var target = pos as IPositionedCellPresentation;
            if (target != null)
            {
                model.Selection.SetSelection(target);
            }
            else
            {
                // unbound - then don't set anything but the range?
                model.Selection.SetSelection(range);
            }

            if (CanStartEditing(model, startEditing))
            {
                model.BeginEdit();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Accepts only absolute URIs whose scheme is http, https or mailto. A relative path or a
        /// file: URI returns false, and uri then must not be used.
        /// </summary>
        private static bool TryGetLinkUri(string value, out Uri uri)
        {
            return Uri.TryCreate(value, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp
                    || uri.Scheme == Uri.UriSchemeHttps
                    || uri.Scheme == Uri.UriSchemeMailto);
        }

        /// <summary>
        /// Decides whether a press may start editing the selected cell. SelectedCellPresentation
        /// must be non-null. An Unlocked cell returns true on one path or the other. Any other lock
        /// state returns true only when it is Overridable and either shown as a checkbox or its
        /// model element is already overridden.
        /// </summary>
        private static bool CanStartEditing(SheetViewModel model, bool startEditing)
        {
            // prefetching would allow overridable fields in sollavo.data.workbook
            if (startEditing && model.EditingState != EditingState.Editing && model.SelectedCellPresentation.LockState == CellPresentationLockState.Unlocked)
            {
                return true;
            }

            // Non-Unlocked cells are editable only through the override route. A cell in any other
            // lock state, or an overridable text cell that is not yet overridden, returns false.
            if (model.SelectedCellPresentation.LockState != CellPresentationLockState.Unlocked)
            {
                return (model.SelectedCellPresentation.LockState == CellPresentationLockState.Overridable
                            && model.SelectedCellPresentation.PresentationTypeHint == CellPresentationType.CheckBox)
                        || (model.SelectedCellPresentation.LockState == CellPresentationLockState.Overridable
                            && model.SelectedActiveModelElement != null && model.SelectedActiveModelElement.IsOverridden);
            }

            return true;
        }

        /// <summary>
        /// True for a checkbox-typed, overridable cell whose model element exists and is not yet
        /// overridden. This is the one case where a press flips the value itself.
        /// </summary>
        private static bool IsCheckBoxReadyForOverridden(SheetViewModel model)
        {
            return model.SelectedCellPresentation.PresentationTypeHint == CellPresentationType.CheckBox
                && model.SelectedCellPresentation != null
                && model.SelectedActiveModelElement != null
                && model.SelectedCellPresentation.LockState == CellPresentationLockState.Overridable
                && !model.SelectedActiveModelElement.IsOverridden;
        }

        /// <summary>
        /// When unbound cells may be edited, or the sheet is hidden, this moves to the adjacent
        /// cell and may not leave the print area. Otherwise it searches the navigable ranges for
        /// the nearest cell to the left, which may lie outside the print area.
        /// </summary>
        public NavigationResult NavigateLeft(SheetViewModel model)
        {
            // allow go to next cell if the AllowEditOfUnboundCells
            if (AllowEditOfUnboundCells || model.IsHidden)
            {
                return Navigate(model, r => r.ToLeft);
            }

            return NavigateToBestLeftwardCell(model);
        }

        /// <summary>
        /// Fails when the active selection is not a SelectedRangeViewModel or the search finds
        /// nothing. Otherwise the found cell is selected and editing may start.
        /// </summary>
        private NavigationResult NavigateToBestLeftwardCell(SheetViewModel model)
        {
            if (model.Selection.ActiveRange is not SelectedRangeViewModel r)
            {
                return NavigationResult.Failure;
            }

            var pos = GetBestLeftwardCellFromRange(model, r.Range);
            if (pos.Invalid)
            {
                // if were on a non printable or history dependant cell
                return NavigationResult.Failure;
            }

            return SetNavigationSelection(model, pos, true);
        }

        /// <summary>
        /// Uses the sheet's NavigableCellRanges as the candidates.
        /// </summary>
        private static MatrixPos GetBestLeftwardCellFromRange(SheetViewModel model, MatrixRange fromRange)
        {
            IEnumerable<MatrixRange> focusableRanges = model.NavigableCellRanges;
            return GetBestLeftwardCellFromRange(model, fromRange, focusableRanges);
        }

        /// <summary>
        /// Returns the top-left cell of the nearest navigable range to the left of fromRange, or
        /// InvalidCell. Candidates are checked nearest column first. The search window first covers
        /// the current rows, then grows one row at a time, alternately up and down, until some
        /// candidate intersects it.
        /// </summary>
        private static MatrixPos GetBestLeftwardCellFromRange(SheetViewModel model, MatrixRange fromRange, IEnumerable<MatrixRange> focusableRanges)
        {
            // The reference column is the left edge of the current range. Only candidates whose
            // top-left column is strictly smaller count as leftward.
            var baseCol = fromRange.LeftColCells.First().Column;

            var ranges = focusableRanges
                .Where(c => c.Cell1.Column < baseCol)
                .OrderByDescending(c => c.Cell1.Column).ToList();

            // With no candidate to the left, the search ends at once with InvalidCell.
            if (!ranges.Any())
            {
                return MatrixPos.InvalidCell;
            }

            var row1 = fromRange.LeftColCells.First().Row;
            var row2 = fromRange.LeftColCells.Last().Row;
            var minCol = ranges.Min(c => c.Cell1.Column);
            var minRow = ranges.Min(c => c.Cell1.Row);
            var maxRow = ranges.Max(c => c.Cell1.Row);

            // The initial window spans the current rows, from the leftmost candidate column up to
            // baseCol.
            var range = new MatrixRange(row1, minCol, row2, baseCol);
            var up = true;
            while (true)
            {
                // Candidates are sorted nearest column first, so the first one intersecting the
                // window is the closest column that reaches the current row band. Example: current
                // (5,4), candidates (3,2) and (6,1). Rows 5..5 match neither; the window grows to
                // 4..5, then 4..6, where (6,1) matches before (3,2) is ever in range.
                var intersect = ranges.FirstOrDefault(c => c.Intersects(range));
                if (!intersect.Invalid)
                {
                    return intersect.Cell1;
                }

                // The search stops once the window covers every candidate's top row
                // (minRow..maxRow) and still nothing intersects it.
                if (row1 <= minRow && row2 >= maxRow)
                {
                    return MatrixPos.InvalidCell;
                }

                // When one side has reached the candidates' row limit, growth is forced to the
                // other side, so the window never stalls on one side.
                if (row1 <= minRow)
                {
                    up = false;
                }

                if (row2 >= maxRow)
                {
                    up = true;
                }

                if (up)
                {
                    row1--;
                }
                else
                {
                    row2++;
                }

                range = new MatrixRange(row1, minCol, row2, baseCol);
                // Flipping after each step alternates up and down growth. Leftward search starts
                // upward; the rightward search starts downward.
                up = !up;
            }
        }

        /// <summary>
        /// Mirror of NavigateLeft: an adjacent move in the relaxed modes, otherwise the nearest
        /// navigable cell to the right.
        /// </summary>
        public NavigationResult NavigateRight(SheetViewModel model)
        {
            if (AllowEditOfUnboundCells || model.IsHidden)
            {
                return Navigate(model, r => r.ToRight);
            }

            return NavigateToBestRightwardCell(model);
        }

        private NavigationResult NavigateToBestRightwardCell(SheetViewModel model)
        {
            if (model.Selection.ActiveRange is not SelectedRangeViewModel r)
            {
                return NavigationResult.Failure;
            }

            var pos = GetBestRightwardCellFromRange(model, r.Range);
            if (pos.Invalid)
            {
                // if were on a non printable or history dependant cell
                return NavigationResult.Failure;
            }

            return SetNavigationSelection(model, pos, true);
        }

        private static MatrixPos GetBestRightwardCellFromRange(SheetViewModel model, MatrixRange fromRange)
        {
            IEnumerable<MatrixRange> focusableRanges = model.NavigableCellRanges;
            return GetBestRightwardCellFromRange(model, fromRange, focusableRanges);
        }

        /// <summary>
        /// Mirror of the leftward search: candidates with a larger top-left column, nearest first,
        /// in a window from baseCol to the rightmost candidate column. The first row expansion is
        /// downward.
        /// </summary>
        private static MatrixPos GetBestRightwardCellFromRange(SheetViewModel model, MatrixRange fromRange, IEnumerable<MatrixRange> focusableRanges)
        {
            var baseCol = fromRange.RightColCells.First().Column;

            var ranges = focusableRanges
                .Where(c => c.Cell1.Column > baseCol)
                .OrderBy(c => c.Cell1.Column).ToList();
            if (!ranges.Any())
            {
                return MatrixPos.InvalidCell;
            }

            var row1 = fromRange.RightColCells.First().Row;
            var row2 = fromRange.RightColCells.Last().Row;
            var maxCol = ranges.Max(c => c.Cell1.Column);
            var minRow = ranges.Min(c => c.Cell1.Row);
            var maxRow = ranges.Max(c => c.Cell1.Row);

            var range = new MatrixRange(row1, baseCol, row2, maxCol);
            // Starting with false makes the first growth step row2++, which is the reverse of the
            // leftward search.
            var up = false;
            while (true)
            {
                var intersect = ranges.FirstOrDefault(c => c.Intersects(range));
                if (!intersect.Invalid)
                {
                    return intersect.Cell1;
                }

                if (row1 <= minRow && row2 >= maxRow)
                {
                    return MatrixPos.InvalidCell;
                }

                if (row1 <= minRow)
                {
                    up = false;
                }

                if (row2 >= maxRow)
                {
                    up = true;
                }

                if (up)
                {
                    row1--;
                }
                else
                {
                    row2++;
                }

                range = new MatrixRange(row1, baseCol, row2, maxCol);
                up = !up;
            }
        }

        public NavigationResult NavigateUp(SheetViewModel model)
        {
            if (AllowEditOfUnboundCells || model.IsHidden)
            {
                return Navigate(model, r => r.Above);
            }

            return NavigateToBestUpwardCell(model);
        }

        private NavigationResult NavigateToBestUpwardCell(SheetViewModel model)
        {
            if (model.Selection.ActiveRange is not SelectedRangeViewModel r)
            {
                return NavigationResult.Failure;
            }

            var pos = GetBestUpwardCellFromRange(model, r.Range);
            if (pos.Invalid)
            {
                // if were on a non printable or history dependant cell
                return NavigationResult.Failure;
            }

            return SetNavigationSelection(model, pos, true);
        }

        private static MatrixPos GetBestUpwardCellFromRange(SheetViewModel model, MatrixRange fromRange)
        {
            IEnumerable<MatrixRange> focusableRanges = model.NavigableCellRanges;
            return GetBestUpwardCellFromRange(model, fromRange, focusableRanges);
        }

        /// <summary>
        /// Looks for the nearest navigable range above fromRange's top row. It returns that range's
        /// top-left cell, or InvalidCell when there is no candidate or the loop exhausts its column
        /// bounds.
        /// </summary>
        private static MatrixPos GetBestUpwardCellFromRange(SheetViewModel model, MatrixRange fromRange, IEnumerable<MatrixRange> focusableRanges)
        {
            var row = fromRange.TopRowCells;
            var baseRow = row.First().Row;

            var ranges = focusableRanges
                .Where(c => c.Cell1.Row < baseRow)
                .OrderByDescending(c => c.Cell1.Row).ToList();
            if (!ranges.Any())
            {
                return MatrixPos.InvalidCell;
            }

            var col1 = row.First().Column;
            var col2 = row.Last().Column;
            var minRow = ranges.Min(c => c.Cell1.Row);
            var minCol = ranges.Min(c => c.Cell1.Column);
            var maxCol = ranges.Max(c => c.Cell1.Column);

            // The initial window spans from the highest candidate row down to the current top row,
            // across the current columns.
            var range = new MatrixRange(minRow, col1, baseRow, col2);
            var left = true;
            // Each step moves one column bound by one, alternating between col2 and col1 and
            // starting with col2. It ends with InvalidCell once col2 <= minCol and col1 >= maxCol.
            while (true)
            {
                var intersect = ranges.FirstOrDefault(c => c.Intersects(range));
                if (!intersect.Invalid)
                {
                    return intersect.Cell1;
                }

                if (col2 <= minCol && col1 >= maxCol)
                {
                    return MatrixPos.InvalidCell;
                }

                if (col2 <= minCol)
                {
                    left = false;
                }

                if (col1 >= maxCol)
                {
                    left = true;
                }

                if (left)
                {
                    col2--;
                }
                else
                {
                    col1++;
                }

                range = new MatrixRange(baseRow, col1, minRow, col2);
                left = !left;
            }
        }

        public NavigationResult NavigateDown(SheetViewModel model)
        {
            if (AllowEditOfUnboundCells || model.IsHidden)
            {
                return Navigate(model, r => r.Below);
            }

            return NavigateToBestDownwardCell(model);
        }

        private NavigationResult NavigateToBestDownwardCell(SheetViewModel model)
        {
            if (model.Selection.ActiveRange is not SelectedRangeViewModel r)
            {
                return NavigationResult.Failure;
            }

            var pos = GetBestDownwardCellFromRange(model, r.Range);
            if (pos.Invalid)
            {
                // if were on a non printable or history dependant cell
                return NavigationResult.Failure;
            }

            return SetNavigationSelection(model, pos, true);
        }

        private static MatrixPos GetBestDownwardCellFromRange(SheetViewModel model, MatrixRange fromRange)
        {
            IEnumerable<MatrixRange> focusableRanges = model.NavigableCellRanges;
            return GetBestDownwardCellFromRange(model, fromRange, focusableRanges);
        }

        /// <summary>
        /// Downward counterpart of the upward search. Candidates lie below the current bottom row,
        /// nearest row first, and the window runs from baseRow to the lowest candidate row across
        /// the current columns.
        /// </summary>
        private static MatrixPos GetBestDownwardCellFromRange(SheetViewModel model, MatrixRange fromRange, IEnumerable<MatrixRange> focusableRanges)
        {
            var baseRow = fromRange.BottomRowCells.First().Row;

            var ranges = focusableRanges
                .Where(c => c.Cell1.Row > baseRow)
                .OrderBy(c => c.Cell1.Row).ToList();
            if (!ranges.Any())
            {
                return MatrixPos.InvalidCell;
            }

            var col1 = fromRange.BottomRowCells.First().Column;
            var col2 = fromRange.BottomRowCells.Last().Column;
            var maxRow = ranges.Max(c => c.Cell1.Row);
            var minCol = ranges.Min(c => c.Cell1.Column);
            var maxCol = ranges.Max(c => c.Cell1.Column);

            var range = new MatrixRange(baseRow, col1, maxRow, col2);
            // Starting with false makes the first column step col1++, the reverse order of the
            // upward search.
            var left = false;
            while (true)
            {
                var intersect = ranges.FirstOrDefault(c => c.Intersects(range));
                if (!intersect.Invalid)
                {
                    return intersect.Cell1;
                }

                if (col2 <= minCol && col1 >= maxCol)
                {
                    return MatrixPos.InvalidCell;
                }

                if (col2 <= minCol)
                {
                    left = false;
                }

                if (col1 >= maxCol)
                {
                    left = true;
                }

                if (left)
                {
                    col2--;
                }
                else
                {
                    col1++;
                }

                range = new MatrixRange(baseRow, col1, maxRow, col2);
                left = !left;
            }
        }

        /// <summary>
        /// Plain move to the position the picker derives from the active range. The target must
        /// stay inside a print area unless the sheet is hidden or unbound selection is allowed.
        /// </summary>
        private NavigationResult Navigate(SheetViewModel model, Func<SelectedRangeViewModel, MatrixPos> newPosPicker)
        {
            if (model.Selection.ActiveRange is not SelectedRangeViewModel r)
            {
                return NavigationResult.Failure;
            }

            var pos = newPosPicker(r);
            return SetNavigationSelection(model, pos, false);
        }

        /// <summary>
        /// Tab and Enter navigation. On a hidden sheet it is a plain right or left move, with left
        /// when only Shift is held. Otherwise it follows the tab order backward with Shift and
        /// forward without, and falls back to directional search only on Failure; a Cancel result
        /// is returned as is.
        /// </summary>
        public override NavigationResult NavigateTab(SheetViewModel model)
        {
            if (model.IsHidden)
            {
                if (Keyboard.Modifiers != ModifierKeys.Shift)
                {
                    return NavigateRight(model);
                }
                else
                {
                    return NavigateLeft(model);
                }
            }

            var result = NavigationResult.Failure;
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                result = NavigateTabBackward(model);
                if (result == NavigationResult.Failure)
                {
                    result = NavigateLeft(model);
                }
            }
            else
            {
                result = NavigateTabForward(model);
                if (result == NavigationResult.Failure)
                {
                    result = NavigateRight(model);
                }
            }

            return result;
        }

        /// <summary>
        /// Explicit tab order: cells with a positive TabOrder that the model allows tabbing into,
        /// sorted by TabOrder, then column, then row. Example: two cells with TabOrder 1 at (3,2)
        /// and (1,2) share column 2, so (1,2) comes first.
        /// </summary>
        protected static readonly Func<SheetViewModel, IEnumerable<IMatrixCellPresentation>, IEnumerable<MatrixPos>> _explicitTabOrder =
            (model, cells)
                => cells.Where(c => c.TabOrder > 0 && model.CellCanBeTabbedInto(c))
                    .OrderBy(c => c.TabOrder).ThenBy(c => c.CellPosition.Column).ThenBy(c => c.CellPosition.Row)
                    .Select(x => x.CellPosition);

        /// <summary>
        /// Row-major order: every cell of a row, left to right, before the next row.
        /// </summary>
        protected static readonly Func<IEnumerable<MatrixPos>, IEnumerable<MatrixPos>> _leftToRightTabOrder =
            cells => cells.OrderBy(c => c.Row).ThenBy(c => c.Column);

        /// <summary>
        /// Column-major order: every cell of a column, top to bottom, before the next column.
        /// </summary>
        protected static readonly Func<IEnumerable<MatrixPos>, IEnumerable<MatrixPos>> _topToBottomTabOrder =
            cells => cells.OrderBy(c => c.Column).ThenBy(c => c.Row);

        /// <summary>
        /// Navigates to the next cell specified in the Tab Order
        /// </summary>
        /// <returns></returns>
        public NavigationResult NavigateTabForward(SheetViewModel model)
        {
            // An empty tab list (no tabbable cells) returns Failure, which lets NavigateTab fall
            // back to the rightward search.
            var orderedTabItems = GetOrderedPositions(model, false);

            if (orderedTabItems.Count != 0)
            {
                return NavigateOrderedList(model, orderedTabItems);
            }

            return NavigationResult.Failure;
        }

        /// <summary>
        /// Same as NavigateTabForward but over the reversed list, so stepping to the next index
        /// moves backward.
        /// </summary>
        public NavigationResult NavigateTabBackward(SheetViewModel model)
        {
            var orderedTabItems = GetOrderedPositions(model, true);

            if (orderedTabItems.Count != 0)
            {
                return NavigateOrderedList(model, orderedTabItems);
            }

            return NavigationResult.Failure;
        }

        /// <summary>
        /// Builds the full tab sequence for the sheet, reversed for backward tabbing. Both tab
        /// navigation and the click redirect in MouseButtonDown rely on it.
        /// </summary>
        protected static List<MatrixPos> GetOrderedPositions(SheetViewModel model, bool reverse)
        {
            IEnumerable<MatrixPos> orderedCells;

            // Explicit order draws from every spreadsheet cell and filters by TabOrder. The other
            // orders use the top-left cells of the navigable ranges, with duplicates removed.
            if (model.Presentation.TabOrder == TabOrder.Explicit)
            {
                IEnumerable<IMatrixCellPresentation> cells = model.Presentation.SpreadsheetCells.Items;
                orderedCells = _explicitTabOrder(model, cells);
            }
            else
            {
                IEnumerable<MatrixPos> cells = model.NavigableCellRanges.Select(x => x.Cell1).Distinct();
                // Any TabOrder value other than the three handled here throws ArgumentException
                // during navigation.
                orderedCells = model.Presentation.TabOrder switch
                {
                    TabOrder.LeftToRight => _leftToRightTabOrder(cells),
                    TabOrder.TopToBottom => _topToBottomTabOrder(cells),
                    _ => throw new ArgumentException("Invalid TabOrder"),
                };
            }

            if (!reverse)
            {
                return orderedCells.ToList();
            }

            // Reversing the whole sequence turns "next entry" into "previous entry" for backward
            // tabbing.
            return orderedCells.Reverse().ToList();
        }

        /// <summary>
        /// Moves to the entry after the active cell in the given list, wrapping to the start. For
        /// example, with 3 entries and the active cell at index 2, ++ gives 3, which equals Count,
        /// so it goes to index 0.
        /// </summary>
        protected NavigationResult NavigateOrderedList(SheetViewModel model, List<MatrixPos> orderedTabItems)
        {
            // Uses Selection.ActiveCell, while the directional methods use ActiveRange. A
            // non-range active cell returns Failure.
            var activeRange = model.Selection.ActiveCell as SelectedRangeViewModel;
            if (activeRange == null)
            {
                return NavigationResult.Failure;
            }

            // The active range is matched by its top-left cell, so a merged or multi-cell range is
            // found by its Cell1.
            var activePos = orderedTabItems.FirstOrDefault(x => x == activeRange.Range.Cell1);

            // asking to navigated before the cells has been loaded
            if (orderedTabItems.Count == 0)
            {
                return NavigationResult.Failure;
            }

            // Index plus one is the next entry in whichever direction the list was built.
            var selectedPos = orderedTabItems.IndexOf(activePos);
            if (++selectedPos == orderedTabItems.Count)
            {
                selectedPos = 0;
            }

            return SetNavigationSelection(model, orderedTabItems[selectedPos], true);
        }

        /// <summary>
        /// Single exit for all navigation. It checks bounds, expands to the merged range, checks
        /// print areas, selects the range, scrolls it into view, and may start an edit. It returns
        /// Failure when a check fails, Cancel when the selection change is refused, and Success
        /// otherwise.
        /// </summary>
        protected NavigationResult SetNavigationSelection(SheetViewModel model, MatrixPos pos, bool allowNavigationOutsideOfPrintArea, bool startEdit = true)
        {
            // A position outside the spreadsheet's cell range fails before any layout lookup.
            if (!model.Presentation.SpreadsheetCells.Range.Contains(pos))
            {
                return NavigationResult.Failure;
            }

            // The target grows to its merged range, so the selection and print-area test cover the
            // whole merge.
            var newRange = model.SheetLayout.GetMergedRange(pos, out var _);

            // The print-area rule is skipped by the caller's flag, by
            // AllowSelectionOfUnboundCells, or on a hidden sheet. Otherwise some print area must
            // contain the whole merged range.
            if (!(allowNavigationOutsideOfPrintArea
                    || AllowSelectionOfUnboundCells
                    || model.IsHidden
                    || model.Presentation.PrintAreas.Items.Any(p => p.PrintArea.Contains(newRange))))
            {
                return NavigationResult.Failure;
            }

            // A refused selection change returns Cancel rather than Failure, so NavigateTab does
            // not try another direction.
            if (!model.Selection.SetSelection(newRange))
            {
                return NavigationResult.Cancel;
            }

            // ensure item is in view
            model.ScrollIntoView(newRange);
            // All callers in this class keep the default startEdit of true, so landing on an
            // editable cell always starts editing.
            if (startEdit && CanStartEditingAfterNavigate(model))
            {
                model.BeginEdit();
            }

            return NavigationResult.Success;
        }

        /// <summary>
        /// Editing after navigation needs a visible sheet and either an Unlocked cell or an
        /// overridable one that is already overridden. Unlike CanStartEditing, it gives no
        /// exception for overridable checkboxes. SelectedCellPresentation must be non-null.
        /// </summary>
        protected virtual bool CanStartEditingAfterNavigate(SheetViewModel model)
        {
            return !model.IsHidden && (model.SelectedCellPresentation.LockState == CellPresentationLockState.Unlocked
                                   || (model.SelectedCellPresentation.LockState == CellPresentationLockState.Overridable && model.SelectedActiveModelElement != null && model.SelectedActiveModelElement.IsOverridden));
        }
    }
}
