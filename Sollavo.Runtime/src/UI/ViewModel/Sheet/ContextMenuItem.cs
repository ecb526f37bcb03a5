using System.Collections.Generic;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Represents a WPF-agnostic concept of a context menu item.
    /// </summary>
    public class ContextMenuItem
    {
        /// <summary>
        /// Children start empty, so a plain item has no submenu.
        /// </summary>
        public ContextMenuItem()
        {
            Children = new List<ContextMenuItem>();
        }

        /// <summary>
        /// The text to be displayed.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The command to be executed when the menu item is clicked.
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        /// The input bindings to be associated with the context menu.
        /// </summary>
        public KeyGesture KeyGesture { get; set; }

        /// <summary>
        /// The icon to be displayed.
        /// </summary>
        public object Icon { get; set; }

        /// <summary>
        /// Shortcut text shown beside the item; it is separate from KeyGesture.
        /// </summary>
        public string InputGestureText { get; set; }

        /// <summary>
        /// Marks the item as a divider line rather than a command.
        /// </summary>
        public bool IsSeparator { get; set; }

        public IList<ContextMenuItem> Children { get; private set; }
    }
}
