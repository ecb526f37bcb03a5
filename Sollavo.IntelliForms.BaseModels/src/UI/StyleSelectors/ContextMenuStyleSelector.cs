/*
 * Chooses a context menu item style: PluginCommandNode items get the ContextMenuItemStyle resource
 * looked up from their container, other items get null and keep the default style.
 */
using System.Windows.Controls;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.BaseModels.UI.StyleSelectors
{
    /// <summary>
    /// Context menu style selector for <see cref="PluginCommandNode"/>
    /// </summary>
    public class ContextMenuStyleSelector : StyleSelector
    {
        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            if (item is PluginCommandNode)
            {
                // TryFindResource returns null when the key is not found.
                return (System.Windows.Style)((System.Windows.FrameworkElement)container).TryFindResource("ContextMenuItemStyle");
            }
            return null;
        }
    }
}
