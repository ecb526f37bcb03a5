using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    /// <summary>
    /// Keyboard handling for sheet combo boxes: filters typed characters, opens the list with
    /// Space, and applies the focused list row on Return or Tab.
    /// </summary>
    public class ComboBoxKeyProcessing : SheetViewModelBehaviorBase<EditableCellElement, ComboBox>
    {
        #region Member Properties

        /// <summary>
        /// False until the first key after gaining focus; while false, Space opens the list even in
        /// a text-filled editable box.
        /// </summary>
        private bool _isFirstKeyPressed;

        #endregion

        #region Overrides of Behavior<FrameworkElement>

        protected override void OnAttached()
        {
            base.OnAttached();
            _isFirstKeyPressed = false;
            AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.LostFocus += AssociatedObject_LostFocus;
            AssociatedObject.LayoutUpdated += AssociatedObject_LayoutUpdated;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
            AssociatedObject.LayoutUpdated -= AssociatedObject_LayoutUpdated;
            base.OnDetaching();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Listen to the LayoutUpdated event in case we have an editable ComboBox. If so, we'll need to manually set 
        /// focus to the underlying TextBox, in addition to setting focus to the ComboBox
        /// </summary>
        private void AssociatedObject_LayoutUpdated(object sender, EventArgs e)
        {
            // Runs on every layout pass while the ComboBox itself holds focus, handing focus on to
            // the editable text box.
            if (AssociatedObject.IsFocused)
            {
                FocusOnTextBox();
            }
        }

        /// <summary>
        /// Resetting here makes the next focus visit treat its first Space as an open-list key
        /// again.
        /// </summary>
        private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e) { _isFirstKeyPressed = false; }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space opens the list when the text cannot take typing (read-only, not editable,
            // empty) or on the first key of a focus visit.
            if (AssociatedObject.IsReadOnly || !AssociatedObject.IsEditable || string.IsNullOrEmpty(AssociatedObject.Text) || !_isFirstKeyPressed)
            {
                if (e.Key == Key.Space)
                {
                    AssociatedObject.IsDropDownOpen = true;
                    e.Handled = true;
                }
            }

            // Set before processing, so only the very first key of a visit gets the first-key
            // Space behaviour.
            _isFirstKeyPressed = true;
            ProcessKeyPress(e.Key);
        }

        private void ProcessKeyPress(Key key)
        {
            if (key == Key.Return || key == Key.Tab)
            {
                // if we are not editable, and the drop down is open,  and user presses Return or Tab, then we check to see if a value is selected in the drop down list
                //   and if so, set it in the combobox before we commit and close
                if (!AssociatedObject.IsEditable && AssociatedObject.IsDropDownOpen)
                {
                    //  use the focused element because that is really what we are after, and this can have issues even with a click into the combo,  as we need focus on the selected row in the drop down list and there is not usually any selected
                    ComboBoxItem comboBoxItem = FocusManager.GetFocusedElement(Window.GetWindow(AssociatedObject)) as ComboBoxItem;
                    // Matches by display text against the focused row; nothing is applied when focus
                    // is not on a ComboBoxItem in the open list.
                    if (comboBoxItem != null)
                        SelectValue(item => item.DisplayText == comboBoxItem.Content.ToString());
                }

                // Focus returns to the ComboBox after Return or Tab whether or not a row was
                // applied.
                AssociatedObject.Focus();
            }
            else if (!AssociatedObject.IsEditable)
            {
                //pressing Backspace or Delete keys on a non "Editable Combobox" should clean the selected value and not display a blank row. so the selected value should be blank.
                if (key == Key.Back || key == Key.Delete)
                {
                    // Selects the item whose Value is empty, giving a blank choice rather than a
                    // missing selection; with no such item SelectedItem becomes null.
                    SelectValue(item => item.Value == string.Empty);
                }
            }
        }

        /// <summary>
        /// Only CellValueItem entries are searched; the first match wins and no match clears the
        /// selection.
        /// </summary>
        private void SelectValue(Func<CellValueItem, bool> searchFunction)
        {
            IEnumerable<CellValueItem> dataSource = AssociatedObject.Items.OfType<CellValueItem>();
            if (dataSource != null)
            {
                CellValueItem item = dataSource.FirstOrDefault(searchFunction);
                AssociatedObject.SelectedItem = item;
            }
        }

        private static void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            var elem = GetViewModelElement(comboBox);
            var keyServices = elem.Sheet.Services.GetKeyProcessingServices();

            // Marking the input handled rejects characters the key services do not accept for the
            // bound cell.
            e.Handled = !keyServices.IsValid(elem.CellElement.BoundCell, e.Text);
        }

        private void FocusOnTextBox()
        {
            if (AssociatedObject.IsEditable && !AssociatedObject.IsReadOnly)
            {
                // Focus and select-all happen only when the inner text box is not yet focused, so
                // repeated layout passes do not reselect text.
                TextBox children = AssociatedObject.Template.FindName("PART_EditableTextBox", AssociatedObject) as TextBox;
                if (children != null)
                {
                    if (!children.IsFocused)
                    {
                        //select the editable part only,  no need to check on IsMouseOver and move the caret,  as the user clicked in the editable part thus it's working naturally
                        //this is code for pressing the key in the outer combobox
                        children.Focus();
                        children.SelectAll();
                        // Drops the text box's own context menu so the ComboBox menu, fed from the
                        // cell's ContextMenuItems, is shown instead.
                        children.ContextMenu = null;
                        if (AssociatedObject.ContextMenu != null)
                        {
                            var dataSource = GetViewModelElement(AssociatedObject).ContextMenuItems;
                            AssociatedObject.ContextMenu.ItemsSource = dataSource;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
