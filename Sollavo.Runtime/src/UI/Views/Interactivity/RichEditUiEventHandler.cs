/*
 * Handles keyboard, text and mouse input for an in-cell edit element that can also hold a Boolean
 * value. Escape cancels the edit and F2 enters edit mode. A navigation key stays with the editor
 * while the caret can still move within the text. Otherwise it is offered to a selection list if
 * one has items, and then goes to the sheet's handler. Typed text is validated and consumed. A
 * left click focuses the element and begins editing, and releasing the button over a Boolean
 * element flips its value.
 */
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.Views.Controls;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    public class RichEditUiEventHandler : SheetUiEventHandlerWithFocus<RichEditViewModel>
    {
        public override void PreviewKeyDown(RichEditViewModel context, KeyEventArgs e)
        {
            SheetViewModel sheet = context.Sheet;
            switch(e.Key) {
                case Key.Escape:
                    sheet.CancelEdit();
                    e.Handled = true;
                    break;
                case Key.F2:
                    context.EnterEditMode();
                    e.Handled = true;
                    break;
                case Key.Tab:
                case Key.Return:
                case Key.PageUp:
                case Key.PageDown:
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    // For Boolean models the navigation keys go straight to the sheet.
                    if (!context.IsBooleanModel) {
                        // Left and Right are special for editing..
                        if((context.EditState == EditDisplayMode.Edit) &&
                                    (context.Sheet.EnteredEditMode && (e.Key == Key.Left || e.Key == Key.Right) ||
                                        (e.Key == Key.Left && context.SelectionStart == 0 && context.SelectionLength > 1) ||
                                        (e.Key == Key.Left && context.SelectionStart != 0) ||
                                        (e.Key == Key.Right && context.SelectionStart != context.Text.Length))) {
                            // Leaving the key unhandled lets the text editor move the caret. With
                            // text "abc" and SelectionStart 1, Left or Right stays in the editor,
                            // while Right at position 3 falls through to navigation. Once the
                            // sheet has entered edit mode, Left and Right always stay. All of this
                            // applies only while EditState is Edit.
                            break;
                        }

                        // The selection list gets the first chance at the key. If it marks the
                        // event handled, the sheet never sees it.
                        if (context.HasSelectableItems && context.SelectionListKeyHandler != null)
                        {
                            context.SelectionListKeyHandler(e);
                            if (e.Handled) { break; }
                        }
                    }
                    // The sheet's handler receives the sheet itself as its context, not this
                    // element.
                    sheet.SheetUiEventHandler.PreviewKeyDown(sheet, e);
                    break;
                default:
					// When in edit mode, pressing space bar doesn't automatically toggle Boolean
					// value, because space is a valid text character. Check for other special
					// Boolean-related keys.
                    if(Keyboard.Modifiers == ModifierKeys.None) {
                        if(context.IsBooleanModel) {
                            // X, Space and Y each flip the value. Delete only clears a true value,
                            // so it never sets one.
                            if(e.Key == Key.X || e.Key == Key.Space || e.Key == Key.Y) {
                                context.BooleanValue = !context.BooleanValue;
                                e.Handled = true;
                            } else if(e.Key == Key.Delete && context.BooleanValue) {
                                context.BooleanValue = false;
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }
        }

        public override void PreviewTextInput(RichEditViewModel context, TextCompositionEventArgs e)
        {
            // While the selection list has items, text input is left unhandled and continues to
            // the control.
            if (context.SelectionList.Items.Any())
            {
                return;
            }

            // Rejected text only beeps. Either way the event is marked handled below, so the
            // control never inserts the raw text itself.
            if (!context.ValidateKeyboardInput(e.Text))
            {
                SystemSounds.Beep.Play();
            }

            e.Handled = true;
        }

        public override void PreviewLeftButtonDown(RichEditViewModel context, MouseButtonEventArgs e, Point pt)
        {
            // The base call gives focus first. Editing begins only if the sheet is not already
            // editing.
            base.PreviewLeftButtonDown(context, e, pt);
            SheetViewModel sheet = context.Sheet;
            if (sheet.EditingState != EditingState.Editing) {
                sheet.BeginEdit(false);
            }
        }

        public override void LeftButtonUp(RichEditViewModel context, MouseButtonEventArgs e, Point pt)
        {
            // The value flips only when the button is released inside the element, so a press that
            // is dragged out does nothing.
            bool contains = context.Contains(pt);
            if (context.IsBooleanModel & contains)
            {
                context.BooleanValue = !context.BooleanValue;
            }
            base.LeftButtonUp(context, e, pt);
        }
    }
}
