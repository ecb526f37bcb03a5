using System.Collections.Generic;
using System.Windows.Controls;

namespace Sollavo.Taxes.Extensibility
{
    /// <summary>
    /// Provides the top level menu items.
    /// </summary>
    public interface IMenuItemExporter
    {
        /// <summary>
        /// When context is true, the items go into a context menu rather than the top menu.
        /// </summary>
        void AddMenuItems(IList<Control> topMenu, bool context);
    }

    /// <summary>
    /// Provides keyboard shortcuts for menu items.
    /// </summary>
    public interface IShortcutKeyExporter
    {
        /// <summary>
        /// Adds key bindings to the current collection of the importing object.
        /// </summary>
        void AddShortcutKeys(object importer, System.Windows.Input.InputBindingCollection currentBindings);
    }

    /// <summary>
    /// Items a toolbar group contributes. They are plain objects, so any content can go in.
    /// </summary>
    public interface IToolbarGroup
    {
        IEnumerable<object> ToolbarItems { get; }
    }
}
