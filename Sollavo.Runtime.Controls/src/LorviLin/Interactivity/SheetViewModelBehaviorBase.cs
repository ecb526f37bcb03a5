/*
 * Base for sheet behaviors that attach to a WPF element and reach its sheet view model element
 * through the DataContext. Commands go through the owning Sheet with that element as the argument.
 * They are skipped without error when the DataContext is missing or of another type.
 */
using System.Windows;
using System.Windows.Input;
using Sollavo.Runtime.Windows;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public abstract class SheetViewModelBehaviorBase<TViewModelElement, TFrameworkElement> : Behavior<TFrameworkElement>
        where TViewModelElement : SheetViewModelElement
        where TFrameworkElement : FrameworkElement
    {
        #region Protected Methods

        protected static TViewModelElement GetViewModelElement(TFrameworkElement frameworkElement) 
        {
            return frameworkElement.DataContext as TViewModelElement;
        }

        protected static void SafeExecuteCommand(ICommand command, TFrameworkElement frameworkElement)
        {
            var element = GetViewModelElement(frameworkElement);
            if (element == null) { return; }
            element.Sheet.ExecuteCommand(command, element);
        }

        #endregion
    }
}
