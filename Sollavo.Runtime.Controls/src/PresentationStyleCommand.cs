/*
 * Sets whether the command view picked through the selector shows its icon and its caption,
 * following the one style fixed at construction. DefaultStyle copies both flags from the view the
 * manager returns as the default for it.
 */
using System;
using System.Windows.Input;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls
{
    /// <summary>
    /// Gives the command selected in the customisation a presentation style: image and text,
    /// image only, text only, or back to the style it was bound with (DefaultStyle).
    /// </summary>
    public class PresentationStyleCommand : ICommand
    {
        private readonly ICommandViewSelector _selector;
        private readonly CommandPresentationStyle _style;
        private readonly SollavoCommandManager _commandManager;

        public PresentationStyleCommand(ICommandViewSelector selector, CommandPresentationStyle style, SollavoCommandManager commandManager)
        {
            _selector = selector;
            _style = style;
            _commandManager = commandManager;
        }

        /// <summary>
        /// Tied to WPF's CommandManager.RequerySuggested, so bound controls ask CanExecute again
        /// whenever WPF suggests a requery.
        /// </summary>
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
            // Execute checks the selection again, since a caller may run it without asking
            // CanExecute first. With nothing selected, nothing changes.
            var commandView = _selector.SelectedCommand;
            if (commandView == null)
                return;

            switch (_style)
            {
                case CommandPresentationStyle.DefaultStyle:
                    var defaultView = _commandManager.GetDefault(commandView);
                    // With no default view for this command, both flags stay as they are.
                    if (defaultView == null)
                        return;
                    commandView.ShowIcon = defaultView.ShowIcon;
                    commandView.ShowCaption = defaultView.ShowCaption;
                    break;
                case CommandPresentationStyle.ImageAndText:
                    commandView.ShowIcon = true;
                    commandView.ShowCaption = true;
                    break;
                case CommandPresentationStyle.ImageOnly:
                    commandView.ShowIcon = true;
                    commandView.ShowCaption = false;
                    break;
                case CommandPresentationStyle.TextOnly:
                // TextOnlyInMenu sets the same flags as TextOnly. Any other style value leaves the
                // view unchanged.
                case CommandPresentationStyle.TextOnlyInMenu:
                    commandView.ShowIcon = false;
                    commandView.ShowCaption = true;
                    break;
            }
        }
    }
}
