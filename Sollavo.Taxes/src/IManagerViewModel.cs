/*
 * View-model contract for a managed view, covering menu, context-menu and toolbar contents with
 * their visibility, a title, an automation id and closing.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.Taxes
{
    public interface IManagerViewModel
    {
        bool IsMenuVisible { get; }
        IEnumerable<Control> MenuItems { get; }
        IEnumerable<Control> ContextMenuItems { get; }
        bool IsToolbarVisible { get; }
        IEnumerable<object> Toolbar { get; }

        string Title { get; }
        string AutomationId { get; }

        bool CanClose { get; }
        ICommand CloseCommand { get; }
    }
}
