/*
 * Pressing any mouse button on the attached element asks its sheet to focus the cell element bound
 * as DataContext, through the FocusCellElement sheet command.
 */
using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public sealed class FocusCellWithMouseBehavior : SheetViewModelBehaviorBase<CellElement, FrameworkElement>
    {
        #region Overrides of Behavior

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseDown += AssociatedObject_MouseDown;
        }

        /// <summary>
        /// Nothing happens when the DataContext is not a CellElement. The event is not marked
        /// handled, so it keeps routing.
        /// </summary>
        private static void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SafeExecuteCommand(SheetViewModelCommands.FocusCellElement, sender as FrameworkElement);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseDown -= AssociatedObject_MouseDown;
        }

        #endregion
    }
}
