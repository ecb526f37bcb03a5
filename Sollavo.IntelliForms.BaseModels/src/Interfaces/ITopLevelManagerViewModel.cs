namespace Sollavo.IntelliForms.BaseModels.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Input;

    using Sollavo.IntelliForms.BaseModels.Plugins;

    /// <summary>
    /// The top level manager view model.
    /// This captures the common things in the Product menus and
    /// especially Help.
    /// </summary>
    public interface ITopLevelManagerViewModel : IPluginHost, System.IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// This is the title displayed in the window.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Help keyword
        /// </summary>
        string HelpKeyword { get; }

        /// <summary>
        /// Used to ask if a close can happen.
        /// </summary>
        bool CanClose { get; }

        /// <summary>
        /// Close command - link this to your menu and toolbar close
        /// command
        /// </summary>
        ICommand CloseCommand { get; }

        /// <summary>
        /// Is the menu visible?
        /// </summary>
        bool IsMenuVisible { get; }

        /// <summary>
        /// Is the toolbar visible?
        /// </summary>
        bool IsToolbarVisible { get; }

        /// <summary>
        /// Roots of the menu and toolbar trees. Both are settable, so a whole tree can be swapped
        /// at once, and INotifyPropertyChanged lets a bound view pick up the new root.
        /// </summary>
        PluginCommandNode MenuItemTree { get; set; }
        PluginCommandNode ToolBarTree { get; set; }
    }
}
