/*
 * Keyboard trigger action that runs a bound ICommand, passing the focused element's DataContext as
 * the parameter. The key is marked handled only when CanExecute lets the command run; otherwise it
 * passes on to other handlers.
 */
using System.Windows;
using System.Windows.Input;

namespace Sollavo.Runtime.Controls.LorviLin.Interactivity
{
    public class SheetViewModelKeyboardAction : SheetViewModelKeyboardActionBase
    {
        #region Overrides of SheetViewModelKeyboardActionBase

        protected override bool InvokeAction()
        {
            var dataContext = FrameworkElement.DataContext;
            // A Command must be set before the trigger fires, as it is used without a null check.
            if (!Command.CanExecute(dataContext)) { return false; }

            Command.Execute(dataContext);
            return true;
        }

        #endregion

        #region Public Properties

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command",
                typeof(ICommand), typeof(SheetViewModelKeyboardAction),
                new UIPropertyMetadata(null));
        #endregion
    }
}
