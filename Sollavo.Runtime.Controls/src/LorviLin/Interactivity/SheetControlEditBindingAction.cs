/*
 * Keyboard trigger action that settles pending edits on the focused sheet control. For a TextBox
 * or ComboBox, Escape cancels the binding group and reloads Text from its source, and any other
 * key commits the group and pushes Text to its source. For a CheckBox, IsChecked is pushed to its
 * source. The return value becomes the key event's Handled flag, so for other focused elements the
 * key passes on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public class SheetControlEditBindingAction : SheetViewModelKeyboardActionBase
    {
        #region Overrides of SheetViewModelKeyboardActionBase

        protected override bool InvokeAction()
        {
            if (FrameworkElement is TextBox || FrameworkElement is ComboBox)
            {
                return HandleTextOrComboBox();
            }

            if (FrameworkElement is CheckBox)
            {
                return HandleCheckBox();
            }
            return false;
        }

        private bool HandleCheckBox()
        {
            if (FrameworkElement.GetBindingExpression(CheckBox.IsCheckedProperty) is System.Windows.Data.BindingExpression bindingExpression) { bindingExpression.UpdateSource(); }
            return true;
        }
        private bool HandleTextOrComboBox()
        {
            // Without a binding group there is nothing to commit or cancel, so the key is left
            // unhandled.
            if (FrameworkElement.BindingGroup == null) { return false; }

            System.Windows.Data.BindingExpression bindingExpression = FrameworkElement.GetBindingExpression(FrameworkElement is TextBox ? TextBox.TextProperty : ComboBox.TextProperty);

            if (KeyArgs.Key == Key.Escape)
            {
                FrameworkElement.BindingGroup.CancelEdit();

                if (bindingExpression != null)
                {
                    bindingExpression.UpdateTarget();
                }
            }
            else
            {
                FrameworkElement.BindingGroup.CommitEdit();

                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }

            return true;
        }

        #endregion
    }
}
