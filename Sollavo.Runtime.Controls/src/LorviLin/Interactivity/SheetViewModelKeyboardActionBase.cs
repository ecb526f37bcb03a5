/*
 * Base for trigger actions fired by key events. Invoke stores the KeyEventArgs and the element
 * holding keyboard focus, then lets the subclass's InvokeAction decide whether the key is handled.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public abstract class SheetViewModelKeyboardActionBase : TriggerAction<FrameworkElement>
    {
        #region Overrides of TriggerAction<FrameworkElement>

        protected override void Invoke(object parameter)
        {
            // A trigger parameter that is not a KeyEventArgs, including null, throws
            // ArgumentOutOfRangeException.
            if (!(parameter is KeyEventArgs)){ throw new ArgumentOutOfRangeException(); }

            KeyArgs = (KeyEventArgs)parameter;
            // FrameworkElement is null when the focused element is not a FrameworkElement.
            FrameworkElement = KeyArgs.KeyboardDevice.FocusedElement as FrameworkElement;
            KeyArgs.Handled = InvokeAction();
        
        }

        protected abstract bool InvokeAction();

        #endregion

        #region Protected Properties

        protected KeyEventArgs KeyArgs { get; private set; }
        protected FrameworkElement FrameworkElement { get; private set; }

        #endregion
    }
}
