/*
 * Menu item that runs its command, with its CommandParameter, when a Space key-up reaches it, but
 * only if CanExecute allows it; the handler is attached in the constructor.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.UI.Wpf.UI
{
    public class SpaceActivatedMenuItem : MenuItem
    {
        public SpaceActivatedMenuItem()
        {
            PreviewKeyUp += (s, e) =>
            {
                MenuItem menuItem = s as MenuItem;
                if (menuItem != null && e.Key == Key.Space)
                {
                    if (menuItem.Command != null && menuItem.Command.CanExecute(menuItem.CommandParameter))
                    {
                        menuItem.Command.Execute(menuItem.CommandParameter);
                    }
                }
            };
        }
    }
}
