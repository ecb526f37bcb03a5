/*
 * Takes over toggling of a sheet CheckBox. Mouse presses and the Space or X keys are swallowed
 * before the CheckBox sees them, and the toggle is done by hand only when the control is enabled
 * and the bound cell is not read-only. After each manual toggle the behavior flushes a render pass
 * and marks the cell element as edited. Checked and Unchecked events show or hide a path named
 * CheckIcon in the control template by setting its opacity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using System.Windows.Threading;
using System;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public class CheckBoxBehavior : SheetViewModelBehaviorBase<EditableCellElement, CheckBox>
    {

        #region Overrides of Behavior
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseLeftButtonDown += CheckBox_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += CheckBox_PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewKeyDown += CheckBox_PreviewKeyDown;
            AssociatedObject.Checked += CheckBox_Checked;
            AssociatedObject.Unchecked += CheckBox_Unchecked;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= CheckBox_PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= CheckBox_PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewKeyDown -= CheckBox_PreviewKeyDown;
            AssociatedObject.Checked -= CheckBox_Checked;
            AssociatedObject.Unchecked -= CheckBox_Unchecked;
            base.OnDetaching();
        }

        /// <summary>
        /// The press is swallowed as well as the release, so the CheckBox never toggles itself and
        /// only the manual toggle on release changes the value.
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            e.Handled = true; // Prevent the default behavior
        }

        private void CheckBox_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            HandleCheckStateManually();
            e.Handled = true; // Prevent the default behavior
        }

        private void CheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // We want spacebar to work, however CheckBox processes spacebar which results in us toggling
            //the value twice -- we want to prevent the auto spacebar and do it manually
            if (e.Key == Key.Space || e.Key == Key.X)
            {
                // A control that is not hit-testable does not toggle on the key. The key is still
                // marked handled, so the CheckBox does not toggle it either.
                if (AssociatedObject.IsHitTestVisible)
                {
                    HandleCheckStateManually();
                }

                e.Handled = true; // Prevent the default behavior
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            DisplayCheckMark(true);
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            DisplayCheckMark(false);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// The guards run in order: a disabled control, then a DataContext that is not an
        /// EditableCellElement, then a read-only bound cell. A null CellElement skips the read-only
        /// check and still allows the toggle.
        /// </summary>
        private void HandleCheckStateManually()
        {
            if (!AssociatedObject.IsEnabled) { return; }

            EditableCellElement cellElement = GetViewModelElement(AssociatedObject);
            if (cellElement == null) { return; }

            if (cellElement.CellElement != null)
            {
                if (cellElement.CellElement.IsReadOnly)
                {
                    return;
                }
            }

            // A null (indeterminate) state counts as unchecked and becomes true; true becomes
            // false.
            AssociatedObject.IsChecked = AssociatedObject.IsChecked != true;
            // Invoking an empty delegate at Render priority blocks until queued work at that
            // priority or higher has run, so the new state is drawn before EditsOccurred is set.
            ForceRender();

            cellElement.EditsOccurred = true;
        }

        private void DisplayCheckMarkWithCurrentValue()
        {
            var cellElement = GetViewModelElement(AssociatedObject);
            if (cellElement == null) { return; }

            // Convert.ToBoolean gives false for a null Value and throws for a string other than
            // true or false.
            bool isChecked = Convert.ToBoolean(cellElement.CellElement.Value);
            DisplayCheckMark(isChecked);
        }

        private void DisplayCheckMark(bool isChecked)
        {
            // FindName gives null when the template has no element named CheckIcon, and the as
            // cast gives null when that element is not a Path; either way nothing changes.
            var path = AssociatedObject.Template.FindName("CheckIcon", AssociatedObject) as System.Windows.Shapes.Path;
            if (path != null)
            {
                path.Opacity = isChecked ? 1 : 0;
            }
        }

        private void ForceRender()
        {
            AssociatedObject.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
        }

        #endregion
    }
}
