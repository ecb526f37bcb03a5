using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    /// <summary>
    /// Moves to the next cell in tab order after a drop-down value is picked with the mouse, but
    /// not after a keyboard choice.
    /// </summary>
    public class ComboBoxDropdownBehavior : SheetViewModelBehaviorBase<EditableCellElement, ComboBox>
    {
        #region Member Properties

        private bool _selectedViaMouse;

        #endregion

        #region Overrides of Behavior<FrameworkElement>

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DropDownOpened += AssociatedObject_DropDownOpened;
            AssociatedObject.DropDownClosed += AssociatedObject_DropDownClosed;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DropDownOpened -= AssociatedObject_DropDownOpened;
            AssociatedObject.DropDownClosed -= AssociatedObject_DropDownClosed;
            base.OnDetaching();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// When the ComboBox closes, check to see if the value was chosen via mouse. If so tab to the next cell.
        /// </summary>
        private void AssociatedObject_DropDownClosed(object sender, System.EventArgs e)
        {
            // The flag is cleared on every close so a later keyboard close does not tab.
            if (_selectedViaMouse) { SafeExecuteCommand(SheetViewModelCommands.NextCellInTabOrder, AssociatedObject); }
            _selectedViaMouse = false;
        }

        /// <summary>
        /// When the ComboBox opens, listen for a mouse click on its PART_Popup so we know the value was selected via the mouse
        /// </summary>
        private void AssociatedObject_DropDownOpened(object sender, System.EventArgs e)
        {
            Popup popup = AssociatedObject.Template.FindName("PART_Popup", AssociatedObject) as Popup;
            // A new handler is attached on every open and never removed, so the same popup gathers
            // handlers; each only sets the flag.
            if (popup != null) { popup.PreviewMouseLeftButtonDown += (object s, MouseButtonEventArgs args) => _selectedViaMouse = true; }
        }

        #endregion
    }
}
