// A stand-in for ActionCommand of Microsoft.Xaml.Behaviors.Wpf, which no registry here serves.
using System;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors.Core
{
    /// <summary>
    /// A command that can always run and that runs the action it was given.
    /// </summary>
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;
        private readonly Action<object> _objectAction;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public ActionCommand(Action<object> objectAction)
        {
            _objectAction = objectAction;
        }

        /// <summary>
        /// Never raised: an ActionCommand can always run.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (_objectAction != null)
            {
                _objectAction(parameter);
            }
            else
            {
                _action?.Invoke();
            }
        }
    }
}
