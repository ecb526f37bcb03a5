using System;
using System.Windows.Input;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// Puts the command selected in the customisation back to its default presentation (the
    /// snapshot the manager took when it was bound), its children too.
    /// </summary>
    public class ResetCommandCommand : ICommand
    {
        private readonly ICommandViewSelector _selector;
        private readonly SollavoCommandManager _commandManager;

        public ResetCommandCommand(ICommandViewSelector selector, SollavoCommandManager commandManager)
        {
            _selector = selector;
            _commandManager = commandManager;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _selector.SelectedCommand != null;
        }

        public void Execute(object parameter)
        {
            var commandView = _selector.SelectedCommand;
            if (commandView == null)
                return;

            _commandManager.Reset(commandView, true);
        }
    }
}
